// Stand-in for the Unity engine's UnityEngine.MaterialPropertyBlock (the engine can't be had here; see README).
namespace UnityEngine
{
	public class MaterialPropertyBlock
	{
	}
}
