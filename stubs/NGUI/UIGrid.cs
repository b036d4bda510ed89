// Stand-in for the NGUI kit's UIGrid (NGUI can't be had here; see README): lays its active children out in cells,
// in child order, left to right and then down, maxPerLine a row (0: one row).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Set to have the grid laid out again on its next update.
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

	public void AddChild(Transform trans)
	{
		if (trans == null)
			return;
		trans.SetParent(transform, false);
		Reposition();
	}

	/// <summary>
	/// No sorting, pivot or vertical arrangement here, unlike NGUI's UIGrid.
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
				children.Add(child);
		}

		for (int i = 0; i < children.Count; ++i)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform t = children[i];
			t.localPosition = new Vector3(cellWidth * x, 0f - cellHeight * y, t.localPosition.z);
		}
	}
}
