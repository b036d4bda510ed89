// Stand-in for the Unity engine's UnityEngine.Time: the clock PlayerLoop.Frame advances.
namespace UnityEngine
{
	public class Time
	{
		static double scaledTime;
		static double unscaledTime;

		// Seconds of the current frame, scaled by timeScale.
		public static float deltaTime { get; private set; }

		public static float time
		{
			get { return (float)scaledTime; }
		}

		// Seconds of loop clock since the start, whatever the time scale.
		public static float realtimeSinceStartup
		{
			get { return (float)unscaledTime; }
		}

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; private set; }

		internal static double timeExact
		{
			get { return scaledTime; }
		}

		internal static double realtimeExact
		{
			get { return unscaledTime; }
		}

		internal static void Advance(float unscaledDelta)
		{
			deltaTime = unscaledDelta * timeScale;
			scaledTime += deltaTime;
			unscaledTime += unscaledDelta;
			frameCount++;
		}

		internal static void Reset()
		{
			scaledTime = 0;
			unscaledTime = 0;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
