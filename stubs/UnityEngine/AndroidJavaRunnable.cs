// Stand-in for the Unity engine's UnityEngine.AndroidJavaRunnable (the engine can't be had here; see README).
namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();
}
