// Stand-in for the Unity engine's UnityEngine.Networking.UploadHandler (the engine can't be had here; see README).
namespace UnityEngine.Networking
{
	public class UploadHandler
	{
		public byte[] data { get; protected set; }
	}
}
