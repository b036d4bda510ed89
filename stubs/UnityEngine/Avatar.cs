// Stand-in for the Unity engine's UnityEngine.Avatar: a name only.
namespace UnityEngine
{
	public class Avatar : Object
	{
	}
}
