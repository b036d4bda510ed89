// Stand-in for the Unity engine's UnityEngine.SleepTimeout (the engine can't be had here; see README).
namespace UnityEngine
{
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
