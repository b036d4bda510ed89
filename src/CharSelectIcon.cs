/*
 * Drives one character or helper slot in a selection strip. Each init overload caches the
 * child-node map and the sound component once, then stores the unit ID and its open and closed
 * sprite names. SetData then draws the lock state, icon, party mark, grade and click handler from
 * the shared unit data, and SetSelectIcon matches the highlight to the info panel's current index.
 * Clicks go through SetCharInfo, which either shows a timed speech bubble or passes the ID to the
 * info panel. The tutorial methods act only when the given index equals this slot's ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharSelectIcon : MonoBehaviour
{
    /// <summary>
    /// Child nodes keyed by name, filled on the first init call. Every Set method indexes this map,
    /// so none of them may run before some init overload has run.
    /// </summary>
    Dictionary<string, App.UI.UnityNode> nodes;

    /// <summary>
    /// Unit ID shown by this slot. The parameterless init sets it to 0 for an empty locked slot,
    /// and SetCharInfo ignores clicks while it is 0.
    /// </summary>
    int idx;
    string icon;
    string closeIcon;

    private EFUISoundPlay sound;

    /// <summary>
    /// Resets the slot to ID 0 with the lock icon on and the icon group and selection background
    /// off. It never installs a click handler, but a handler left by an earlier init stays and is
    /// then blocked by the 0 check.
    /// </summary>
    public void init()
    {
        if(nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            sound = transform.GetComponent<EFUISoundPlay>();
        }
        idx = 0;
        SetClose();
    }

    /// <summary>
    /// Builds the slot from a character row; icon and closeIcon are the owned and unowned sprite
    /// names used in SetIcon. The highlight is applied after SetData, so it overrides the selection
    /// background that SetClose turns off.
    /// </summary>
    public void init(Table.Sheet.Character.Item item)
    {
        if (nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            sound = transform.GetComponent<EFUISoundPlay>();
        }
        idx = item.ID;
        icon = Global.Manager.UI.Util.GetCharcterIcon(idx, false);
        closeIcon = Global.Manager.UI.Util.GetCharcterIcon(idx, true);
        SetData();
        SetSelectIcon();
    }

    /// <summary>
    /// Runs the same steps as the character overload for a helper row; only the row's ID is read.
    /// </summary>
    public void init(Table.Sheet.Helper.Item item)
    {
        if (nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            sound = transform.GetComponent<EFUISoundPlay>();
        }
        idx = item.ID;
        icon = Global.Manager.UI.Util.GetCharcterIcon(idx, false);
        closeIcon = Global.Manager.UI.Util.GetCharcterIcon(idx, true);
        SetData();
        SetSelectIcon();
    }

    /// <summary>
    /// Opens the slot and refreshes every part, then relocks it unless the ID is one of the ten
    /// listed. SetCharInfo checks the same list, so both lists must change together. SetEvent runs
    /// before the relock, so locked slots still get the handler.
    /// </summary>
    void SetData()
    {
        SetOpen();
        SetIcon();
        SetInParty();
        SetGrade();
        SetEvent();

        // 무기상점 임시 예외처리
        if (idx != 3001 && idx != 1001 && idx != 1002 && idx != 1003 && idx != 1004 && idx != 1005 && idx != 1006 && idx != 1007 && idx != 1008 && idx != 1009)
            SetClose();
    }

    /// <summary>
    /// GOBgGrp is left as it is here, while SetOpen turns it on.
    /// </summary>
    void SetClose()
    {
        nodes["GOLockIcon"].GameObject.SetActive(true);
        nodes["GOCharIconGrp"].GameObject.SetActive(false);
        nodes["GOSelectBg"].GameObject.SetActive(false);
    }

    void SetOpen()
    {
        nodes["GOLockIcon"].GameObject.SetActive(false);
        nodes["GOCharIconGrp"].GameObject.SetActive(true);
        nodes["GOBgGrp"].GameObject.SetActive(true);
    }

    /// <summary>
    /// The open sprite is used when the unit data has this ID and marks it owned; otherwise the
    /// closed sprite is used. An unowned non-helper unit shows the new badge once it is on sale and
    /// the user meets both sale conditions. For example, conditions of 2 and 50 need a reborn count
    /// of at least 2 and a MaxLv of at least 50.
    /// </summary>
    void SetIcon()
    {
        nodes["GOBubble"].GameObject.SetActive(false);
        nodes["GONewIcon"].GameObject.SetActive(false);
        if (Global.Manager.UI.Data.Unit.ContainsKey(idx) && Global.Manager.UI.Data.Unit[idx].isHave)
        {
            nodes["SPIcon"].Sprite.spriteName = icon;
        }
        else
        {
            nodes["SPIcon"].Sprite.spriteName = closeIcon;

            // Fetched so the badge can be hidden again while the info panel shows its weapon view.
            // A null result means the badge stays visible.
            GameObject go = Global.Manager.UI.Panel.GetPanel(App.Enum.UI_PANEL.GAME_INFO_PANEL);

            if (Global.Manager.UI.Data.Unit[idx].isHelper == false && Global.Manager.UI.Data.Unit[idx].Desc.isSale > 0
                && Global.Data.User.Reborn.count >= Global.Manager.UI.Data.Unit[idx].Desc.SaleCondition_Reborn
                && Global.Data.User.MaxLv >= Global.Manager.UI.Data.Unit[idx].Desc.SaleCondition_Stage)
            {
                nodes["GONewIcon"].GameObject.SetActive(true);

                // weaponInfo 에서 패널 강제 오픈이 안 들어가기 때문에 weaponInfo에서만 예외처리.
                if (go != null
                    && go.GetComponent<GameInfoPanel>().curPanelType == App.Enum.CHAR_INFO_PANEL_TYPE.WEAPON)
                    nodes["GONewIcon"].GameObject.SetActive(false);
            }
        }
    }



    /// <summary>
    /// The party mark shows for an owned helper, or for any ID found as a key in the user's PC
    /// dictionary.
    /// </summary>
    public void SetInParty()
    {
        nodes["GOPartyCheckIcon"].GameObject.SetActive(false);
        if (Global.Manager.UI.Data.Unit[idx].isHave && Global.Manager.UI.Data.Unit[idx].isHelper)
        {
            nodes["GOPartyCheckIcon"].GameObject.SetActive(true);
        }
        else
        {
            // Scans the keys one by one and stops at the first match. The enumerator is disposed
            // after the loop whether it broke early or ran to the end.
            Dictionary<int, App.Data.PC>.Enumerator enumerator = Global.Data.User.PC.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Key == idx)
                {
                    nodes["GOPartyCheckIcon"].GameObject.SetActive(true);
                    break;
                }
            }
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Hides the grade group for missing or unowned units and for grades under 1. So grade 0 shows
    /// nothing, while grade 3 shows the label "3".
    /// </summary>
    public void SetGrade()
    {
        if (Global.Manager.UI.Data.Unit.ContainsKey(idx) == false || Global.Manager.UI.Data.Unit[idx].isHave == false)
        {
            nodes["GOGradeGrp"].GameObject.SetActive(false);
            return;
        }

        int grade = Global.Manager.UI.Data.Unit[idx].Base.Grade;
        if (grade < 1)
        {
            nodes["GOGradeGrp"].GameObject.SetActive(false);
        }
        else
        {
            nodes["GOGradeGrp"].GameObject.SetActive(true);
            nodes["LBGrade"].Label.text = grade.ToString();
        }
    }

    /// <summary>
    /// Selecting turns on the background and scales x and y to 1.2; deselecting restores 1.
    /// </summary>
    public void SelectIcon(bool isSelect)
    {
        if (isSelect)
        {
            nodes["GOSelectBg"].GameObject.SetActive(true);
            this.transform.localScale = new Vector3(1.2f, 1.2f, 0);
        }
        else
        {
            nodes["GOSelectBg"].GameObject.SetActive(false);
            this.transform.localScale = new Vector3(1.0f, 1.0f, 0);
        }
    }

    /// <summary>
    /// Does nothing when the control map has no info panel entry. Otherwise the slot is highlighted
    /// only when the panel's NowIdx equals this ID.
    /// </summary>
    void SetSelectIcon()
    {
        if (!Global.Manager.UI.Panel.Control.ContainsKey(App.Enum.UI_PANEL.GAME_INFO_PANEL))
        {
            return;
        }
        var uiPanelObject = Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.GAME_INFO_PANEL];
        var uiPanel = (GameInfoPanel)(object)uiPanelObject;
        SelectIcon(uiPanel.NowIdx == idx);
    }

    void SetNotification()
    {
        bool bIsNoti = false;

        if (Global.Manager.UI.Data.Unit[idx].isHave)
        {
            int nGrade = Global.Manager.UI.Data.Unit[idx].Grade;
            Core.BigInt.BigInteger nNeedKarma = Core.Utils.Singleton<Table.Manager>.Inst.GetGradeCost(nGrade + 1);
            if (nNeedKarma != (Core.BigInt.BigInteger)(-1) && nNeedKarma <= Global.Data.User.Assets[App.Enum.ASSET.KARMA].Value)
            {
                bIsNoti = true;
            }

            // 전직 가능할 때
            int currentLv = Global.Data.User.PartyLv;
            int transcendenceNeedLv = (int)Core.Utils.Singleton<TableConst>.Instance.Transcendence_Need_Lv;
            if (currentLv >= transcendenceNeedLv)
            {
                bIsNoti = true;
            }
        }

        nodes["GONotiIcon"].GameObject.SetActive(bIsNoti);
    }

    /// <summary>
    /// Assigns rather than adds the handler, so repeated init calls keep exactly one SetCharInfo
    /// handler.
    /// </summary>
    void SetEvent()
    {
        UIEventListener.Get(gameObject).onClick = SetCharInfo;
    }

    /// <summary>
    /// The click sound plays only after both ID gates pass. On the weapon view, an unowned unit
    /// shows its own dialogue line and an owned helper shows the shared guide text, each for two
    /// seconds, and neither reaches SelectedCharacter. Every other accepted click selects this ID
    /// on the panel.
    /// </summary>
    void SetCharInfo(GameObject go)
    {
        // 해금 없는 캐릭터 클릭 방지.
        if (idx == 0)
            return;

        // 무기상점 임시 예외처리
        if (idx != 3001 && idx != 1001 && idx != 1002 && idx != 1003 && idx != 1004 && idx != 1005 && idx != 1006 && idx != 1007 && idx != 1008 && idx != 1009)
            return;

        sound.OnApply();

        // Unlike SetSelectIcon, this reads the control map with no presence check, so the info
        // panel entry must exist when a click gets here.
        var uiPanelObject = Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.GAME_INFO_PANEL];
        var uiPanel = (GameInfoPanel)(object)uiPanelObject;
        if (uiPanel.curPanelType == App.Enum.CHAR_INFO_PANEL_TYPE.WEAPON)
        {
            if (Global.Manager.UI.Data.Unit[idx].isHave == false)
            {
                // 미해금 UI_Dialogue3 캐릭 1001번, 해금 UI_ArmGrade006_Guide 에시 1002번
                string sDialog = Global.Manager.UI.Data.Unit[idx].Desc.UI_Dialogue3;
                nodes["LBBubble"].Label.text = sDialog;
                nodes["GOBubble"].GameObject.SetActive(true);
                // The timer is registered under a fixed key, which CRUnActiveBubble and
                // SetShowBubble remove by the same name.
                Global.Manager.UI.Panel.CoroutineManager.Add("CharSelectIcon_UnActiveBubble", CRUnActiveBubble());
                return;
            }

            if (Global.Manager.UI.Data.Unit[idx].isHelper == true)
            {
                nodes["LBBubble"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmGrade006_Guide"].Text;
                nodes["GOBubble"].GameObject.SetActive(true);
                Global.Manager.UI.Panel.CoroutineManager.Add("CharSelectIcon_UnActiveBubble", CRUnActiveBubble());
                return;
            }
        }

        uiPanel.SelectedCharacter(idx, false);
    }

    /// <summary>
    /// Waits two seconds, hides the bubble, then removes its own entry so the key is free for the
    /// next bubble.
    /// </summary>
    System.Collections.IEnumerator CRUnActiveBubble()
    {
        yield return new WaitForSeconds(2f);
        nodes["GOBubble"].GameObject.SetActive(false);
        Global.Manager.UI.Panel.CoroutineManager.Del("CharSelectIcon_UnActiveBubble");
    }

    /// <summary>
    /// Showing always resets the bubble to the guide text and starts a new timer. Hiding cancels
    /// the timer only when the bubble is currently visible.
    /// </summary>
    public void SetShowBubble(bool bVisible)
    {
        if (bVisible)
        {
            if (nodes["GOBubble"].GameObject.activeSelf)
            {
                nodes["GOBubble"].GameObject.SetActive(false);
            }
            nodes["LBBubble"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmGrade006_Guide"].Text;
            nodes["GOBubble"].GameObject.SetActive(true);
            Global.Manager.UI.Panel.CoroutineManager.Add("CharSelectIcon_UnActiveBubble", CRUnActiveBubble());
        }
        else
        {
            if (nodes["GOBubble"].GameObject.activeSelf)
            {
                nodes["GOBubble"].GameObject.SetActive(false);
                Global.Manager.UI.Panel.CoroutineManager.Del("CharSelectIcon_UnActiveBubble");
            }
        }
    }

    /// <summary>
    /// 캐릭터 무기 탭에서 튜토리얼용 타겟 캐릭터 선택 버튼
    /// </summary>
    public bool AttachCharIconTutorial(GameObject goAttach, int nTargetIndex)
    {
        // Only the slot whose ID matches returns true, so callers can offer the call to every
        // slot. goAttach is parented only while GOTutorialSelect has fewer than two children,
        // which limits what repeated calls add. Depth is raised only at tutorial progress index 4
        // or 5.
        if (idx != nTargetIndex) return false;

        // 선택 표식
        if (nodes["GOTutorialSelect"].transform.childCount < 2)
            Global.Manager.UI.Util.SetChild(nodes["GOTutorialSelect"].GameObject, goAttach, -1);
        nodes["GOTutorialSelect"].GameObject.SetActive(true);

        if (Global.Manager.UI.Panel.GetProgressTutorialIndex() == 4 ||
            Global.Manager.UI.Panel.GetProgressTutorialIndex() == 5)
            CharSelectIconTutorialDepth();

        return true;
    }

    /// <summary>
    /// 캐릭터 무기 탭에서 튜토리얼용 타겟 캐릭터 강화 아이콘
    /// </summary>
    public bool AttachCharGradeTutorial(GameObject goAttach, int nTargetIndex)
    {
        // Unlike the select marker, this attaches goAttach on every matching call and always
        // raises the depth.
        if (idx != nTargetIndex) return false;

        // 강화아이콘
        nodes["GOTutorialGrade"].GameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GOTutorialGrade"].GameObject, goAttach, -1);
        CharSelectIconTutorialDepth();

        return true;
    }

    /// <summary>
    /// 캐릭터 선택 아이콘과 강화버튼에 부착한 튜토리얼 오브젝트의 표시 여부와 깊이를 설정한다.
    /// AttachCharIconTutorial가 불린 뒤에 사용해야 한다.
    /// </summary>
    public bool AttachTutorialShow(bool bIsShow, int nTargetIndex)
    {
        // Showing sets both depth and sortingOrder to the table's tutorial value, and hiding sets
        // both to 10. Without a UIPanel, only the two markers are toggled;
        // CharSelectIconTutorialDepth is what adds one.
        if (idx != nTargetIndex) return false;

        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = bIsShow ? (int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value : 10;
            panel.sortingOrder = bIsShow ? (int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value : 10;
        }

        nodes["GOTutorialSelect"].GameObject.SetActive(bIsShow);
        nodes["GOTutorialGrade"].GameObject.SetActive(bIsShow);
        return true;
    }

    /// <summary>
    /// 캐릭터 무기 탭에서 튜토리얼 타겟 캐릭터 선택시.
    /// </summary>
    void CharSelectIconTutorialDepth()
    {
        // UIPanel.sortingOrder가 RenderQueue를 바꾸지 않기 때문에 강제 Refresh를 위해 OFF -> ON 처리.
        this.gameObject.SetActive(false);

        // A UIPanel is added the first time so the slot sorts on its own. The object stays
        // inactive until depth and order are set, so reactivation picks up the new values.
        UIPanel panel =  this.gameObject.GetComponent<UIPanel>();
        if(panel == null)
            panel = this.gameObject.AddComponent<UIPanel>();

        panel.depth = (int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
        panel.sortingOrder = (int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;

        this.gameObject.SetActive(true);
    }
}
