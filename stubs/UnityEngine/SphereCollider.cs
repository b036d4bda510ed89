// Stand-in for the Unity engine's UnityEngine.SphereCollider: no physics runs; the radius is kept.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}
}
