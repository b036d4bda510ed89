// Stand-in for the Unity engine's UnityEngine.NetworkReachability (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}
}
