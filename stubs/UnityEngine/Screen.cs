// Stand-in for the Unity engine's UnityEngine.Screen: nothing draws; the size is the one set.
namespace UnityEngine
{
	public class Screen
	{
		public static int width { get; } = 1280;

		public static int height { get; } = 720;

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
