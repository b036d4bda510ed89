// Stand-in for the NGUI kit's UIScrollView (NGUI can't be had here; see README): a view dragged over its panel's children; nothing drags here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	// Called by NGUI when a drag comes to rest; no drag happens here.
	public OnDragNotification onStoppedMoving;

	// Brings the content back to its start: the panel's clip offset back to zero.
	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.clipOffset = Vector2.zero;
	}
}
