/*
 * Fills one row of a guild weapon-power ranking with the given rank number and a member's level,
 * name, grade and weapon power. Init caches child nodes once and then sets all labels, and a null
 * member leaves the row's labels unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Utils;
using App.Net;
using App.UI;
using static Global;
using Join = App.Net.Guild.Join;

public class NewGuildWeaponRankItem : MonoBehaviour
{
    Join item;
    int ranking;

    /// <summary> 개발자가 사용하기 쉽게 컨트롤 정보 저장 </summary>
    private Dictionary<string, App.UI.UnityNode> nodes = null;

    public void Init(Join item, int rank)
    {
        this.item = item;
        ranking = rank;
        // Rows can be re-initialised, for example when pooled; the node lookup runs only the first
        // time.
        if (nodes == null)
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        SetData();
    }

    void SetData()
    {
        SetRank();
        SetUserInfo();
        SetWeaponInfo();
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
            // An empty nickname is shown as a localized placeholder instead of a blank name.
            if (item.nick == string.Empty)
            {
                nodes["LBName"].Label.text = Manager.UI.Util.UIText("UI_ETC_301");
            }
            else
            {
                nodes["LBName"].Label.text = item.nick.ToString();
            }
            nodes["LBGrade"].Label.text = Global.Manager.UI.Util.GetStrGuildGrade(item.grade);
        }
    }

    void SetWeaponInfo()
    {
        if (item != null)
        {
            nodes["LBWeapon"].Label.text = item.weaponPower.ToString();
        }
    }
}
