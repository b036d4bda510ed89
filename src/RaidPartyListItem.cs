/*
 * Shows one character entry in the raid party panel's roster list and lets the player add it to or
 * remove it from the party. Init caches the child nodes and hooks the button only on its first
 * call, then stores the character, clears every mark, draws the icon and grade by ownership and
 * marks the entry if the panel counts it as selected. SetMark redraws only that marking later and
 * does nothing before the first Init. A click on an owned character switches its party membership
 * through the panel.
 */
using UnityEngine;


using System.Collections.Generic;

using App.UI;
using App.Enum;

public class RaidPartyListItem : MonoBehaviour
{
    /// <summary>
    /// Filled on the first Init; the methods that read it without a null check rely on Init having
    /// run first.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;
    int charIdx;

    public void Init(int charIdx)
    {     
        // Nodes and the click handler are set up once, so calling Init again for a new character
        // does not stack handlers.
        if (nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
    
            this.gameObject.GetComponent<UIButton>().onClick.Clear();
            EventDelegate.Add(this.gameObject.GetComponent<UIButton>().onClick, OnClickItem);
        }
        
        this.charIdx = charIdx;

        // Every mark is cleared before SetInfo, since SetIcon then turns the check-off mark back
        // on for owned characters only.
        SetOffMark();
        
        SetInfo();

        RaidPartyPanel raidpartyPanel = Global.Manager.UI.Panel.loadedPanel[UI_PANEL.RAID_PARTY_PANEL].GetComponent<RaidPartyPanel>();
        if (raidpartyPanel.IsSelectItem(this.charIdx)) {
            this.SetMarkItem();
        }
    }

    public void SetMark()
    {
        // Returns early if Init has not run yet, because there are no nodes to show.
        if (nodes == null) {
            return;
        }

        RaidPartyPanel raidpartyPanel = Global.Manager.UI.Panel.loadedPanel[UI_PANEL.RAID_PARTY_PANEL].GetComponent<RaidPartyPanel>();
        if (raidpartyPanel.IsSelectItem(this.charIdx)) {
            this.SetMarkItem();
        } else {
            // An entry that is not selected gets its main and sub marks hidden and the check-off
            // mark shown.
            nodes["GOMainOn"].GameObject.SetActive(false);
            nodes["GOSubOn"].GameObject.SetActive(false);
            nodes["GOCheckOff"].GameObject.SetActive(true);
        }
    }

    private void SetInfo()
    {     
        SetGrade();
        SetIcon();
    }

    private void SetIcon()
    {
        // Owned characters get the normal icon and background; the rest get the icon from
        // GetCharcterIcon's second argument, the second background and the unowned mark.
        if (Global.Manager.UI.Data.Unit.ContainsKey(this.charIdx) && Global.Manager.UI.Data.Unit[this.charIdx].isHave) {
            nodes["SPCharterIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(this.charIdx);
            nodes["SPFrontIconBg"].Sprite.spriteName = "icon_button_back";            
            nodes["GOUnOwned"].GameObject.SetActive(false);
            nodes["GOCheckOff"].GameObject.SetActive(true);
        } else {
            nodes["SPCharterIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(this.charIdx, true);
            nodes["SPFrontIconBg"].Sprite.spriteName = "icon_button_back02";            
            nodes["GOUnOwned"].GameObject.SetActive(true);
            nodes["GOCheckOff"].GameObject.SetActive(false);
        }
    }

    private void SetGrade()
    {     
        if (!(Global.Manager.UI.Data.Unit.ContainsKey(this.charIdx) && Global.Manager.UI.Data.Unit[this.charIdx].isHave)) {
            nodes["GOGradeGrp"].GameObject.SetActive(false);
            return;
        }
        
        int grade = Global.Manager.UI.Data.Unit[this.charIdx].Base.Grade;
        // A grade below 1 hides the grade group, even for an owned character.
        if (grade < 1) {
            nodes["GOGradeGrp"].GameObject.SetActive(false);
        } else {
            nodes["GOGradeGrp"].GameObject.SetActive(true);
            nodes["LBGrade"].Label.text = grade.ToString();
        }
    }

    private void SetOffMark()
    {      
        nodes["GOMainOn"].GameObject.SetActive(false);
        nodes["GOSubOn"].GameObject.SetActive(false);

        nodes["GOCheckOff"].GameObject.SetActive(false);
        nodes["GOSelectAniGrp"].GameObject.SetActive(false);
        nodes["GOUnOwned"].GameObject.SetActive(false);
    }

    private void SetMarkItem()
    {
        RaidPartyPanel raidpartyPanel = Global.Manager.UI.Panel.loadedPanel[UI_PANEL.RAID_PARTY_PANEL].GetComponent<RaidPartyPanel>();


        // The main mark is shown for main-party members; any other selected entry gets the sub
        // mark with its order number from GetSubPartyOrder.
        if (raidpartyPanel.IsMainParty(this.charIdx)) {
            nodes["GOMainOn"].GameObject.SetActive(true);
            nodes["GOSubOn"].GameObject.SetActive(false);
        } else {
            nodes["GOMainOn"].GameObject.SetActive(false);
            nodes["GOSubOn"].GameObject.SetActive(true);

            int partyOrder = raidpartyPanel.GetSubPartyOrder(this.charIdx);
            nodes["LBSubNum"].Label.text = partyOrder.ToString();
        }
    }

    public void SetSelectedItem()
    {
        nodes["GOSubOn"].GameObject.SetActive(true);
    }

    private void OnClickItem()
    {
        // Clicks on characters that are missing from the unit data or not owned are ignored.
        if (!(Global.Manager.UI.Data.Unit.ContainsKey(this.charIdx) && Global.Manager.UI.Data.Unit[this.charIdx].isHave)) {
            return;
        }

        // Acts only when IsActivePanel returns the raid party panel itself.
        if (Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.RAID_PARTY_PANEL) == UI_PANEL.RAID_PARTY_PANEL) {
            RaidPartyPanel raidpartyPanel = Global.Manager.UI.Panel.loadedPanel[UI_PANEL.RAID_PARTY_PANEL].GetComponent<RaidPartyPanel>();
            // Toggles membership: a selected character is removed, and any other is added to the
            // Main list with -1 as the third argument.
            if (raidpartyPanel.IsSelectItem(this.charIdx)) {
                raidpartyPanel.DeleteSelectPartyList(this.charIdx);
            } else {
                raidpartyPanel.AddSelectPartyList(this.charIdx, RaidPartyPanel.ListType.Main, -1);
            }
        }
    }    
}
