// Stand-in for the Unity engine's UnityEngine.BatteryStatus (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum BatteryStatus
	{
		Unknown,
		Charging,
		Discharging,
		NotCharging,
		Full
	}
}
