// Stand-in for the Unity engine's UnityEngine.Networking.UploadHandlerRaw (the engine can't be had here; see README).
namespace UnityEngine.Networking
{
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			this.data = data;
		}
	}
}
