// Stand-in for the Unity engine's UnityEngine.Random (the engine can't be had here; see README).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		// Integer range: max is exclusive (min is returned when max <= min).
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive <= minInclusive)
				return minInclusive;
			return generator.Next(minInclusive, maxExclusive);
		}

		// Float range: both ends are inclusive.
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		public static float value
		{
			get { return (float)(generator.Next(0, 0x1000001) / (double)0x1000000); }
		}
	}
}
