// Stand-in for the NavMeshSurface component of Unity's NavMesh components (UnityEngine.AI): no mesh is baked.
namespace UnityEngine.AI
{
	public class NavMeshSurface : MonoBehaviour
	{
	}
}
