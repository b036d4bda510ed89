// Stand-in for the NGUI kit's UITable (NGUI can't be had here; see README): stacks its active children top to bottom,
// in child order, each as tall as its widget.
using UnityEngine;

public class UITable : MonoBehaviour
{
	// Set to have the table laid out again on its next update.
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
			Reposition();
	}

	/// <summary>
	/// Unlike NGUI's UITable: no columns, padding or sorting.
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		float y = 0f;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			child.localPosition = new Vector3(child.localPosition.x, y, child.localPosition.z);
			UIWidget widget = child.GetComponent<UIWidget>();
			if (widget != null)
				y -= widget.height;
		}
	}
}
