/*
 * Builds one slot of the raid party lineup, either the main slot or a numbered sub slot, around a
 * scene GameObject instead of being a component itself. The constructor caches the slot's named
 * child nodes, makes OnClickItem the button handler and looks up the loaded RaidPartyPanel. Init
 * then fills the slot with a character's icon and grade, or blanks it when given index 0. Clicks
 * are passed to the panel: an empty slot receives the panel's current selection, and a filled slot
 * offers its own character as the selection.
 */
using UnityEngine;

using System.Collections.Generic;

using App.UI;
using App.Enum;

public class RaidPartyItem
{
    public GameObject gameObject;

    /// <summary>
    /// Child nodes keyed by name; every lookup below assumes the slot's prefab has a child with
    /// that exact name.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;
    private int charIdx;
    /// <summary>
    /// One-based position, turned into a zero-based index on click; sub slot 3 is sent to the panel
    /// as 2.
    /// </summary>
    private int itemOrder;
    private bool isMain;

    private RaidPartyPanel raidPartyPanel;
        
    public RaidPartyItem(GameObject go, int mainOrder, bool isMain)
    {
        this.gameObject = go;
        if (nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(go.transform);
        }
        // Clearing the button's handlers first leaves OnClickItem as the only one on this button.
        nodes["GOButtonGrp"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOButtonGrp"].GameObject.GetComponent<UIButton>().onClick, OnClickItem);

        this.itemOrder = mainOrder;

        this.isMain = true;

        // The raid party panel must already be in loadedPanel when a slot is built, since the
        // indexer is read without a check.
        raidPartyPanel = Global.Manager.UI.Panel.loadedPanel[UI_PANEL.RAID_PARTY_PANEL].GetComponent<RaidPartyPanel>();
    }

    public RaidPartyItem(GameObject go, int subOrder)
    {
        this.gameObject = go;        
        if (nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(go.transform);
        }
        nodes["GOButtonGrp"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOButtonGrp"].GameObject.GetComponent<UIButton>().onClick, OnClickItem);
        
        this.isMain = false;
        this.itemOrder = subOrder;
        // Only sub slots write their number into the order label.
        nodes["LBOrder"].Label.text = subOrder.ToString();

        raidPartyPanel = Global.Manager.UI.Panel.loadedPanel[UI_PANEL.RAID_PARTY_PANEL].GetComponent<RaidPartyPanel>();
    }

    public void Init(int charIdx)
    {
        this.charIdx = charIdx;

        // A charIdx of 0 marks an empty slot, so every indicator group is hidden.
        if (charIdx == 0) {
            this.SetEmpty();
            return;
        }

        nodes["GOFaceIconGrp"].GameObject.SetActive(true);
        nodes["SPCharterIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(charIdx);
        this.SetGrade();
        // The order badge appears only on sub slots.
        if (isMain) {
            nodes["GOOrderGrp"].GameObject.SetActive(false);
        } else {
            nodes["GOOrderGrp"].GameObject.SetActive(true);
        }
        nodes["GOSelectAniGrp"].GameObject.SetActive(false);
    }
   
    private void SetEmpty()
    {        
        nodes["GOFaceIconGrp"].GameObject.SetActive(false);
        nodes["GOGradeGrp"].GameObject.SetActive(false);
        nodes["GOOrderGrp"].GameObject.SetActive(false);
        nodes["GOSelectAniGrp"].GameObject.SetActive(false);
    }

    private void SetGrade()
    {
        // The grade shows only for a character present in the unit data and owned, and only when
        // its grade is 1 or more.
        if (!(Global.Manager.UI.Data.Unit.ContainsKey(this.charIdx) && Global.Manager.UI.Data.Unit[this.charIdx].isHave)) {
            nodes["GOGradeGrp"].GameObject.SetActive(false);
            return;
        }

        nodes["GOGradeGrp"].GameObject.SetActive(true);
        int grade = Global.Manager.UI.Data.Unit[this.charIdx].Base.Grade;
        if (grade < 1) {
            nodes["GOGradeGrp"].GameObject.SetActive(false);
        } else {
            nodes["GOGradeGrp"].GameObject.SetActive(true);
            nodes["LBGrade"].Label.text = grade.ToString();
        }
    }

    private void OnClickItem()
    {
        // Clicking an empty slot does something only while the panel has a selection, which is
        // then moved into this slot.
        if (charIdx == 0) {
            if (!this.raidPartyPanel.IsHaveSelect()) {
                return;
            }

            this.raidPartyPanel.ChangeSelectPartyItem(this.isMain, this.itemOrder-1);
            return;
        }

        if (!this.raidPartyPanel.IsHaveSelect()) { // 선택되지 않고 있었을 경우
            // The select animation turns on only when the panel returns true from
            // SetSelectPartyItem.
            if (this.raidPartyPanel.SetSelectPartyItem(this.charIdx)) {
                nodes["GOSelectAniGrp"].GameObject.SetActive(true);
            } 
        } else {    // 이미 선택된 놈이 있는 경우
            // Here the result is not checked and the select animation is left as it is.
            this.raidPartyPanel.SetSelectPartyItem(this.charIdx);
        }
    }
}
