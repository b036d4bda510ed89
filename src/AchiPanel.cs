/*
 * Hosts two tabs, the achievement list and the tutorial info list, and switches between them by
 * eShow. Init wires everything only the first time, then picks the tab from data[0] and redraws
 * through InitPanelInfo. InitPanelInfo first updates the tab badges in CheckNoti, then activates
 * one list and deactivates the other. Refresh calls from outside are forwarded to the matching
 * list.
 */
using UnityEngine;
using Core.Utils;
using System.Collections.Generic;
using App.UI;
using Table;
using App.Enum;
using App.Net;

public class AchiPanel : TSBasePanel
{
    private Dictionary<string, UnityNode> nodes;
    private GameObject goCloseBtn;
    public GameObject achiSelecterGrp;
    private AchiList achiList;

    public GameObject tutorialInfoSelecterGrp;
    private TutorialInfoList tutorialInfoList;

    bool bIsFirstShow;

    private ACHIPANEL_SHOW eShow;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        // Setup runs once per panel instance. Nodes must exist before SetBasePrefab, and the close
        // button it creates must exist before SetEvent hooks it.
        if (this.nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(base.mainPanel.transform);
            SetBasePrefab();
            eShow = ACHIPANEL_SHOW.Achi;  
            achiList = new AchiList(achiSelecterGrp);
            tutorialInfoList = new TutorialInfoList(tutorialInfoSelecterGrp);
            SetEvent();
        }


        // data[0] must be a boxed int. A value of 0 keeps the current tab, which is Achi on first
        // open or the last tab shown on later opens; any other value selects that tab.
        int nPanelShowInfo = (int)data[0];
        if (nPanelShowInfo != 0)
        {
            eShow = (ACHIPANEL_SHOW)nPanelShowInfo;
        }

        // Resetting this lets CheckNoti evaluate badges once more for this opening.
        bIsFirstShow = false;

        InitPanelInfo();
    }

    /// <summary>
    ///  basic layer change
    /// </summary>
    protected override void SetBasePrefab()
    {
        //BgSprite
        base.SetBasePrefab();
        //CLOseBtn
        goCloseBtn = Global.Manager.Resource.LoadUiResource("UI/Button/CloseBtn", true);
        Global.Manager.UI.Util.SetChild(nodes["GOCloseBtnGrp"].GameObject, goCloseBtn, -1);
    }

    private void SetEvent()
    {
        UIEventListener.Get(goCloseBtn).onClick = ClosePanel;

        UIEventListener.Get(nodes["GOTutorial"].GameObject).onClick = ClickTutorialInfo;
        UIEventListener.Get(nodes["GOReward"].GameObject).onClick = ClickAchi;
    }

    private void ClosePanel(GameObject go)
    {
        EndPanel();
    }

    private void ClickTutorialInfo(GameObject go)
    {
        eShow = ACHIPANEL_SHOW.TutorialInfo;
        InitPanelInfo();
    }

    private void ClickAchi(GameObject go)
    {
        eShow = ACHIPANEL_SHOW.Achi;     
        InitPanelInfo();
    }

    /// <summary>
    /// Init Info By eShow
    /// </summary>
    private void InitPanelInfo()
    {
        CheckNoti();

        // A value outside the two handled cases leaves both lists as they are after the badge
        // check.
        switch (eShow) {
            case ACHIPANEL_SHOW.Achi:
                tutorialInfoList.DisActive();
                nodes["LBTitle"].GameObject.GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText("UI_ETC_020");

                // Each tab has a selected sprite and an idle icon: the shown tab gets its selected
                // sprite, and the other tab gets its icon.
                nodes["SPRewardSelect"].GameObject.SetActive(true);
                nodes["SPRewardIcon"].GameObject.SetActive(false);
                nodes["SPTutorialSelect"].GameObject.SetActive(false);
                nodes["SPTutorialIcon"].GameObject.SetActive(true);

                achiList.OnActive();
                achiList.Init();
                break;
            case ACHIPANEL_SHOW.TutorialInfo:
                achiList.DisActive();
                nodes["LBTitle"].GameObject.GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText("Tutorial_Title");

                nodes["SPRewardSelect"].GameObject.SetActive(false);
                nodes["SPRewardIcon"].GameObject.SetActive(true);
                nodes["SPTutorialSelect"].GameObject.SetActive(true);
                nodes["SPTutorialIcon"].GameObject.SetActive(false);

                tutorialInfoList.OnActive();
                tutorialInfoList.Init();
                break;
        }
    }

    public void RefreshTutorialInfo()
    {
        tutorialInfoList.RefreshTutorialInfo();
    }

    public void RefreshAchiList()
    {
        achiList.RefreshAchiList();
    }
     

    /// <summary>
    /// Notify Check
    /// </summary>
    private void CheckNoti()
    {
        AssetPanel assetPanel = (AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL];
        bool hasNoti = assetPanel.IsNotifyAchienement();
        nodes["SPTutorialNoti"].GameObject.SetActive(false);
        nodes["SPRewardNoti"].GameObject.SetActive(false);

        // Both badges are hidden above, so with no pending notice the panel shows none.
        if (!hasNoti)   return;

        // Only the first check after Init marks the tab that is not being shown. On the
        // achievement tab, a tutorial entry with value 1 lights the tutorial badge. On the
        // tutorial tab, an achievement below MaxLevel whose value reaches Ach_Level[level] lights
        // the reward badge.
        if (!bIsFirstShow)
        {
            bIsFirstShow = true;
            switch (eShow) {
                case ACHIPANEL_SHOW.Achi:
                    foreach (int item in Global.Manager.UI.Panel.GetTutorialInfo().Values)
                    {
                        if (item == 1)
                        {
                            nodes["SPTutorialNoti"].GameObject.SetActive(true);
                            break;
                        }
                    }
                    break;
                case ACHIPANEL_SHOW.TutorialInfo:
                    foreach (App.Net.Achievement item in Global.Data.User.Achievements.Values)
                    {
                        if (Singleton<Manager>.Inst.Data.pAchievement.Items[item.idx].MaxLevel > item.level && 
                            item.value >= Singleton<Manager>.Inst.Data.pAchievement.Items[item.idx].Ach_Level[item.level])
                        {
                            nodes["SPRewardNoti"].GameObject.SetActive(true);
                            break;
                        }
                    }
                    break;
            }
        }

        // Example: opened on the achievement tab with the tutorial badge lit, the notice stays.
        // Switching tabs later skips the block above, leaves both badges hidden and so clears the
        // asset panel's notice.
        if (!nodes["SPTutorialNoti"].GameObject.activeSelf && !nodes["SPRewardNoti"].GameObject.activeSelf) {
            assetPanel.NotifyAchienement(false);
        }
    } 

}
