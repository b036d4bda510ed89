/*
 * Fills one guild member summary row. Init caches the child nodes on first use, stores the entry,
 * and writes the rank, party level, nick, grade text, max stage and three candy counts. No null
 * check is made, so the entry must be set. CallUserInfoDetail requests the member's summary by
 * nick, and OnRecv opens either the user info panel or an error popup.
 */
using UnityEngine;
using System.Collections.Generic;

using App.UI;

public class NewGuildSummaryItem : MonoBehaviour
{
	Dictionary<string, UnityNode> nodes;

	App.Net.Guild.Join item;

	#region public functions
	public void Init(App.Net.Guild.Join item)
	{
		if (nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(transform);
		}

		this.item = item;

		SetData();
	}
	#endregion

	#region private functions
	void SetData()
	{
		SetRankData();
		SetLevel();
		SetName();
		SetGrade();
		SetMaxStage();
		SetCandy();
	}

	void SetRankData()
	{
		nodes["GORank"].Label.text = item.rank.ToString();
	}

	void SetLevel()
	{
		nodes["LBLevel"].Label.text = item.partyLv.ToString();
	}

	void SetName()
	{
		nodes["LBName"].Label.text = item.nick;
	}

	void SetGrade()
	{
		string gradeStr = string.Empty;

		// A grade outside the four handled values leaves the label empty.
		switch ((App.Enum.GUILD_MEM_GRD)item.grade)
		{
			case App.Enum.GUILD_MEM_GRD.MASTER:
				gradeStr += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_018"].Text;
				break;
			case App.Enum.GUILD_MEM_GRD.ADMIN:
				gradeStr += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_019"].Text;
				break;
			case App.Enum.GUILD_MEM_GRD.ELITE:
				gradeStr += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_020"].Text;
				break;
			case App.Enum.GUILD_MEM_GRD.NORMAL:
				gradeStr += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_021"].Text;
				break;
		}

		nodes["LBGrade"].Label.text = gradeStr;
	}

	void SetMaxStage()
	{
		nodes["LBMaxStage"].Label.text = item.maxLv.ToString();
	}

	void SetCandy()
	{
		App.Net.StringMap<int> candy;
		candy = item.candy;

		// The keys run in reverse: LBCandy_1 shows 7030 and LBCandy_3 shows 7010. A missing key
		// shows "0".
		nodes["LBCandy_1"].Label.text = candy.ContainsKey(7030) ? candy[7030].ToString() : "0";
		nodes["LBCandy_2"].Label.text = candy.ContainsKey(7020) ? candy[7020].ToString() : "0";
		nodes["LBCandy_3"].Label.text = candy.ContainsKey(7010) ? candy[7010].ToString() : "0";
	}

	void CallUserInfoDetail()
	{
		App.Net.UserSummary.Req req = new App.Net.UserSummary.Req();
		req.nick = item.nick;

		// The reply arrives in OnRecv, which uses the stored item, so the item must still be this
		// member's entry at that point.
		Core.Utils.Singleton<App.Net.ApiTrans>.Inst.PushSync(req, OnRecv);
	}

	void OnRecv(string result, string reply, App.Net.ReqBase req)
	{
		// Any result other than "success" is looked up as a UI text key and shown under the
		// UI_ETC_140 title.
		if (result != "success")
		{
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]
			{ 
				Global.Manager.UI.Util.UIText("UI_ETC_140"), 
				Global.Manager.UI.Util.UIText(result)
			});
			return;
		}

		// The decoded summary is passed together with the row's entry to the user info panel in
		// VIEW mode.
		App.Net.UserSummary.Ack data = Core.Utils.NJson.Decode<App.Net.UserSummary.Ack>(reply);
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_USER_INFO_PANEL, new object[]
		{
			NewGuildUserInfoPanel.VIEW_TYPE.VIEW,
			item,
			data
		});
	}
	#endregion
}
