// Stand-in for the NGUI kit's UIPanel (NGUI can't be had here; see README): the holder of widgets, with its depth and alpha; nothing draws or clips.
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth = 0;
	public int sortingOrder = 0;
	public Vector2 clipOffset = Vector2.zero;
	// The clipped area: centre (x, y) and size (z, w); the whole screen here.
	public Vector4 baseClipRegion = new Vector4(0f, 0f, Screen.width, Screen.height);

	float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	// Size of the area the panel shows: the whole screen.
	public Vector2 GetWindowSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}

	// Corners of the area the panel shows (the whole screen, centred on the panel), in world space:
	// bottom-left, top-left, top-right, bottom-right, as NGUI orders them.
	public Vector3[] worldCorners
	{
		get
		{
			float x = Screen.width * 0.5f;
			float y = Screen.height * 0.5f;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(-x, -y, 0f),
				t.TransformPoint(-x, y, 0f),
				t.TransformPoint(x, y, 0f),
				t.TransformPoint(x, -y, 0f),
			};
		}
	}
}
