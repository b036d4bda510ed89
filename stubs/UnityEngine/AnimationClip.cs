// Stand-in for the Unity engine's UnityEngine.AnimationClip: a named clip with a length and no curves.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// Seconds; a clip here lasts one second unless its view says otherwise.
		public float length { get; set; } = 1f;
	}
}
