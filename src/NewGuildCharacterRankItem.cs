/*
 * Fills one guild ranking row with rank, party level, name, guild grade and character power. Child
 * nodes are found once, and each Init redraws all labels, so the row can be reused. A null member
 * leaves the earlier labels as they were.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Net;
using static App.Net.Guild;

public class NewGuildCharacterRankItem : MonoBehaviour {

    Join item;
    int ranking;
    Dictionary<string, App.UI.UnityNode> nodes;

	public void Init(Join item, int rank)
	{
		this.item = item;
		ranking = rank;
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
		}
		SetData();
	}

	void SetData()
	{
		SetRank();
		SetUserInfo();
		SetCharacterInfo();
	}

	void SetRank()
	{
		if (item != null)
		{
			nodes["LBRanking"].Label.text = ranking.ToString();
		}

	}

	void SetUserInfo()
	{
		if (item != null)
		{
			nodes["LBLevel"].Label.text = item.partyLv.ToString();

			// An empty nickname shows the UI_ETC_301 text instead.
			if (item.nick == string.Empty)
			{
				nodes["LBName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_301");
			}
			else
			{
				nodes["LBName"].Label.text = item.nick;
			}

			nodes["LBGrade"].Label.text = Global.Manager.UI.Util.GetStrGuildGrade(item.grade);
		}
	}

	void SetCharacterInfo()
	{
		if (item != null)
		{
			nodes["LBCharacter"].Label.text = item.characterPower.ToString();
		}
	}
}
