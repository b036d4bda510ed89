// Stand-in for the NGUI kit's TweenPosition (NGUI can't be had here; see README): tweens the local position.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = from * (1f - factor) + to * factor;
	}

	public override void SetEndToCurrentValue()
	{
		to = value;
	}
}
