// Stand-in for the NGUI kit's UIPopupList (NGUI can't be had here; see README): a drop-down list of items.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
}
