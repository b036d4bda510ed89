/*
 * Shows one guild member as a row: rank, party level, nickname, grade text, highest stage and
 * three candy counts, all refilled from the stored Join whenever Init is called.
 * CallUserInfoDetail asks the server for that member's summary by nickname. OnRecv then shows an
 * error popup, or opens the member info panel in view mode with the member and the decoded reply.
 */
using System.Collections.Generic;
using App.Enum;
using App.Net;
using static App.Net.Guild;
using App.UI;
using Core.Utils;
using static Global;
using UnityEngine;

public class GuildSummaryItem : MonoBehaviour {
    Dictionary<string, UnityNode> nodes;

    Join item;

    /// <summary>
    /// The node lookup is built on the first call only; the member is replaced and every label
    /// refilled on each call.
    /// </summary>
    public void Init(Join item) {
        if (nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }
        this.item = item;

        SetData();
    }

    void SetData() {
        SetRankData();
        SetLevel();
        SetName();
        SetGrade();
        SetMaxStage();
        SetCandy();
    }

    void SetRankData() {
        nodes["GORank"].Label.text = item.rank.ToString();
    }

    void SetLevel() {
        nodes["LBLevel"].Label.text = item.partyLv.ToString();
    }

    void SetName() {
        nodes["LBName"].Label.text = item.nick;
    }

    void SetGrade() {
        string grade = string.Empty;

        // A grade outside the four listed values leaves the label empty.
        switch ((GUILD_MEM_GRD)item.grade) {
            case GUILD_MEM_GRD.MASTER: grade += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_018"].Text; break;
            case GUILD_MEM_GRD.ADMIN: grade += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_019"].Text; break;
            case GUILD_MEM_GRD.ELITE: grade += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_020"].Text; break;
            case GUILD_MEM_GRD.NORMAL: grade += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_021"].Text; break;
        }

        nodes["LBGrade"].Label.text = grade;
    }

    void SetMaxStage() {
        nodes["LBMaxStage"].Label.text = item.maxLv.ToString();
    }

    void SetCandy() {
        StringMap<int> candy = item.candy;

        // Label numbering is reversed against asset numbering: LBCandy_1 shows GUILD_CANDY3 and
        // LBCandy_3 shows GUILD_CANDY1; a missing kind shows 0.
        nodes["LBCandy_1"].Label.text = candy.ContainsKey((long)ASSET.GUILD_CANDY3) ? candy[(long)ASSET.GUILD_CANDY3].ToString() : "0";
        nodes["LBCandy_2"].Label.text = candy.ContainsKey((long)ASSET.GUILD_CANDY2) ? candy[(long)ASSET.GUILD_CANDY2].ToString() : "0";
        nodes["LBCandy_3"].Label.text = candy.ContainsKey((long)ASSET.GUILD_CANDY1) ? candy[(long)ASSET.GUILD_CANDY1].ToString() : "0";
    }

    void CallUserInfoDetail() {
        UserSummary.Req req = new UserSummary.Req();
        req.nick = item.nick;

        Singleton<ApiTrans>.Inst.PushSync(req, OnRecv);
    }

    void OnRecv(string result, string reply, ReqBase req) {
        // Any result other than success shows a popup that uses the result as a text key.
        if (result != "success") {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
            return;
        }

        var ack = Core.Utils.NJson.Decode<UserSummary.Ack>(reply);

        // Passes the member and the decoded summary on, with VIEW as the panel mode.
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GUILD_USER_INFO_PANEL, new object[] { GuildUserInfoPanel.VIEW_TYPE.VIEW, item, ack });
    }
}
