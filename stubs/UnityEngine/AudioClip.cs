// Stand-in for the Unity engine's UnityEngine.AudioClip: a named clip with no samples (nothing plays here).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
