// Stand-in for the Unity engine's UnityEngine.Networking.DownloadHandler (the engine can't be had here; see README).
using System.Text;

namespace UnityEngine.Networking
{
	// What the request it is set on received.
	public class DownloadHandler
	{
		internal UnityWebRequest request;

		public byte[] data
		{
			get { return request != null ? request.receivedData : null; }
		}

		public string text
		{
			get { return data != null ? Encoding.UTF8.GetString(data) : null; }
		}
	}
}
