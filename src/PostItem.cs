/*
 * Fills one inbox row from an InBox record: a relative time, title, contents and sender text
 * chosen by category, and a reward area chosen by whether the box has items and by its state. Init
 * caches the node map once, stores the record and the shared reference time, and redraws. The
 * claim button sends an accept request; InboxReq applies the rewards, opens the reward info panel
 * with the box and reply, marks the box as state 2 and redraws so the row switches to its claimed
 * look, then refreshes the asset panel's inbox notice. The raid button requests boss info and
 * hands the reply to the main panel after closing the reward panel.
 */
using System.Collections.Generic;
using Table;
using App.UI;
using Core.Utils;
using App.Net;
using UnityEngine;

public class PostItem : MonoBehaviour
{
    private System.Collections.Generic.Dictionary<string, App.UI.UnityNode> nodes;
	private App.Net.InBox box;
    /// <summary>
    /// Reference time for the relative time label, supplied by the caller so every row measures
    /// from the same moment.
    /// </summary>
    private System.DateTime now;

    public void Init(InBox box, System.DateTime now)
    {
        if (nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
        }

        this.now = now;
        this.box = box;
        SetData();
    }

    private void SetData()
    {
        SetText();
        SetRewardInfo();
    }

    private void SetText()
    {
		// The server date is converted to local time before it is compared with now.
		var date = Global.Utils.ToLocalTime(this.box.date);
		
        nodes["LBTime"].Label.text = Global.Manager.UI.Util.ConvertTimeToLang(now, date, true);
        

		// Categories 5, 7, 8 and 9 build text from localized templates and the decoded body; any
		// other category shows the box's own title and body as sent.
		switch(this.box.category){
				case 5:
                    this.nodes["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_165");
                    this.nodes["LBContents"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_166");
                    nodes["LBSender"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_126") + " " + Global.Manager.UI.Util.UIText("UI_ETC_156");
					break;
				case 7:
					// The body is a JSON object of string pairs; this case reads "league" and
					// "ranking" with the indexer, so both keys must be present.
					var body7 = NJson.Decode<Dictionary<string, string>>(this.box.body);

                    var accountLv = Singleton<Manager>.Inst.Data.pAccountLv.Items;
                    Table.Sheet.AccountLv.Item league = null;
                    // Each account-level row is compared by its PvPLeague as text; if several rows
                    // match, the last one seen wins.
                    foreach (var item in accountLv)
                    {
                        var value = item.Value;

                        if (body7["league"] == value.PvPLeague.ToString())
                        {
                            league = value;
                        }
                    }

					this.nodes["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_189");
					this.nodes["LBContents"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_190"), league.PvPLeagueName, body7["ranking"]);
					this.nodes["LBSender"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_126") + " " + Global.Manager.UI.Util.UIText("UI_PVP_001");
					break;
                case 8:
                    var body8 = NJson.Decode<Dictionary<string, string>>(this.box.body);

                    var openName = string.Empty;
                    // Unlike category 7, missing keys here fall back to empty strings.
                    if (body8.ContainsKey("opener"))
                        openName = body8["opener"];

                    var grade = string.Empty;
                    if (body8.ContainsKey("grade"))
                        grade = body8["grade"];

                    nodes["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_220");
                    nodes["LBContents"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_221"), openName, grade);
                    nodes["LBSender"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_126"].Text + " " + this.box.name;
                    break;
                case 9:
                    nodes["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_218");

                    var body9 = NJson.Decode<Dictionary<string, string>>(this.box.body);
                    var idx = string.Empty;
                    if (body9.ContainsKey("idx"))
                        idx = body9["idx"];

                    var boss = string.Empty;

                    var boss_id = 0;
                    // The raid row found by idx supplies Boss_ID; with no row, boss_id stays 0,
                    // and with no matching monster the boss name stays empty.
                    if (Singleton<Manager>.Inst.Data.pGuild_Raid.Items.ContainsKey(System.Convert.ToInt32(idx)))
                        boss_id = Singleton<Manager>.Inst.Data.pGuild_Raid.Items[System.Convert.ToInt32(idx)].Boss_ID;

                    if (Singleton<Manager>.Inst.Data.pMonster.Items.ContainsKey(boss_id))
                        boss = Singleton<Manager>.Inst.Data.pMonster.Items[boss_id].Name;

                    nodes["LBContents"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_219"), boss);
                    nodes["LBSender"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_126"].Text + " " + this.box.name;
                    break;
				default:
					nodes["LBTitle"].Label.text = this.box.title;
					nodes["LBContents"].Label.text = this.box.body;

					// An empty sender name uses a separate text instead of the prefix plus name.
					if(this.box.name == string.Empty)
					{
						nodes["LBSender"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_285"].Text;
					}
					else
					{
						nodes["LBSender"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_126"].Text + " " + this.box.name;
					}
				break;
		}		
    }

    private void SetRewardInfo()
    {
		// All four reward states are hidden first, and the branches below turn exactly one back
		// on.
		nodes["GOPresentNone"].GameObject.SetActive(false);
		nodes["GOPresent"].GameObject.SetActive(false);
		nodes["GOGotPresent"].GameObject.SetActive(false);
        nodes["GORaid"].GameObject.SetActive(false);
		
		if(this.box.items == null)
		{
			switch(this.box.category)
			{
				// Without items, only category 8 gets the raid button; other categories show the
				// empty-present state.
				case 8:
                    nodes["GORaid"].GameObject.SetActive(true);
                    UIEventListener.Get(nodes["GORaidBtn"].GameObject).onClick = ClickGoRaid;
                    break;
                default:
                    nodes["GOPresentNone"].GameObject.SetActive(true);
                    break;
            }
		}
		else
		{
			// State 1 shows the claim button; any other state shows the claimed view. Assigning
			// onClick with = replaces the handler, so redraws do not stack clicks.
			if(this.box.state == 1)
			{
				nodes["GOPresent"].GameObject.SetActive(true);
				UIEventListener.Get(nodes["GOPsCfBtn"].GameObject).onClick = ClickGetRewardBtn;
			}
			else
			{
				nodes["GOGotPresent"].GameObject.SetActive(true);
			}
		}
    }

    private void SetMessageCheck()
    {
        // Sends the same accept request as the claim button, but only for a box that has no items
        // and is still in state 1.
        if (this.box.items == null && this.box.state == 1) 
        { 
            var req = new App.Net.InBoxAccept.Req(this.box.gid);
            Singleton<App.Net.ApiTrans>.Inst.Push(req, InboxReq);
        }
    }
	
    private void ClickGetRewardBtn(GameObject go)
    {
        var req = new App.Net.InBoxAccept.Req(this.box.gid);
        Singleton<App.Net.ApiTrans>.Inst.Push(req, InboxReq);     
    }

    private void ClickGoRaid(GameObject go)
    {
        var req = new RaidBossInfo.Req();
        // The reward panel is ended if present, then the raw result and reply go to the main
        // panel; Unity's object bool check is false for a null or destroyed panel.
        Singleton<App.Net.ApiTrans>.Inst.Push(req, (result, reply, reqBase) =>
        {
            var reward = (RewardPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.REWARD_PANEL];
            if (reward)
                reward.EndPanel();

            var main = (MainPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.MAIN_PANEL];
            if (main)
                main.LoadRaidPanel(result, reply);
        });
    }
	
    private void InboxReq(string result, string reply, App.Net.ReqBase reqBase)
    {
		Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);

		// rewardList may be null, so reward application is skipped in that case.
		var ack = NJson.Decode<App.Net.InBoxAccept.Ack>(reply);
		
		if (ack.rewardList != null)
		{
			Global.Box.Arms.ApplyRewardList(ack.rewardList);
		}

        // The box and the reply reach the reward info panel as data[0] and data[1], in that order.
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.REWARD_INFO_PANEL, new object[] { this.box, ack });

        // Setting state 2 before SetData makes SetRewardInfo switch this row to the claimed view.
        this.box.state = 2;
        this.SetData();
		
		var comAssetPanel = ((AssetPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.ASSET_PANEL]);
		comAssetPanel.SetInboxNotify();
    }

    private void ClickRaidBtn()
    {
    }
}
