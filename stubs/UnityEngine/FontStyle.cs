// Stand-in for the Unity engine's UnityEngine.FontStyle (the engine can't be had here; see README).
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}
}
