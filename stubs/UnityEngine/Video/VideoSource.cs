// Stand-in for the Unity engine's UnityEngine.Video.VideoSource (the engine can't be had here; see README).
namespace UnityEngine.Video
{
	public enum VideoSource
	{
		VideoClip,
		Url
	}
}
