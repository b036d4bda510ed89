/*
 * Fills one guild ranking row with a member's rank, party level, name, guild grade and three candy
 * counts. Node lookup happens once, and each Init redraws every label, so one row object can be
 * reused for different members. A null member leaves the earlier labels in place.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Net;
using static App.Net.Guild;

public class NewGuildCandyRankItem : MonoBehaviour {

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
		SetCandyInfo();
	}

	void SetRank()
	{
		if (item != null)
		{
			nodes["LBRanking"].Label.text = ranking.ToString(); ;
		}
		
	}

	void SetUserInfo()
	{
		if (item != null)
		{
			nodes["LBLevel"].Label.text = item.partyLv.ToString();

			// Only an empty nickname gets the UI_ETC_301 fallback text.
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

	void SetCandyInfo()
	{
		if (item != null)
		{
			// A missing candy id shows "0" instead of failing the lookup.
			StringMap<int> sm = item.candy;
			nodes["LBCandy1"].Label.text = sm.ContainsKey(7010L) ? sm[7010L].ToString() : "0"; //사탕ID는 일단 하드코딩
			nodes["LBCandy2"].Label.text = sm.ContainsKey(7020L) ? sm[7020L].ToString() : "0"; //사탕ID는 일단 하드코딩
			nodes["LBCandy3"].Label.text = sm.ContainsKey(7030L) ? sm[7030L].ToString() : "0"; //사탕ID는 일단 하드코딩
		}
	}
}
