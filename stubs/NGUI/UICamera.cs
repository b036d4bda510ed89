// Stand-in for the NGUI kit's UICamera (NGUI can't be had here; see README). Nothing is touched here: an event
// (a click is "OnClick") is delivered to an object with Notify, as NGUI's UICamera does after its ray hits the object.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();

	// When the last event was delivered (RealTime.time).
	public static float LastTouchTime;

	// The camera of the first UICamera.
	public static Camera mainCamera
	{
		get { return list.Count > 0 ? list[0].GetComponent<Camera>() : null; }
	}

	void Awake()
	{
		list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	// Sends the event to every script on the object, if the object is active: Notify(button, "OnClick", null),
	// Notify(go, "OnPress", true), Notify(go, "OnDrag", delta)...
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
			return;

		LastTouchTime = RealTime.time;
		go.SendMessage(funcName, obj);
	}
}
