// Stand-in for the NGUI kit's UIButton (NGUI can't be had here; see README): runs its onClick list when clicked, if it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField]
	bool mIsEnabled = true;

	// Whether the button takes clicks.
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; }
	}

	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}
