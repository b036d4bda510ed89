/*
 * Fills one guild member row from a Guild.Join entry and opens that member's details on click.
 * Init caches child nodes once, stores the entry and display mode, then rewrites every label
 * through SetData; pooled rows are rebound repeatedly, so each setter overwrites or resets its own
 * nodes. ACCUM mode shows a positional rank and season plus accumulated candy, while SEASON mode
 * shows the entry's own rank and season candy. A click requests a user summary, then opens the
 * user info panel or an error popup.
 */
using UnityEngine;
using System.Collections.Generic;
using App.Enum;
using App.UI;
using App.Net;
using Core.Utils;

public class GuildPanelItem : MonoBehaviour
{
    public enum CANDY_TYPE
    {
        SEASON,
        ACCUM
    } 

    private Dictionary<string, UnityNode> nodes;
    private Guild.Join item;
    private CANDY_TYPE type;

    private int rank;

    /// <summary>
    /// rank is zero-based in ACCUM mode, so 0 is displayed as 1; in SEASON mode this.rank is left
    /// as it was.
    /// </summary>
    public void Init(Guild.Join item, CANDY_TYPE type, int rank = 0)
    {
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }
        this.item = item;
        this.type = type;
        if(type == CANDY_TYPE.ACCUM)
        {
            this.rank = rank + 1;
        }

        SetData();
    }

    private void SetData()
    {
        SetRank();
        SetName();
        SetGrade();
        SetStage();
        SetCandyInfo();
        SetMedal();
        SetRaidTicket();
    }

    private void SetRank()
    {
        if(type == CANDY_TYPE.ACCUM)
        {
            nodes["LBRank"].Label.text = rank.ToString();
        }
        else
        {
            nodes["LBRank"].Label.text = item.rank.ToString();
        }
    }

    private void SetName()
    {
        nodes["LBLevel"].Label.text = item.partyLv.ToString();
        nodes["LBName"].Label.text = item.nick;
    }

    private void SetGrade()
    {
        nodes["LBGrade"].Label.text = Global.Manager.UI.Util.GetStrGuildGrade(item.grade);
    }

    private void SetStage()
    {
        nodes["LBMaxStage"].Label.text = item.maxLv.ToString();
    }

    /// <summary>
    /// The medal is hidden first so a reused row does not keep a previous member's medal; rank 0 or
    /// an empty icon name leaves it hidden.
    /// </summary>
    private void SetMedal()
    {
        nodes["SPMedal"].GameObject.SetActive(false);
        int rankNum = Global.Data.Ranking.GetStageRank(item.nick);
        if (rankNum != 0 )
        {
            string iconRes = Global.Manager.UI.Util.GetStageRankMedalIconName(rankNum);

            if (!string.IsNullOrEmpty(iconRes))
            {
                nodes[ "SPMedal" ].Sprite.gameObject.SetActive( true );
                nodes[ "SPMedal" ].Sprite.spriteName = iconRes;
            }
        }
    }

    /// <summary>
    /// Writes one label per candy table row, in enumeration order, to LBCandy_1, LBCandy_2, and so
    /// on. In ACCUM mode the season value is added to the accumulated one, so 1200 + 300 shows
    /// "1,500" under "n0" formatting. ACCUM mode needs item.candy to be non-null.
    /// </summary>
    private void SetCandyInfo()
    {
        StringMap<int> candyMap = (type == CANDY_TYPE.SEASON) ? item.candy : item.accum;
        Dictionary<int, Table.Sheet.GuildCandy.Item>.Enumerator table = Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items.GetEnumerator();

        int Num = 1;
        while (table.MoveNext())
        {
            Table.Sheet.GuildCandy.Item cItem = table.Current.Value;
            int key = table.Current.Key;

            float candyValue = (candyMap != null && candyMap.ContainsKey(key)) ? candyMap[key] : 0;

            // 캔디 획득 현황은 항상 시즌이 기준이여서 type이 CANDY_TYPE.SEASON이 아니면 candy, accum key가 모두 존재
            // candy, accum이 중복되는 항목만 합해줌
            if (type != CANDY_TYPE.SEASON && item.candy.ContainsKey(key))
            {
                candyValue += item.candy[key];
            }

            nodes["LBCandy_" + Num++].Label.text = candyValue.ToString( "n0" );
        }
    }

    /// <summary>
    /// Checks ticket icons 1 and 2 and skips any missing node; RaidNum 1 hides the first icon and
    /// shows the second, and RaidNum 2 or more hides both.
    /// </summary>
    private void SetRaidTicket()
    {
        for (int idx = 0; idx < 2; ++idx)
        {
            string nodesString = "SPRaidTicket0";
            nodesString += idx + 1;
            if (nodes.ContainsKey(nodesString) == false)
            {
                continue;
            }

            if (item.RaidNum > idx)
            {
                nodes[nodesString].GameObject.SetActive(false);
            }
            else
            {
                nodes[nodesString].GameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns without a request when guild data is null; otherwise it looks up the row's member by
    /// nick.
    /// </summary>
    void CallUserInfoDetail()
    {
        if (Global.Data.Guild.Data == null)
        {
            return;
        }

        UserSummary.Req req = new UserSummary.Req();
        req.nick = item.nick;
        Singleton<ApiTrans>.Inst.PushSync(req, OnRecv);
    }

    /// <summary>
    /// Any result other than "success" is rethrown so it ends in the same error popup as a decode
    /// failure.
    /// </summary>
    void OnRecv(string result, string reply, ReqBase req)
    {
        try
        {
            if (result != "success")
            {
                throw new System.Exception(result);
            }
            UserSummary.Ack ack = NJson.Decode<UserSummary.Ack>(reply);
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GUILD_USER_INFO_PANEL, GuildUserInfoPanel.VIEW_TYPE.COMMEND , item, ack);
        }
        catch (System.Exception e)
        {
            Global.Manager.UI.Panel.ShowPanel(
                UI_PANEL.POPUP_PANEL,
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(e.Message));
        }
    }
}
