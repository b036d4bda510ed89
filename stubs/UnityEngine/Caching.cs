// Stand-in for the Unity engine's UnityEngine.Caching: remembers the bundle versions downloaded while the program runs.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Caching
	{
		// "bundle name@hash"
		static readonly HashSet<string> versions = new HashSet<string>();

		public static bool ready
		{
			get { return true; }
		}

		/// <summary>
		/// Only versions added during this run count, unlike Unity, whose cache on disk outlasts
		/// the program.
		/// </summary>
		public static bool IsVersionCached(string url, Hash128 hash)
		{
			return versions.Contains(BundleName(url) + "@" + hash);
		}

		public static bool ClearAllCachedVersions(string assetBundleName)
		{
			return versions.RemoveWhere(version => version.StartsWith(assetBundleName + "@")) > 0;
		}

		public static bool ClearCache()
		{
			versions.Clear();
			return true;
		}

		internal static void Add(string url, Hash128 hash)
		{
			versions.Add(BundleName(url) + "@" + hash);
		}

		internal static string BundleName(string url)
		{
			return url.Substring(url.LastIndexOf('/') + 1);
		}
	}
}
