// Stand-in for the Unity engine's UnityEngine.Touch (the engine can't be had here; see README).
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
}
