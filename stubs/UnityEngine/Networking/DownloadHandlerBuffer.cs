// Stand-in for the Unity engine's UnityEngine.Networking.DownloadHandlerBuffer (the engine can't be had here; see README).
namespace UnityEngine.Networking
{
	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}
}
