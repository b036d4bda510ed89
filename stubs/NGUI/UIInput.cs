// Stand-in for the NGUI kit's UIInput (NGUI can't be had here; see README): a text field; each change of its value shows in its label and runs the onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	// The label that shows the value (the view's link, as NGUI's inspector one): screens read the text typed from it.
	public UILabel label;

	[SerializeField]
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null)
				value = "";
			if (mValue == value)
				return;
			mValue = value;
			if (label != null)
				label.text = value;
			EventDelegate.Execute(onChange);
		}
	}
}
