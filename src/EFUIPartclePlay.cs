using UnityEngine;

// A UI effect (prefab path) put under a screen's node; Play shows it from the start, Stop hides it.
public class EFUIPartclePlay
{
	protected GameObject effect;

	public EFUIPartclePlay(Transform parent, string path)
	{
		effect = Global.Manager.Resource.LoadUiResource(path);
		Global.Manager.UI.Util.SetChild(parent.gameObject, effect);
		effect.SetActive(false);
	}

	public void Play()
	{
		effect.SetActive(false);
		effect.SetActive(true);
	}

	public void Stop()
	{
		effect.SetActive(false);
	}
}
