// Stand-in for the Unity engine's UnityEngine.KeyCode (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Mouse0 = 323
	}
}
