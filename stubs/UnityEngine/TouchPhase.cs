// Stand-in for the Unity engine's UnityEngine.TouchPhase (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}
}
