// Stand-in for the Unity engine's UnityEngine.Shader: a name only.
namespace UnityEngine
{
	public class Shader : Object
	{
	}
}
