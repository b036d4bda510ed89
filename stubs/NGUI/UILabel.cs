// Stand-in for the NGUI kit's UILabel (NGUI can't be had here; see README): a widget showing a text; nothing draws.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public Font trueTypeFont;

	// Sizes the widget to its text, one font size a character and a line.
	public void AssumeNaturalSize()
	{
		string[] lines = (text ?? "").Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Mathf.Max(longest, line.Length);
		SetDimensions(Mathf.Max(longest * fontSize, 2), Mathf.Max(lines.Length * fontSize, 2));
	}
}
