// Stand-in for the Unity engine's UnityEngine.LogType (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}
}
