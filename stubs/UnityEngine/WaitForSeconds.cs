// Stand-in for the Unity engine's UnityEngine.WaitForSeconds (the engine can't be had here; see README).
namespace UnityEngine
{
	// Resumes once Time.time has advanced by the given seconds.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
