// Stand-in for the Unity engine's UnityEngine.SphereCollider: a sphere at the object's position (see Collider.cs for the trigger messages).
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		internal override void GetShape(out Vector3 bottom, out Vector3 top, out float radius)
		{
			Vector3 scale = transform.lossyScale;
			bottom = top = transform.position;
			radius = this.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
		}
	}
}
