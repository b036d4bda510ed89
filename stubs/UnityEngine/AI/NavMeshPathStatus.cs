// Stand-in for the Unity engine's UnityEngine.AI.NavMeshPathStatus (the engine can't be had here; see README).
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}
}
