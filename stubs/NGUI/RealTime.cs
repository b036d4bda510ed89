// Stand-in for the NGUI kit's RealTime (NGUI can't be had here; see README): the time that game speed does not scale.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}
