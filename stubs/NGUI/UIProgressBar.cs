// Stand-in for the NGUI kit's UIProgressBar (NGUI can't be had here; see README): a bar filled from 0 to 1; nothing draws.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	[SerializeField]
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
