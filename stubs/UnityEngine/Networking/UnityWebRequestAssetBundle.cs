// Stand-in for the Unity engine's UnityEngine.Networking.UnityWebRequestAssetBundle (the engine can't be had here; see README).
namespace UnityEngine.Networking
{
	public class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
		{
			return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(uri, hash) };
		}
	}
}
