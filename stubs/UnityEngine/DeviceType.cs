// Stand-in for the Unity engine's UnityEngine.DeviceType (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop
	}
}
