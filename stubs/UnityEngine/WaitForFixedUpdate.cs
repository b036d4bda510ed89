// Stand-in for the Unity engine's UnityEngine.WaitForFixedUpdate (the engine can't be had here; see README).
namespace UnityEngine
{
	// There is no physics step here: resumes the next frame.
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
