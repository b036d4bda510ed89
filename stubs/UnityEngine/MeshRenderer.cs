// Stand-in for the Unity engine's UnityEngine.MeshRenderer (nothing draws; see Renderer).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
