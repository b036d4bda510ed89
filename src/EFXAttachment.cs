using System.Collections.Generic;
using UnityEngine;

// Component of an effect object: keeps the live effects and gives an effect back to the resource pool when it ends.
public class EFXAttachment : MonoBehaviour
{
	public delegate void OnEFXEnd(GameObject go);

	public OnEFXEnd OnEndEvent;
	public float lifeTime = 0f;		// seconds until the effect ends by itself, 0 = until End

	protected static List<EFXAttachment> activeList = new List<EFXAttachment>();
	protected float elapsed = 0f;

	// taken from the pool
	public void OnInitialize()
	{
		elapsed = 0f;
		OnEndEvent = null;
		if (!activeList.Contains(this))
			activeList.Add(this);
	}

	protected void Update()
	{
		if (lifeTime <= 0f)
			return;

		elapsed += Time.deltaTime;
		if (elapsed >= lifeTime)
			End();
	}

	public void End()
	{
		activeList.Remove(this);

		OnEFXEnd evt = OnEndEvent;
		OnEndEvent = null;
		if (evt != null)
			evt(gameObject);

		if (!Global.Manager.Resource.Release(gameObject))
			Destroy(gameObject);
	}

	// its unit is going away
	public void OnDestroyObject()
	{
		End();
	}

	// the stage is over: end every live effect
	public static void ClearActiveList()
	{
		List<EFXAttachment> list = new List<EFXAttachment>(activeList);
		activeList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null)
				list[i].End();
		}
	}
}
