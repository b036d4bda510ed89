// Stand-in for the Unity engine's UnityEngine.AnimationEvent: a message that an AnimationClip sends at a time of its play.
namespace UnityEngine
{
	public class AnimationEvent
	{
		public string functionName { get; set; }
		// Seconds from the clip's start.
		public float time { get; set; }
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
		public string stringParameter { get; set; }
	}
}
