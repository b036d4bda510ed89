// Stand-in for the Unity engine's UnityEngine.TextureFormat (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}
}
