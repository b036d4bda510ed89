// Stand-in for the Unity engine's UnityEngine.Events.UnityAction delegates (the engine can't be had here; see README).
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);
}
