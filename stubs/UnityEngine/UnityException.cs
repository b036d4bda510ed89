// Stand-in for the Unity engine's UnityEngine.UnityException (the engine can't be had here; see README).
namespace UnityEngine
{
	public class UnityException : System.Exception
	{
	}
}
