/*
 * Drives one entry in the dungeon party selection list. Init caches child nodes and the
 * DgPartyListPanel once, then shows a locked slot for index 0 or draws the unit. SetData and
 * ResetListItem choose one state: unowned, helper with the penguin icon and no click, auto-joined,
 * selected in the panel's dungeonJoinTemp, or unselected, and isParty records whether the unit is
 * in. A click toggles the unit in dungeonJoinTemp, keeping between one and Char_Slot_Dungeon
 * members, then redraws this item and asks the panel to ResetParty. AttachDungeonClickChar parents
 * a tutorial object onto this item, and the next click hands it back to the panel.
 */
using UnityEngine;

using System.Collections.Generic;
using App.UI;


public class DgPartyListItem : MonoBehaviour{

    private Dictionary<string, UnityNode> nodesGrp;
    private Unit unit;
    UISprite charIconSprite;
    UILabel charGradeLabel;
    GameObject charGradeGrp;
    GameObject characterIconGrp;
    GameObject checkOnGrp;
    GameObject checkOffGrp;
    GameObject PenguinIconGrp;
    GameObject UnOwnedGrp;
    GameObject UnOwnedLableGrp;
    GameObject AutoJoinGrp;
    DgPartyListPanel mainPanel;
    bool isParty = false;
    int nowIdx;

    private GameObject goAttachTutorial = null;
    private bool bIsTutorial = false;
   
    public void Init(int charIdx)
    {
        if(nodesGrp == null) 
        {
            SetObject ();
            // The panel is looked up once. Its dungeonJoinTemp and dungeonAutoJoin lists decide
            // each item's check state.
            var go = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.DUNGEON_PARTY_SELECT_PANEL);
            if(go)
                mainPanel = go.GetComponent<DgPartyListPanel>();
        }

        // Index 0 shows a locked slot and returns early, leaving unit and nowIdx as a previous
        // Init set them.
        if (charIdx == 0)
        {
            SetLock();
            return;
        }

        nowIdx = charIdx;
        unit = Global.Manager.UI.Data.Unit[charIdx];
        SetData();
    }

    private void SetObject()
    {
        nodesGrp            = Global.Manager.UI.Util.GetAllChild(transform);
        charIconSprite      = nodesGrp["SPCharterIcon"].Sprite;
        charGradeLabel      = nodesGrp["LBGrade"].Label;
        charGradeGrp        = nodesGrp["GOGradeGrp"].GameObject;
        characterIconGrp    = nodesGrp["GOFaceIconGrp"].GameObject;
        checkOnGrp          = nodesGrp["GOCheckOn"].GameObject;
        checkOffGrp         = nodesGrp["GOCheckOff"].GameObject;
        PenguinIconGrp      = nodesGrp["GOPenguin"].GameObject;
        UnOwnedGrp          = nodesGrp["GOUnOwned"].GameObject;
        UnOwnedLableGrp     = nodesGrp["GODisCheck"].GameObject;
        AutoJoinGrp         = nodesGrp["GOAutoJoin"].GameObject;
    }

    void SetData()
    {
        AllDisActive();

        // Clears old handlers before deciding whether to add one. Repeated Init calls then never
        // stack ClickInPartyBtn, and unowned or helper items end up with no click handler.
        GetComponent<UIButton>().onClick.Clear();

        // Unowned units stop here with no click handler and no check marks. SetUnOwned draws their
        // icon from nowIdx.
        if(!unit.isHave)
        {
            SetUnOwned();
            return;
        }

        if (characterIconGrp) characterIconGrp.SetActive(true);
        if (charGradeGrp) charGradeGrp.SetActive(true);

        if (charIconSprite) charIconSprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(unit.Base.Idx, false);
        if (charGradeLabel) charGradeLabel.text = unit.Base.Grade.ToString();
        if (unit.isHelper)
        {
            if (PenguinIconGrp) PenguinIconGrp.SetActive(true);
        }
        else 
        {
            // List<int>.Find returns 0 when nothing matches, so 0 means "not in the list". The
            // auto-join check comes first and wins over a manual selection.
            var listIdx = mainPanel.dungeonJoinTemp.Find(x => x == unit.Base.Idx);
            var autoIdx = mainPanel.dungeonAutoJoin.Find(x => x == unit.Base.Idx);
            if (autoIdx != 0)
            {
                isParty = true;
                if (AutoJoinGrp) AutoJoinGrp.SetActive(true);
            }
            else if (listIdx != 0)
            {
                isParty = true;
                if (checkOnGrp) checkOnGrp.SetActive(true);
            }
            else 
            {
                isParty = false;
                if (checkOffGrp) checkOffGrp.SetActive(true);
            }
            EventDelegate.Add(GetComponent<UIButton>().onClick, ClickInPartyBtn);
        }
    }

    /// <summary>
    /// Redraws only the state markers, the way SetData does, leaving the icon, grade and click
    /// handler untouched. ClickInPartyBtn calls it after dungeonJoinTemp changes.
    /// </summary>
    public void ResetListItem()
    {
        AllDisActive();

        if (!unit.isHave)
        {
            SetUnOwned();
            return;
        }
        if(unit.isHelper)
        {
            if (PenguinIconGrp) PenguinIconGrp.SetActive(true);
        }
        else
        {
            var listIdx = mainPanel.dungeonJoinTemp.Find(x => x == unit.Base.Idx);
            var autoIdx = mainPanel.dungeonAutoJoin.Find(x => x == unit.Base.Idx);
            if (autoIdx != 0)
            {
                isParty = true;
                if (AutoJoinGrp) AutoJoinGrp.SetActive(true);
                if (checkOnGrp) checkOnGrp.SetActive(false);
                if (checkOffGrp) checkOffGrp.SetActive(false);
            }
            else if (listIdx != 0)
            {
                isParty = true;
                if (checkOnGrp) checkOnGrp.SetActive(true);
                if (checkOffGrp) checkOffGrp.SetActive(false);
                if (AutoJoinGrp) AutoJoinGrp.SetActive(false);

            }
            else 
            {
                isParty = false;
                if (checkOffGrp) checkOffGrp.SetActive(true);
                if (checkOnGrp) checkOnGrp.SetActive(false);
                if (AutoJoinGrp) AutoJoinGrp.SetActive(false);
            }
        }
    }

    void SetUnOwned()
    {
        if (charGradeGrp) charGradeGrp.SetActive(false);
        // Looks the icon up by nowIdx with the flag set to true, where SetData passes false.
        if (charIconSprite) charIconSprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(nowIdx, true);

        if (UnOwnedGrp) UnOwnedGrp.SetActive(true);
        if (UnOwnedLableGrp) UnOwnedLableGrp.SetActive(true);
    }

    /// <summary>
    /// Shows only the UnOwnedGrp marker and hides the face icon and every check or join marker.
    /// </summary>
    void SetLock()
    {
        if (characterIconGrp) characterIconGrp.SetActive(false);
        if (checkOnGrp) checkOnGrp.SetActive(false);
        if (checkOffGrp) checkOffGrp.SetActive(false);
        if (PenguinIconGrp) PenguinIconGrp.SetActive(false);
        if (UnOwnedGrp) UnOwnedGrp.SetActive(true);
        if (UnOwnedLableGrp) UnOwnedLableGrp.SetActive(false);
        if (AutoJoinGrp) AutoJoinGrp.SetActive(false);
    }

    void SetAutoJoin()
    {
        if (characterIconGrp) characterIconGrp.SetActive(false);
        if (checkOnGrp) checkOnGrp.SetActive(false);
        if (checkOffGrp) checkOffGrp.SetActive(false);
        if (PenguinIconGrp) PenguinIconGrp.SetActive(false);
        if (UnOwnedGrp) UnOwnedGrp.SetActive(false);
        if (UnOwnedLableGrp) UnOwnedLableGrp.SetActive(false);
        if (AutoJoinGrp) AutoJoinGrp.SetActive(true);
    }


    /// <summary>
    /// Leaves characterIconGrp, charGradeGrp and UnOwnedLableGrp as they are. Callers set those
    /// themselves.
    /// </summary>
    void AllDisActive()
    {
        if (checkOnGrp) checkOnGrp.SetActive(false);
        if (checkOffGrp) checkOffGrp.SetActive(false);
        if (PenguinIconGrp) PenguinIconGrp.SetActive(false);
        if (UnOwnedGrp) UnOwnedGrp.SetActive(false);
        if (AutoJoinGrp) AutoJoinGrp.SetActive(false);
    }

    public void ClickInPartyBtn()
    {
        // 펭귄
        if(unit.isHelper)
        {
            return;
        }

        if (isParty)
        {
            // Refuses to remove the last member. For example, with dungeonJoinTemp = [5], clicking
            // unit 5 changes nothing.
            if(mainPanel.dungeonJoinTemp.Count == 1)
            {
                return;
            }
            mainPanel.dungeonJoinTemp.Remove(unit.Base.Idx);
        }
        else
        {
            // Refuses to add once dungeonJoinTemp holds Char_Slot_Dungeon entries. For example,
            // with 4 slots and 4 entries, clicking a fifth unit is ignored.
            if (mainPanel.dungeonJoinTemp.Count >= TableConst.Instance.Char_Slot_Dungeon)
            {
                return;
            }
            mainPanel.dungeonJoinTemp.Add(unit.Base.Idx);
        }

        // Redraws this item from the updated list first, then has the panel rebuild its party
        // view.
        ResetListItem();

        var go = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.DUNGEON_PARTY_SELECT_PANEL);
        if(go)
            go.GetComponent<DgPartyListPanel>().ResetParty();
        // On the first click after an attachment, the tutorial object goes back to the panel
        // through ChangeTutorial and the click highlight is hidden.
        if( bIsTutorial == true )
        {
            if(go) go.GetComponent<DgPartyListPanel>().ChangeTutorial(goAttachTutorial);
            characterIconGrp.transform.Find("TutorialCharClick").gameObject.SetActive(false);
            bIsTutorial = false;
        }
    }

    /// <summary>
    /// Returns false unless this item shows the requested unit and that unit is owned. On success
    /// it marks the tutorial, shows the TutorialCharClick child under the icon group and parents
    /// goAttach to it, so a caller can offer the object to each list item until one accepts.
    /// </summary>
    public bool AttachDungeonClickChar(GameObject goAttach, int nCharIdx)
    {
        if( nCharIdx != nowIdx || unit.isHave == false )
            return false;

        bIsTutorial = true;
        goAttachTutorial = goAttach;
        characterIconGrp.transform.Find("TutorialCharClick").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(characterIconGrp.transform.Find("TutorialCharClick").gameObject, goAttach);
        return true;
    }
}
