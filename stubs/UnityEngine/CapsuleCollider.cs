// Stand-in for the Unity engine's UnityEngine.CapsuleCollider: no physics runs.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
	}
}
