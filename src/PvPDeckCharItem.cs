/*
 * Controls one character entry in the PvP deck list. Init caches the child nodes, binds the change
 * button, checks the saved team for this character, and then shows grade, icon and party mark.
 * Clicking the button adds the character to the team or removes it, and refreshes the mark.
 */
using UnityEngine;
using System.Collections.Generic;

using App.Data;
using App.UI;

using Core.Utils;

/// <summary>
/// 캐릭터 덱아이템 컨트롤러
/// </summary>
public class PvPDeckCharItem : MonoBehaviour 
{
	Dictionary<string, UnityNode> nodes;
	
	int charIdx;
	bool isParty;

	public void Init(int charIdx)
	{
		// Nodes and the click handler are set up only on the first Init; later calls just reload
		// the data for a new index.
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
			SetEvent();
		}

		this.charIdx = charIdx;

		if (Global.Manager.UI.Data.PvP.SaveTeam.Find(x => x == charIdx) > 0)
		{
			isParty = true;
		}
		else
		{
			isParty = false;	
		}

		SetData ();
	}

	void SetEvent()
	{
		UIEventListener.Get(nodes["GOChangeBtn"].GameObject).onClick = ClickPartyBtn;
	}

	void SetData()
	{
		SetGarde();
		SetCharIcon();
		SetParting();
	}

	void SetCharIcon()
	{
		nodes ["SPIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon (charIdx, false);
	}

	void SetInParty()
	{
		nodes ["SPCheck"].GameObject.SetActive (true);
		nodes ["LBDeckState"].Label.text = Global.Manager.UI.Util.UIText ("UI_Character_008");
	}

	void SetOutParty()
	{
		nodes ["SPCheck"].GameObject.SetActive (false);
		nodes ["LBDeckState"].Label.text = string.Empty;
	}

	void SetGarde()
	{
		int Grade = Global.Manager.UI.Data.Unit[charIdx].Grade;

		// Grades below 1 hide the badge.
		if (Grade < 1)
		{
			nodes["GOGradeGrp"].GameObject.SetActive(false);
		}
		else
		{
			nodes["GOGradeGrp"].GameObject.SetActive(true);
			nodes["LBGrade"].Label.text = Grade.ToString();
		}
	}

	void ClickPartyBtn(GameObject go)
	{
		bool isGo = isParty ? false : true;

		// If AddTeam or RemoveTeam returns false, isParty and the shown mark stay as they were.
		if (isGo)
		{
			if (Global.Manager.UI.Data.PvP.AddTeam(charIdx) == false)
				return;

			isParty = true;
		}
		else
		{
			if (Global.Manager.UI.Data.PvP.RemoveTeam(charIdx) == false)
				return;
			
			isParty = false;
		}

		SetParting ();
	}

	void SetParting()
	{
		if (isParty)
		{
			SetInParty ();
		}
		else
		{
			SetOutParty ();
		}
	}
}
