/*
 * Shows one golden bell row in the guild shop and runs its purchase and ring effect. SetData reads
 * the guild's bell map, which maps item IDs to a UUID, and picks one of three states. The row is
 * for sale when the item is unclaimed and the user's guild holds no bell. It is sold out when the
 * item is claimed. It is for sale but locked when the user's guild already holds some bell. Taps
 * open GoldenBellBuyPanel unless the shop's holdBuy is set. After a successful purchase the buy
 * panel calls InitGoldenbell, which plays sound, particle and tween, then refreshes the shop and
 * clears holdBuy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Table.Sheet.Goldenbell;
using App.Net;
using App.Enum;
using App.Data;
using App.UI;
using Core.Utils;

public class GoldenBellItem : MonoBehaviour
{
    private Dictionary<string, UnityNode> nodes;
    private Item item;
    private EFUIPartclePlay partcle;

    public void Init(Item item)
    {
        // Nodes are cached on first Init, so Init must run before SetData, which GoldenBellPanel
        // later calls alone to refresh reused rows.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }

        this.item = item;
        SetData();
    }

    public void SetData()
    {
        // Every optional group starts hidden so each branch below only turns on what its state
        // needs, even when the row is refreshed after a state change.
        nodes["GOSaleGrp"].GameObject.SetActive(false);
        nodes["GOSoldOutGrp"].GameObject.SetActive(false);
        nodes["LBBuyTitle"].GameObject.SetActive(false);
        nodes["SPBuyBtnCover"].GameObject.SetActive(false);
        nodes["LBCost"].Label.text = item.Price.ToString("n0");

        StringMap<string> bellSlot = Global.Data.Guild.Data.bell;

        bool isSameGuild = false;

        // isSameGuild becomes true if the user's GuildUUID is the value for any slot, not only
        // this item's slot.
        foreach (var guildUUID in bellSlot)
        {
            if(guildUUID.Value == Global.Data.User.GuildUUID)
            {
                isSameGuild = true;
            }
        }        

        // Branch order matters: a claimed item shows sold out even when the user's guild is the
        // one holding it, because the first test fails and the second matches.
        if (!bellSlot.ContainsKey(item.ItemID) && !isSameGuild)
        {
            SetSaleGrp();
            nodes["LBBuyTitle"].GameObject.SetActive(true);
            nodes["GOSaleGrp"].GameObject.SetActive(true);

            // With a price of 500 and 499 diamonds, the cover is shown and the click handler
            // removed, so the button looks and acts disabled.
            if (Global.Data.User.Assets[ASSET.DIAMOND].Value < item.Price)
            {
                nodes["SPBuyBtnCover"].GameObject.SetActive(true);                
                UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = null;
            }
            else
            {                
                UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = ClickBuyBtn;
            }
        }
        else if(bellSlot.ContainsKey(item.ItemID))
        {            
            nodes["GOSoldOutGrp"].GameObject.SetActive(true);
            nodes["SPBuyBtnCover"].GameObject.SetActive(true);
            SetSoldOutGrp();
            UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = null;
        }
        else if(isSameGuild)
        {
            nodes["GOSaleGrp"].GameObject.SetActive(true);
            nodes["SPBuyBtnCover"].GameObject.SetActive(true);
            SetSaleGrp();
            UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = null;
        }
    }



    public void SetSaleGrp()
    {       
        nodes["LBItemName"].Label.text = item.ItemName;
        nodes["SPBellIcon"].Sprite.spriteName = item.Icon;
        string fmt = Global.Manager.UI.Util.UIText("UI_GUILD_108");

        // Scans from the last entry backward and stops at the first positive reward, so only one
        // reward is shown. Arm_ID [3,4,5] with Arm_Reward [10,0,0] gives icon "weapon_grade_03"
        // and "+10". LBDesc is only written for IDs 4 and 5.
        for (int i = item.Arm_ID.Count - 1; i >= 0 ; i--)
        {
            if (item.Arm_Reward[i] > 0)
            {                
                nodes["SPRewardIcon"].Sprite.spriteName = "weapon_grade_0" + item.Arm_ID[i];
                nodes["LBRewardCnt"].Label.text = "+" + item.Arm_Reward[i];

                if (item.Arm_ID[i] == 4)
                {
                    nodes["LBDesc"].Label.text = string.Format(fmt, Global.Manager.UI.Util.UIText("UI_ArmGradeName_004_02"));                    
                }
                else if (item.Arm_ID[i] == 5)
                {
                    string desc = Global.Manager.UI.Util.UIText("UI_GUILD_109") + " " + Global.Manager.UI.Util.UIText("UI_ArmGradeName_005_02");
                    nodes["LBDesc"].Label.text = string.Format(fmt, desc);    
                }
                break;
            }
        }
    }

    void SetSoldOutGrp()
    {
        // The indexer needs the item in the bell map; this runs only from the sold-out branch,
        // where ContainsKey has held.
        string uuid = Global.Data.Guild.Data.bell[item.ItemID];
        List<App.Net.Guild.Join> joinDatas = Global.Data.Guild.Data.joins;
        App.Net.Guild.Join joiner = joinDatas.Find(x => x.uuid.Equals(uuid));

        nodes["GOAccountIcon"].GameObject.SetActive(true);

        // If the owning UUID is not among the joins, the account icon is hidden and a fallback
        // name text is shown.
        if (joiner != null)
        {
            nodes["SPAccountIcon"].Sprite.spriteName = Global.Manager.UI.Data.GetAccountIcon(joiner.partyLv);
            nodes["LBAccountvl"].Label.text = joiner.partyLv.ToString();
            nodes["LBAccountName"].Label.text = joiner.nick;
        }
        else
        {
            nodes["GOAccountIcon"].GameObject.SetActive(false);
            nodes["LBAccountName"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_107");
        }

        string fmt = Global.Manager.UI.Util.UIText("UI_GUILD_097");
        nodes["LBGoldenDesc"].Label.text = string.Format(fmt, item.ItemName);
    }

    void ClickBuyBtn(GameObject go)
    {
        GoldenBellPanel gbp = (GoldenBellPanel)Global.Manager.UI.Panel.Control[UI_PANEL.GOLDEN_BELL_SHOP_PANEL];

        // holdBuy stays true from the buy request until failure or the end of the ring sequence,
        // so taps during that time are dropped.
        if(gbp.holdBuy)
        {
            return;
        }

        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GOLDEN_BELL_BUY_PANEL, new object[] { this, item });
    }

    public void InitGoldenbell()
    {
        StartCoroutine(Goldenbell());
    }

    /// <summary>
    /// Refreshes the guild panel, waits 0.5s, then plays sound, particle and bell tween. After 2.5s
    /// more it stops the effect, refreshes every shop row (turning this one sold out) and clears
    /// holdBuy, about 3s in all.
    /// </summary>
    IEnumerator Goldenbell()
    {
        GuildPanel gp = (GuildPanel)Global.Manager.UI.Panel.Control[UI_PANEL.GUILD_PANEL];        

        gp.SetData();

        yield return new WaitForSeconds(0.5f);

        AudioClip clip = Global.Manager.Resource.LoadAudioClip("Sound/UI/ui_goldenbell");
        NGUITools.PlaySound(clip);

        if(partcle == null)
        {
            // The particle player is created on the first ring and reused afterwards.
            partcle = new EFUIPartclePlay(nodes["GOBellIconGrp"].transform, "Effect/eff_UI_goldenbell");
        }

        partcle.Play();       

        TweenRotation tr = nodes["SPBellIcon"].TweenRotation;
        // Resetting first makes a repeat purchase replay the rotation from its start.
        tr.ResetToBeginning();
        tr.PlayForward();

        yield return new WaitForSeconds(2.5f);

        nodes["SPBellIcon"].transform.Rotate(new Vector3(0, 0, 0));
        partcle.Stop();

        GoldenBellPanel gbp = (GoldenBellPanel)Global.Manager.UI.Panel.Control[UI_PANEL.GOLDEN_BELL_SHOP_PANEL];
        gbp.SetData();
        gbp.holdBuy = false;        
    }
}
