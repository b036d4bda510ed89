using UnityEngine;

// Plays a sound of the Sound table when its button is pressed (OnApply)
public class EFUISoundPlay : MonoBehaviour
{
	public int soundIndex = 0;		// row of the Sound table, 0 = none
	public int cancleIndex = 0;		// row of the Sound table played when the press is refused (OnCancle), 0 = none

	public void OnApply()
	{
		if (soundIndex == 0)
			return;

		NGUITools.PlaySound(Global.Manager.Resource.LoadAudioClip(soundIndex));
	}

	public void OnCancle()
	{
		if (cancleIndex == 0)
			return;

		NGUITools.PlaySound(Global.Manager.Resource.LoadAudioClip(cancleIndex));
	}
}
