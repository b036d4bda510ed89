/*
 * Shows a seven-day beginner mission panel: a row of day tabs and the mission slots for the
 * selected day. Init builds the child-node map and click handlers once, then sets both the current
 * day and the shown day from user data and fills the slots from the mission table. A tab click
 * changes only the shown day and redraws tabs and slots. A reward click sends a request; the reply
 * updates the cached step in user data and, when the step is marked claimed, redraws that slot and
 * opens the reward popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using App.UI;
using Core.Utils;
using Table;
using App.Net;

public class NewbieDailyMissionPanel : TSBasePanel
{
    private const int MAX_DAILYMISSION_COUNT = 7;
    /// <summary>
    /// Values match the integer state stored in NewbieMissionStep; SetIcon uses the literals 1 and
    /// 2 for ING and COMPLETE and the enum only for REWARD_COMPLETE.
    /// </summary>
    private enum MISSION_STATE : int
    {
        NONE = 0,
        ING = 1,
        COMPLETE = 2,
        REWARD_COMPLETE = 3,
    }

    /// <summary>
    /// Child transforms of the panel keyed by name; null until the first Init, so it also marks
    /// whether listeners are already wired.
    /// </summary>
    Dictionary<string, UnityNode> nodes;
    /// <summary>
    /// Day the user is actually on, from NewbieMission.day; only Init changes it.
    /// </summary>
    int nIngDay;
    /// <summary>
    /// Day whose missions are displayed; starts equal to nIngDay and is moved by ClickTab.
    /// </summary>
    int nShowDay;

    public NewbieDailyMissionPanel()
    {
    }

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // Only the first Init builds the node map and attaches listeners; later Inits reuse them
        // and just reset the days and redraw.
        if (null == nodes)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            SetEvent();
        }

        nIngDay = Global.Data.User.NewbieMission.day;
        // Both are reset, so reopening the panel always returns to the current day rather than the
        // last viewed tab.
        nShowDay = Global.Data.User.NewbieMission.day;

        SetData();
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOStep1"].GameObject).onClick = (_) => { ClickTab(1); };
        UIEventListener.Get(nodes["GOStep2"].GameObject).onClick = (_) => { ClickTab(2); };
        UIEventListener.Get(nodes["GOStep3"].GameObject).onClick = (_) => { ClickTab(3); };
        UIEventListener.Get(nodes["GOStep4"].GameObject).onClick = (_) => { ClickTab(4); };
        UIEventListener.Get(nodes["GOStep5"].GameObject).onClick = (_) => { ClickTab(5); };
        UIEventListener.Get(nodes["GOStep6"].GameObject).onClick = (_) => { ClickTab(6); };
        UIEventListener.Get(nodes["GOStep7"].GameObject).onClick = (_) => { ClickTab(7); };

        for (int i = 1; i <= 7; ++i)
        {
            // All four visual variants of tab i get the same label, the Newbie7Day_UI_1 text
            // formatted with the day number i.
            nodes["GOStep" + i.ToString()].transform.Find("ActiveBtn").transform.Find("Label").GetComponent<UILabel>().text = string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["Newbie7Day_UI_1"].Text, i);
            nodes["GOStep" + i.ToString()].transform.Find("DisActiveBtn").transform.Find("Label").GetComponent<UILabel>().text = string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["Newbie7Day_UI_1"].Text, i);
            nodes["GOStep" + i.ToString()].transform.Find("FutureBtn").transform.Find("Label").GetComponent<UILabel>().text = string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["Newbie7Day_UI_1"].Text, i);
            nodes["GOStep" + i.ToString()].transform.Find("CheckBtn").transform.Find("Label").GetComponent<UILabel>().text = string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["Newbie7Day_UI_1"].Text, i);
        }

        // Only slots GO_1 to GO_5 get reward handlers; the number passed is the slot, which
        // ClickActiveReward combines with nShowDay to find the table row.
        UIEventListener.Get(nodes["GO_1"].transform.gameObject.transform.Find("RewardBtnGrp").transform.Find("Reward").gameObject).onClick = (_) => { ClickActiveReward(1); };
        UIEventListener.Get(nodes["GO_2"].transform.gameObject.transform.Find("RewardBtnGrp").transform.Find("Reward").gameObject).onClick = (_) => { ClickActiveReward(2); };
        UIEventListener.Get(nodes["GO_3"].transform.gameObject.transform.Find("RewardBtnGrp").transform.Find("Reward").gameObject).onClick = (_) => { ClickActiveReward(3); };
        UIEventListener.Get(nodes["GO_4"].transform.gameObject.transform.Find("RewardBtnGrp").transform.Find("Reward").gameObject).onClick = (_) => { ClickActiveReward(4); };
        UIEventListener.Get(nodes["GO_5"].transform.gameObject.transform.Find("RewardBtnGrp").transform.Find("Reward").gameObject).onClick = (_) => { ClickActiveReward(5); };
    }

    private void SetData()
    {
        // Slots and tabs are drawn independently, so the order here does not matter; ClickTab
        // calls them the other way round.
        SetMissionData();
        SetTab();
    }

    void SetTab()
    {
        for (int i = 1; i <= 7; ++i)
        {
            GameObject go = nodes["GOStep" + i.ToString()].GameObject;

            if (go == null)
                continue;

            // The current-day test comes first, so when the shown day equals the current day that
            // tab is drawn Active, not Check. Example: nIngDay 3, nShowDay 5 gives tab 3 Active,
            // tab 5 Check, tabs 1-2 DisActive, tabs 4, 6, 7 Future.
            if (i == nIngDay)
            {
                go.transform.Find("ActiveBtn").gameObject.SetActive(true);
                go.transform.Find("DisActiveBtn").gameObject.SetActive(false);
                go.transform.Find("CheckBtn").gameObject.SetActive(false);
                go.transform.Find("FutureBtn").gameObject.SetActive(false);
            }
            else if (i == nShowDay)
            {
                go.transform.Find("ActiveBtn").gameObject.SetActive(false);
                go.transform.Find("DisActiveBtn").gameObject.SetActive(false);
                go.transform.Find("CheckBtn").gameObject.SetActive(true);
                go.transform.Find("FutureBtn").gameObject.SetActive(false);
            }
            else if (i < nIngDay)
            {
                go.transform.Find("ActiveBtn").gameObject.SetActive(false);
                go.transform.Find("DisActiveBtn").gameObject.SetActive(true);
                go.transform.Find("CheckBtn").gameObject.SetActive(false);
                go.transform.Find("FutureBtn").gameObject.SetActive(false);
            }
            else
            {
                go.transform.Find("ActiveBtn").gameObject.SetActive(false);
                go.transform.Find("DisActiveBtn").gameObject.SetActive(false);
                go.transform.Find("CheckBtn").gameObject.SetActive(false);
                go.transform.Find("FutureBtn").gameObject.SetActive(true);
            }
        }
    }

    void SetMissionData()
    {
        // With no table rows for the day it returns without touching any slot; this method and
        // SetIcon only show and fill slots and never hide one, so earlier slot contents stay on
        // screen.
        if (!Singleton<Table.Manager>.Inst.GenData.NewbieDailyMissonInfoList.ContainsKey(nShowDay))
            return;

        foreach (var item in Singleton<Table.Manager>.Inst.GenData.NewbieDailyMissonInfoList[nShowDay])
        {
            SetIcon(item);
        }
    }

    void ClickActiveReward(int nIndex)
    {
        // FindStep maps (shown day, slot) to a table row; that row's Index is the step key sent to
        // the server, and the reply arrives in AckNewbieMissionReward.
        var tableItem = Singleton<Table.Manager>.Inst.GenData.NewbieDailyMissonInfoList.FindStep(nShowDay, nIndex);
        Singleton<ApiTrans>.Inst.PushSync(new NewbieMissionReward.Req(tableItem.Index), AckNewbieMissionReward);
    }

    protected void AckNewbieMissionReward(string result, string reply, ReqBase reqBase)
    {
        try
        {
            // Any result other than "success" is dropped without a message.
            if (result == "success")
            {
                Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
                NewbieMissionReward.Ack ack = NJson.Decode<NewbieMissionReward.Ack>(reply);

                // The step index keys both NewbieMissionStepList and the pNewbieDailyMission
                // table; the existing entry is updated field by field, and a missing key throws,
                // which the catch below logs.
                int nDayKey = ack.newbie_mission_step.index;
                Global.Data.User.NewbieMissionStepList[nDayKey].day = ack.newbie_mission_step.day;
                Global.Data.User.NewbieMissionStepList[nDayKey].state = ack.newbie_mission_step.state;
                Global.Data.User.NewbieMissionStepList[nDayKey].value = ack.newbie_mission_step.value;

                // Only a claimed state redraws anything; other states update the data silently, so
                // the slot changes only on the next SetMissionData.
                if (ack.newbie_mission_step.state == (int)MISSION_STATE.REWARD_COMPLETE)
                {
                    // The row's Step selects which GO_ slot to redraw, so only that slot is
                    // touched instead of refreshing the whole day.
                    int step = Singleton<Table.Manager>.Inst.Data.pNewbieDailyMission.Items[nDayKey].Step;
                    GameObject stepPanel = nodes["GO_" + step].transform.gameObject;
                    GameObject getreward = stepPanel.transform.Find("RewardBtnGrp").transform.Find("Reward").gameObject;
                    GameObject getrewardSmall = stepPanel.transform.Find("RewardBtnGrp").transform.Find("DisableReward").gameObject;

                    getreward.SetActive(false);
                    getrewardSmall.SetActive(true);

                    // 체크 표시(성공)
                    stepPanel.transform.Find("FinishCheckSprite").GetComponent<UISprite>().gameObject.SetActive(true);

                    // 보상 팝업 오픈
                    int nItemIndex = Singleton<Table.Manager>.Inst.Data.pNewbieDailyMission.Items[nDayKey].RewardArmBox;
                    string nItemCnt = Singleton<Table.Manager>.Inst.Data.pNewbieDailyMission.Items[nDayKey].RewardArmBoxCnt.ToDisplay(false);
                    // The popup receives the box item index, a true flag and the count already
                    // formatted as a display string.
                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.REWARD_POPUP_PANEL, new object[] { nItemIndex, true, nItemCnt });
                }
            }
        }
        catch (System.Exception e)
        {
            // Errors from the decode, the dictionary lookups or the Find calls all end here and
            // are logged with false as the second argument.
            Core.Utils.AppLogger.OnException(e, false);
        }
    }

    void ClickTab(int nIndex)
    {
        // nIngDay is left alone, so the current-day tab keeps its Active look while another day is
        // viewed.
        nShowDay = nIndex;
        SetTab();
        SetMissionData();
    }

    void SetIcon(Table.Sheet.NewbieDailyMission.Item pItem)
    {
        int step = pItem.Step;
        GameObject stepPanel = nodes["GO_" + step].transform.gameObject;

        // The slot is shown and its check mark cleared first; the state switch below decides the
        // final buttons and check.
        stepPanel.SetActive(true);

        // 미션 타이틀 표기
        stepPanel.transform.Find("Label_Desc").GetComponent<UILabel>().text = string.Format(pItem.Name, pItem.TypeValue);

        // 체크 표시(성공)
        stepPanel.transform.Find("FinishCheckSprite").GetComponent<UISprite>().gameObject.SetActive(false);

        GameObject getreward = stepPanel.transform.Find("RewardBtnGrp").transform.Find("Reward").gameObject;
        GameObject getrewardSmall = stepPanel.transform.Find("RewardBtnGrp").transform.Find("DisableReward").gameObject;

        float per = 1.0f;
        float value = 0.0f;
        if (Global.Data.User.NewbieMissionStepList.ContainsKey(pItem.Index))
        {
            NewbieMissionStep missionStep = Global.Data.User.NewbieMissionStepList[pItem.Index];

            // State 1 gives a disabled button and no check, 2 an enabled reward button, 3 a
            // disabled button with the check; any other value, such as 0, matches no case and
            // leaves both buttons as they were.
            switch (missionStep.state)
            {
                case 1:
                    getreward.SetActive(false);
                    getrewardSmall.SetActive(true);
                    stepPanel.transform.Find("FinishCheckSprite").GetComponent<UISprite>().gameObject.SetActive(false);
                    break;
                case 2:
                    getreward.SetActive(true);
                    getrewardSmall.SetActive(false);
                    stepPanel.transform.Find("FinishCheckSprite").GetComponent<UISprite>().gameObject.SetActive(false);
                    break;
                case (int)MISSION_STATE.REWARD_COMPLETE:
                    getreward.SetActive(false);
                    getrewardSmall.SetActive(true);
                    stepPanel.transform.Find("FinishCheckSprite").GetComponent<UISprite>().gameObject.SetActive(true);
                    break;
            }
            // Progress is read for every recorded state, including claimed ones.
            value = missionStep.value;
        }
        else
        {
            // A mission with no step record is drawn as not started: disabled button, no check,
            // zero progress.
            getreward.SetActive(false);
            getrewardSmall.SetActive(true);
            stepPanel.transform.Find("FinishCheckSprite").GetComponent<UISprite>().gameObject.SetActive(false);
            value = 0.0f;
        }

        // The slot icon comes from the reward box's ArmsBoxDesc entry, keyed by RewardArmBox.
        Table.Sheet.ArmsBoxDesc.Item rewardItem = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[pItem.RewardArmBox];
        stepPanel.transform.Find("Sprite").GetComponent<UISprite>().spriteName = rewardItem.Icon_Sprite;
        stepPanel.transform.Find("Sprite").GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(rewardItem.Icon_Atlas);

        // The count goes through BigInteger only to use its ToDisplay formatting.
        Core.BigInt.BigInteger bigIntConv = new Core.BigInt.BigInteger(pItem.RewardArmBoxCnt);
        stepPanel.transform.Find("RewardCnt").GetComponent<UILabel>().text = "x " + bigIntConv.ToDisplay(false);

        int nMaxValue = pItem.TypeValue;
        // Fill ratio is progress over target, capped at 1. Example: value 3 with TypeValue 5 gives
        // 0.6; value 7 gives 1.4, clamped to 1.
        per = value / (float)nMaxValue;
        per = per > 1.0f ? 1.0f : per;

        Transform process = stepPanel.transform.Find("ProcessGrp").transform.Find("ProcessInfoGrp").transform;
        // The bar is stretched along x by the capped ratio, but the label prints the raw value, so
        // 7 of 5 reads "7/5" over a full bar.
        process.Find("Sprite").GetComponent<UISprite>().transform.localScale = new Vector3(per, 1.0f, 1.0f);
        process.Find("LabelProcess").GetComponent<UILabel>().text = value.ToString() + "/" + nMaxValue;
    }
}
