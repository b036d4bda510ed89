// Stand-in for the NGUI kit's TweenAlpha (NGUI can't be had here; see README): tweens the alpha of the widget or panel on its object (or below it).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect == null)
			rect = GetComponentInChildren<UIRect>();
		if (rect != null)
			rect.alpha = from * (1f - factor) + to * factor;
	}
}
