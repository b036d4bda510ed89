// Stand-in for the Unity engine's UnityEngine.Sprite: a name only (nothing draws).
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
