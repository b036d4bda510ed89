// Stand-in for the Unity engine's UnityEngine.WaitForEndOfFrame (the engine can't be had here; see README).
namespace UnityEngine
{
	// Resumes after LateUpdate of the frame.
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
