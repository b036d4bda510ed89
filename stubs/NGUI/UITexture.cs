// Stand-in for the NGUI kit's UITexture (NGUI can't be had here; see README): a widget showing a texture; nothing draws.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;

	// Sizes the widget to its texture.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture != null)
			SetDimensions(mainTexture.width, mainTexture.height);
	}
}
