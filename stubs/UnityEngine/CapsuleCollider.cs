// Stand-in for the Unity engine's UnityEngine.CapsuleCollider: an upright capsule as Unity makes one on a
// bare object, 2 high and 0.5 round, about the object's position (see Collider.cs for the trigger messages).
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		internal override void GetShape(out Vector3 bottom, out Vector3 top, out float radius)
		{
			Vector3 scale = transform.lossyScale;
			radius = 0.5f * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
			float half = Math.Max(0f, 1f * Math.Abs(scale.y) - radius);
			bottom = transform.position - Vector3.up * half;
			top = transform.position + Vector3.up * half;
		}
	}
}
