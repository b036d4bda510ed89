// Stand-in for the Unity engine's UnityEngine.TrailRenderer (nothing draws; see Renderer).
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
	}
}
