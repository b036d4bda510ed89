// Stand-in for the Unity engine's UnityEngine.TextAsset: a text file's contents.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text ?? string.Empty;
		}

		public string text { get; private set; }

		public override string ToString()
		{
			return text;
		}
	}
}
