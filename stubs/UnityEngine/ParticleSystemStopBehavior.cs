// Stand-in for the Unity engine's UnityEngine.ParticleSystemStopBehavior (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear,
		StopEmitting
	}
}
