// Stand-in for the Unity engine's UnityEngine.HideInInspector attribute (the engine can't be had here; see README).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
