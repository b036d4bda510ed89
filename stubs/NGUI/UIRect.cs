// Stand-in for the NGUI kit's UIRect (NGUI can't be had here; see README): the base of widgets and panels, with its alpha and anchors.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// Where one side of the rectangle is tied (kept as set; nothing is laid out by anchors here).
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	/// <summary>
	/// NGUI's UIRect also has a topAnchor; there is none here.
	/// </summary>
	public AnchorPoint bottomAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}
