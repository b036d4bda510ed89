// Stand-in for the NGUI kit's UISprite (NGUI can't be had here; see README): a sprite of an atlas, by name; nothing draws.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	// The part shown of a filled sprite, from 0 to 1.
	[SerializeField]
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
