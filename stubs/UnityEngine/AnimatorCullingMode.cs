// Stand-in for the Unity engine's UnityEngine.AnimatorCullingMode (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate,
		CullUpdateTransforms,
		CullCompletely
	}
}
