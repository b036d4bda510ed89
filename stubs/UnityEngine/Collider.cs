// Stand-in for the Unity engine's UnityEngine.Collider: no physics runs; the settings are kept.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
}
