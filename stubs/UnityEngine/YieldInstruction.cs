// Stand-in for the Unity engine's UnityEngine.YieldInstruction (the engine can't be had here; see README).
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
