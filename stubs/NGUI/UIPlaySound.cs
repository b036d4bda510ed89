// Stand-in for the NGUI kit's UIPlaySound (NGUI can't be had here; see README): plays its clip (nothing is heard here).
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;

	public void Play()
	{
		NGUITools.PlaySound(audioClip);
	}
}
