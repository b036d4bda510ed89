// Stand-in for the NGUI kit's TweenRotation (NGUI can't be had here; see README): tweens the local rotation, angle by angle.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}
