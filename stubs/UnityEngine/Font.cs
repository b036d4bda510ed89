// Stand-in for the Unity engine's UnityEngine.Font: a name only (nothing draws).
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
