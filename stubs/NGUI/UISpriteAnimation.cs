// Stand-in for the NGUI kit's UISpriteAnimation (NGUI can't be had here; see README): flips a sprite through frames; nothing draws.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;

	// The frame shown.
	int mIndex = 0;

	public void ResetToBeginning()
	{
		mIndex = 0;
	}
}
