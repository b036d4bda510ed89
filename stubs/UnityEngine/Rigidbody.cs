// Stand-in for the Unity engine's UnityEngine.Rigidbody: no physics runs; the settings are kept.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
	}
}
