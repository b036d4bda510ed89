/*
 * Drives one party-selection card for a Unit: its grade, icon and joined or not-joined look, and a
 * button that adds the unit to the current dungeon's Joins or removes it. Helper units always show
 * a fixed look and ignore clicks. Each toggle updates the party panel's capacity and redraws the
 * card from Joins.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using Core.Utils;
using App;
using App.UI;
using App.Enum;
using Table;
using Net = App.Net;

public class DgPartySelecterItem : MonoBehaviour
{
    Dictionary<string, UnityNode> nodes;
    Net.Dungeon dungeon;
    Unit unit;
    bool inPatry;

    /// <summary>
    /// The node lookup and click binding happen once per object; the dungeon and the unit are
    /// refreshed on every Init, so the card can be reused for another unit.
    /// </summary>
    public void Init(Unit unit)
    {
        this.dungeon = Global.Data.User.Dungeons[Global.Data.User.CurrentDungeon];

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            SetEvent();
        }

        this.unit = unit;
        SetData();
    }
     
    void SetData()
    {
        SetGrade();
        SetIcon();
        SetBg();
    }

    void SetGrade()
    {
        nodes["LBGrade"].Label.text = unit.Base.Grade.ToString();
    }

    void SetIcon()
    {
        nodes["SPCharterIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(unit.Base.Idx);
    }

    void SetBg()
    {
        if (unit.isHelper)
        {
            nodes["SPBg"].Sprite.color = new Color32(0, 152, 191, 255);
            nodes["SPBg"].transform.rotation = new Quaternion(0, 0, 180, 0);
            nodes["SPBg"].Sprite.SetDimensions(117, 193);
            nodes["GOCheckBoxGrp"].GameObject.SetActive(false);
            nodes["GODisCheck"].GameObject.SetActive(true);
            return;
        }

        // List.Find returns 0 when no element matches, so a result of 0 is treated as not joined.
        int res = dungeon.Joins.Find((int x) => { return x == unit.Base.Idx; });
        if (res != 0)
        {
            nodes["SPBg"].Sprite.color = new Color32(0, 152, 191, 255);
            nodes["SPBg"].transform.rotation = new Quaternion(0, 0, 180, 0);
            nodes["SPBg"].Sprite.SetDimensions(117, 193);
            nodes["SPCheckMark"].GameObject.SetActive(true);
            nodes["GOButtonGrp"].TweenPosition.PlayForward();
            // This flag caches the join state for the next click; it is recomputed from Joins each
            // time SetBg runs.
            inPatry = true;
        }
        else
        {
            nodes["SPBg"].Sprite.color = new Color32(59, 89, 122, 255);
            nodes["SPBg"].transform.rotation = new Quaternion(0, 0, 0, 0);
            nodes["SPBg"].Sprite.SetDimensions(117, 168);
            nodes["SPCheckMark"].GameObject.SetActive(false);
            nodes["GOButtonGrp"].TweenPosition.PlayReverse();
            inPatry = false;
        }

    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOButtonGrp"].GameObject).onClick = ClickInPatryBtn;
    }

    void ClickInPatryBtn(GameObject go)
    {
        if (unit.isHelper)
        {
            return;
        }

        if (inPatry)
        {
            // Removal is refused when this unit would leave the party empty.
            if (dungeon.Joins.Count == 1)
            {
                return;
            }
            dungeon.Joins.Remove(unit.Base.Idx);
        }
        else
        {
            // Adding is refused once Joins reaches the table slot cap.
            if (dungeon.Joins.Count >= Singleton<TableConst>.Instance.Char_Slot_Dungeon)
            {
                return;
            }
            dungeon.Joins.Add(unit.Base.Idx);
        }

        DgPartyPanel panel = Global.Manager.UI.Panel.Control[UI_PANEL.DUNGEON_PARTY_PANEL] as DgPartyPanel;
        panel.SetCapacity();


        AppLogger.Debug("dungeons.joins : {0}, idx:{1}, inPatry:{2}", Core.Utils.NJson.Encode(dungeon.Joins), unit.Base.Idx, inPatry );

        // Redrawing reads Joins again, which flips the card's look and inPatry to match the change
        // just made.
        SetBg();
    }
}
