// Stand-in for the Unity engine's UnityEngine.Video.VideoRenderMode (the engine can't be had here; see README).
namespace UnityEngine.Video
{
	public enum VideoRenderMode
	{
		CameraFarPlane,
		CameraNearPlane,
		RenderTexture,
		MaterialOverride,
		APIOnly
	}
}
