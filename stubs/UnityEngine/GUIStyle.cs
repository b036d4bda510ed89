// Stand-in for the Unity engine's UnityEngine.GUIStyle: the settings are kept (nothing draws).
namespace UnityEngine
{
	public class GUIStyle
	{
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}
}
