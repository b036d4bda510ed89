// Stand-in for the Unity engine's UnityEngine.SkinnedMeshRenderer (nothing draws; see Renderer).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
	}
}
