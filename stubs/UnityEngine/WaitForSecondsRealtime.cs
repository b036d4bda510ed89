// Stand-in for the Unity engine's UnityEngine.WaitForSecondsRealtime (the engine can't be had here; see README).
namespace UnityEngine
{
	// Resumes once Time.realtimeSinceStartup has advanced by the given seconds (time scale aside).
	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float time)
		{
			seconds = time;
		}
	}
}
