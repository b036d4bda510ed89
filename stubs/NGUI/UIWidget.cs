// Stand-in for the NGUI kit's UIWidget (NGUI can't be had here; see README): a rectangle with a colour, a size and a pivot; nothing draws.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	// Places and sizes the widget so that it covers the rectangle (x, y: its bottom-left corner, in the parent's space).
	public void SetRect(float x, float y, float width, float height)
	{
		int column = (int)pivot % 3;
		int row = (int)pivot / 3;
		float fx = x + width * column * 0.5f;
		float fy = y + height * (2 - row) * 0.5f;
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Floor(fx + 0.5f), Mathf.Floor(fy + 0.5f), position.z);
		this.width = Mathf.FloorToInt(width + 0.5f);
		this.height = Mathf.FloorToInt(height + 0.5f);
	}

	// Snaps the widget to whole units.
	public virtual void MakePixelPerfect()
	{
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), Mathf.Round(position.z));
	}
}
