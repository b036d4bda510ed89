/*
 * Fills one row of a guild stage ranking list from a member entry and a rank. Child nodes are
 * looked up on the first Init only, and each field is written only when the entry is not null.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;

public class NewGuildStageRankItem : MonoBehaviour
{
	App.Net.Guild.Join item;

	int ranking;

	Dictionary<string, UnityNode> nodes;

	#region public functions
	public void Init(App.Net.Guild.Join item, int rank)
	{
		this.item = item;
		ranking = rank;
		if (nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(transform);
		}

		SetData();
	}
	#endregion

	#region private functions
	void SetData()
	{
		SetRank();
		SetUserInfo();
		SetGuildInfo();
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
			// An empty nick shows the UI_ETC_301 text instead.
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

	void SetGuildInfo()
	{
		if (item != null)
		{
			nodes["LBStage1"].Label.text = item.maxLv.ToString();
		}
	}
	#endregion
}
