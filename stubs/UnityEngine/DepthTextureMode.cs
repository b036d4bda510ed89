// Stand-in for the Unity engine's UnityEngine.DepthTextureMode (the engine can't be had here; see README).
using System;

namespace UnityEngine
{
	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1
	}
}
