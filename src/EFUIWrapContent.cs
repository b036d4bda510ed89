using System.Collections.Generic;
using UnityEngine;

// Scroll list of the screens: the grid's children are reused item views. Each shown child gets the
// real index (0 .. count-1) of the list row it shows through onInitializeItem. As NGUI's UIWrapContent wraps them,
// child i shows the row r of firstIndex .. firstIndex + childCount - 1 with r % childCount == i, so a scroll
// initialises only the children that wrap to another row.
public class EFUIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public OnInitializeItem onInitializeItem;

	protected int minIndex = 0;
	protected int maxIndex = -1;
	protected int firstIndex = 0;
	// the real index each child was last initialised with
	protected Dictionary<Transform, int> shown = new Dictionary<Transform, int>();

	// as NGUI's UIWrapContent: the children added before the first frame get their rows
	void Start()
	{
		if (maxIndex >= minIndex)
			SortBasedOnScrollMovement();
	}

	public void SetMinMaxIndex(int count)
	{
		minIndex = 0;
		maxIndex = count - 1;
	}

	// back to the top of the list
	public void ResetClipping()
	{
		firstIndex = minIndex;
	}

	// every child again, as NGUI's does
	public void SortBasedOnScrollMovement()
	{
		shown.Clear();
		WrapContent();
	}

	// as NGUI's UIWrapContent.WrapContent on a scroll: a child that keeps its row is not initialised again
	protected void WrapContent()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			int realIndex = RealIndex(i);
			int last;
			if (realIndex < minIndex || realIndex > maxIndex)
			{
				shown.Remove(child.transform);
				child.SetActive(false);
				continue;
			}
			if (shown.TryGetValue(child.transform, out last) && last == realIndex)
				continue;

			shown[child.transform] = realIndex;
			child.SetActive(true);
			if (onInitializeItem != null)
				onInitializeItem(child, i, realIndex);
		}
	}

	// scroll so that the row is in the middle of the shown children
	public void SetFocusToCenter(int index)
	{
		SetFirstIndex(index - transform.childCount / 2);
	}

	// scroll so that the row is the first shown
	public void SetFocus(int index)
	{
		SetFirstIndex(index);
	}

	// real index shown by a child, -1 when it is not one of the children
	public int GetIndex(Transform item)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i) == item)
				return RealIndex(i);
		}
		return -1;
	}

	protected void SetFirstIndex(int index)
	{
		int last = Mathf.Max(minIndex, maxIndex - transform.childCount + 1);
		firstIndex = Mathf.Clamp(index, minIndex, last);
		WrapContent();
	}

	// the row that the i-th child shows
	protected int RealIndex(int i)
	{
		int count = transform.childCount;
		return firstIndex + ((i - firstIndex) % count + count) % count;
	}
}
