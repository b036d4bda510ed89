// Stand-in for the Unity engine's UnityEngine.Networking.DownloadHandlerAssetBundle: a finished download
// gives a bundle named after the address's last part (its assets are the views, see AssetBundle).
namespace UnityEngine.Networking
{
	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		readonly string uri;
		readonly Hash128 hash;
		AssetBundle assetBundle;

		internal DownloadHandlerAssetBundle(string uri, Hash128 hash)
		{
			this.uri = uri;
			this.hash = hash;
		}

		public static AssetBundle GetContent(UnityWebRequest www)
		{
			DownloadHandlerAssetBundle handler = www.downloadHandler as DownloadHandlerAssetBundle;
			if (handler == null || !www.isDone || www.error != null)
				return null;
			if (handler.assetBundle == null)
			{
				handler.assetBundle = new AssetBundle(Caching.BundleName(handler.uri));
				Caching.Add(handler.uri, handler.hash);
			}
			return handler.assetBundle;
		}
	}
}
