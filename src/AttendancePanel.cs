/*
 * Shows a daily check-in board of 7 (newbie) or 28 (normal) day buttons, marks each day as
 * finished, claimable, special or selected, and lets the user claim the current day's reward. Init
 * reads progress from Global.Data.User.attendance, builds or reuses the buttons and fills
 * attendanceList. SetData then fills the icons, wires the clicks and starts polling. A claim sends
 * a reward request, and its reply updates the global attendance data, after which GoNextStep moves
 * the claimable day forward or reopens the panel as the normal board. Update_ButtonState and
 * SetViewInfo draw from the attendanceList flags, so flag changes go through ChangeAttDic and are
 * followed by a redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 출석체크 UI
/// </summary>
public class AttendancePanel : TSBasePanel
{
    public Transform tfNewbieGrp;   // 뉴비 UI
    public Transform tfNormalGrp;   // 일반 UI
    /// <summary>
    /// Child nodes of each group, found by name and keyed by group. Lookups such as "GO_3",
    /// "GOActiveBtn" or "LB_Name_1" throw KeyNotFoundException if the name is absent.
    /// </summary>
    Dictionary<ATTENDANCE_PANEL_TYPE, Dictionary<string, App.UI.UnityNode>> GrpNode;

    /// <summary>
    /// Also serves as the day count: its numeric value (7 or 28) bounds every loop over days and is
    /// the last day index.
    /// </summary>
    public ATTENDANCE_PANEL_TYPE nowType;
    /// <summary>
    /// One-based index of the day the user may claim next, loaded as step + 1. A value above
    /// (int)nowType means every day is done. Example: step 6 on the newbie board gives Order 7, the
    /// last day.
    /// </summary>
    public int Order;

    DateTime expiredDate;
    GameObject grid;
    /// <summary>
    /// Set while a reward request is in flight, so repeated clicks send only one request.
    /// </summary>
    bool isReward = false;
    /// <summary>
    /// Per-day button state keyed by day number 1..(int)nowType, filled only for the displayed
    /// board.
    /// </summary>
    Dictionary<int, AttBtn> attendanceList;

    /// <summary>
    /// Button currently highlighted; SelectBtnClick clears its flag before selecting another.
    /// </summary>
    GameObject GOSelectedStep;
    GameObject GOActiveStep;
    /// <summary>
    /// One five-second wait shared by both polling coroutines.
    /// </summary>
    WaitForSeconds ws;
    /// <summary>
    /// Day whose details are shown; it is selected when the board opens.
    /// </summary>
    int iSelectDay;
    /// <summary>
    /// Cached result of IsRewardAvailable, refreshed at Init, by Timer and after a claim.
    /// SetViewInfo uses it to choose between the active and inactive claim buttons.
    /// </summary>
    bool isRewardAvailable;

    /// <summary>
    /// Value type: reading attendanceList[idx] yields a copy, so flag changes must be written back
    /// through ChangeAttDic.
    /// </summary>
    private struct AttBtn
    {
        GameObject tv;

        public AttBtn(
            GameObject go,
            bool _isSelected,
            bool _isActive,
            bool _isSpecial,
            bool _isFinished) : this()
        {
            this.Steps = go;
            this.isSelected = _isSelected;
            this.isActive = _isActive;
            this.isSpecial = _isSpecial;
            this.isFinished = _isFinished;
        }

        public GameObject Steps { get { return tv; } set { tv = value; } }
        public bool isSelected;
        public bool isActive;
        public bool isSpecial;
        public bool isFinished;
    }

    /// <summary>
    /// Order matters here. Attendance data and GrpNode must be loaded before the group setup, which
    /// fills attendanceList and iSelectDay that SetData then uses.
    /// </summary>
    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        //출석체크 현 상태, 일자 갱신
        GrpNode = new Dictionary<ATTENDANCE_PANEL_TYPE, Dictionary<string, App.UI.UnityNode>>();
        // Fresh collections on every Init, because Init is called again to reopen the panel and
        // Init_ButtonState uses Add, which throws on existing day keys.
        attendanceList = new Dictionary<int, AttBtn>();
        ws = new WaitForSeconds(5.0f);

        isRewardAvailable = Global.Data.User.attendance.IsRewardAvailable();
        InitData_fromGlobal();

        // data[0] selects the board; callers pass the enum boxed, as GoNextStep does.
        nowType = (ATTENDANCE_PANEL_TYPE)data[0];
        GrpNode[ATTENDANCE_PANEL_TYPE.NEWBIE] = Global.Manager.UI.Util.GetAllChild(tfNewbieGrp);
        GrpNode[ATTENDANCE_PANEL_TYPE.NORMAL] = Global.Manager.UI.Util.GetAllChild(tfNormalGrp);
        // Both groups get their texts set, but Init_ButtonState fills attendanceList only for the
        // group matching nowType.
        if(tfNewbieGrp != null)
        {
            SetNewbieData();
        }
        if(tfNormalGrp != null)
        {
            SetNormalData();
        }

        SetData();
    }

    void InitData_fromGlobal()
    {
        //step에 따른 출석체크UI 상태 정보
        Order = Global.Data.User.attendance.step + 1;
        //만료일
        expiredDate = new DateTime(1970, 1, 1).AddSeconds(Global.Data.User.attendance.expiredDate);
    }

    /// <summary>
    /// Shows the board for nowType, fills per-day reward icons from the table, wires the buttons,
    /// selects iSelectDay and starts the availability timer. It requires attendanceList to be
    /// filled already.
    /// </summary>
    void SetData()
    {
        // Reopening after a claim must accept a new click, so the in-flight flag is cleared.
        isReward = false;

        //출석체크 타입 설정
        tfNewbieGrp.gameObject.SetActive(false);
        tfNormalGrp.gameObject.SetActive(false);

        if (nowType == ATTENDANCE_PANEL_TYPE.NEWBIE)
        {
            tfNewbieGrp.gameObject.SetActive(true);
        }
        else if (nowType == ATTENDANCE_PANEL_TYPE.NORMAL)
        {
            tfNormalGrp.gameObject.SetActive(true);
        }

        //아이템 아이콘 추가
        foreach (KeyValuePair<int, Table.Sheet.Attendance.Item> pair in Core.Utils.Singleton<Table.Manager>.Inst.Data.pAttendance.Items)
        {
            // Only table rows of the user's current event are shown. Rows whose box id has no
            // ArmBox entry are skipped before ArmsBoxDesc is indexed.
            if (Global.Data.User.attendance.eventID != pair.Value.EventID)
                continue;

            int type = pair.Value.Type;
            int armID = pair.Value.Armbox;
            if (!Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmBox.ContainsKey(armID))
                continue;

            Table.Sheet.ArmsBoxDesc.Item infoAB = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[armID];

            Transform t;
            // A row Type of 7 targets the newbie board and any other Type targets the normal
            // board; Step names the button. Example: Step 5 fills GO_5. A Step with no such button
            // throws.
            if (type == (int)ATTENDANCE_PANEL_TYPE.NEWBIE)
                t = GrpNode[ATTENDANCE_PANEL_TYPE.NEWBIE]["GO_" + pair.Value.Step.ToString()].GameObject.transform;
            else
                t = GrpNode[ATTENDANCE_PANEL_TYPE.NORMAL]["GO_" + pair.Value.Step.ToString()].GameObject.transform;

            t.Find("Label_Desc").GetComponent<UILabel>().text = infoAB.Total;
            t.Find("Sprite").GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(infoAB.Icon_Atlas);
            t.Find("Sprite").GetComponent<UISprite>().spriteName = infoAB.Icon_Sprite;
        }

        Update_ButtonState();
        // Day buttons are 1-based, so the loop runs from 1 up to and including the day count.
        for (int idx = 1; idx <= (int)nowType; ++idx)
            UIEventListener.Get(attendanceList[idx].Steps).onClick = SelectBtnClick;

        UIEventListener.Get(GrpNode[nowType]["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(GrpNode[nowType]["GOActiveBtn"].GameObject).onClick = RewardBtnClick;
        UIEventListener.Get(GrpNode[nowType]["GOInfoBtnGrp"].GameObject).onClick = (a) =>
        {
            Global.Manager.UI.Panel.ShowPanel(
                App.Enum.UI_PANEL.BIG_POPUP_PANEL,
                new object[]{
                    Global.Manager.UI.Util.UIText("ArmsBox_Name_5406"),
                    Global.Manager.UI.Util.UIText("ArmsBoxDesc_Info_5406")});
        };

        // Opens on iSelectDay, which is the claimable day, or the last day when all are done. This
        // highlights it and fills the detail view.
        SelectBtnClick(attendanceList[iSelectDay].Steps);

        StartCoroutine(Timer());
    }

    /// <summary>
    /// The newbie board's buttons must already exist as children named GO_1..GO_7; none are created
    /// here.
    /// </summary>
    void SetNewbieData()
    {
        Init_ButtonState(ATTENDANCE_PANEL_TYPE.NEWBIE);

        tfNewbieGrp.transform.Find("Label_Title").GetComponent<UILabel>().text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["Attendance_Title_7"].Text;
    }

    void SetNormalData()
    {
        //일일 출석 타이틀 설정
        tfNormalGrp.transform.Find("Label_Title").GetComponent<UILabel>().text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["Attendance_Title_28"].Text;
        //툴팁 설정
        tfNormalGrp.transform.Find("Label_Info").GetComponent<UILabel>().text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["Attendance_Guide"].Text;

        // Generated buttons are parented under this grid.
        grid = GrpNode[ATTENDANCE_PANEL_TYPE.NORMAL]["GOItemGrid"].GameObject;

        //일일출석시 접속했을때만 버튼을 새로 생성하도록 설정
        if (GrpNode[ATTENDANCE_PANEL_TYPE.NORMAL].ContainsKey("GO_1"))
        {
            // Buttons already in the hierarchy were picked up by GetAllChild, so they are reused
            // as they are.
            Init_ButtonState(ATTENDANCE_PANEL_TYPE.NORMAL);
            return;
        }

        //이미 자식으로 생성되었던 버튼은 삭제
        Transform[] trNode = grid.GetComponentsInChildren<Transform>();
        if (trNode != null)
        {
            for (int i = 0; i < trNode.Length; ++i)
            {
                // GetComponentsInChildren includes the grid itself, which is skipped. Entries
                // destroyed along with an earlier parent compare equal to null through Unity's
                // overloaded operator, so they are skipped too.
                if (trNode[i] == null)
                    continue;
                if (trNode[i] == grid.transform)
                    continue;

                GameObject.DestroyImmediate(trNode[i].gameObject);
            }
        }

        //그리드 자식으로 버튼을 생성
        for (int i = 0; i < (int)ATTENDANCE_PANEL_TYPE.NORMAL; i++)
        {
            // idx 0..27 creates buttons GO_1..GO_28.
            AllocatePrefab(i);
        }

        Init_ButtonState(ATTENDANCE_PANEL_TYPE.NORMAL);
    }

    /// <summary>
    /// 선택 버튼
    /// </summary>
    void SelectBtnClick(GameObject go)
    {
        // The day number is read back from each button's Label_Day text, so that label must hold
        // the plain day integer. The old selection is unflagged before the new one is set.
        if (GOSelectedStep != null)
        {
            int day = int.Parse(GOSelectedStep.transform.Find("Label_Day").GetComponent<UILabel>().text);
            ChangeAttDic(attendanceList[day], day, 0);
        }

        GOSelectedStep = go;
        iSelectDay = int.Parse(go.transform.Find("Label_Day").GetComponent<UILabel>().text);
        ChangeAttDic(attendanceList[iSelectDay], iSelectDay, 1);
        // The detail view and marker redraw follow the flag change, so both reflect the new
        // selection.
        SetViewInfo(go);
        Update_ButtonState();

    }

    /// <summary>
    /// 보상 수령 가능한 시간인지 확인 타이머
    /// </summary>
    IEnumerator Timer()
    {
        // Nothing is left to claim once Order passes the last day.
        if (Order > (int)nowType)
            yield break;
        
        yield return ws;

        // Polls every five seconds. Once a reward is available and the selected day is the
        // claimable one, it shows the claim button and stops; otherwise it starts a fresh copy of
        // itself for the next check.
        isRewardAvailable = Global.Data.User.attendance.IsRewardAvailable();
        if (isRewardAvailable)
        {
            if (attendanceList[iSelectDay].isActive)
            {
                GrpNode[nowType]["GOActiveBtn"].GameObject.gameObject.SetActive(true);
                yield break;
            }
        }

        StartCoroutine(Timer());
    }

    /// <summary>
    /// 만료일 체크, 일반 출석은 만료시 재시작
    /// </summary>
    IEnumerator ExpiredDateCheck()
    {
        // Runs only after all days are finished.
        if (Order <= (int)nowType)
            yield break;

        yield return ws;

        // Only the normal board restarts. It resets the local attendance to event 3 and step 0,
        // with a join time of now and an expiry one month after local now, then closes and reopens
        // itself so the board is rebuilt from that data.
        if (expiredDate < Global.Utils.ToLocalTime() && nowType == ATTENDANCE_PANEL_TYPE.NORMAL)
        {
            Global.Data.User.attendance.eventID = 3;
            expiredDate = Global.Utils.ToLocalTime();
            expiredDate = expiredDate.AddMonths(1); // 한 달 뒤
            Global.Data.User.attendance.expiredDate = Global.Utils.ConvertDateTime2seconds(expiredDate);
            Global.Data.User.attendance.joinDate = Global.Utils.ConvertDateTime2seconds(DateTime.UtcNow);
            Global.Data.User.attendance.step = 0;
            EndPanel();
            Init(App.Enum.UI_PANEL.ATTENDANCE_PANEL, new object[] { nowType });
            yield break;
        }

        StartCoroutine(ExpiredDateCheck());
    }

    /// <summary>
    /// 버튼 상태 초기화
    /// </summary>
    void Init_ButtonState(ATTENDANCE_PANEL_TYPE type)
    {
        // Only the displayed board gets state, which keeps attendanceList keyed by that one
        // board's days.
        if (type != nowType)
            return;

        for (int idx = 1; idx <= (int)nowType; ++idx)
        {
            GameObject go = GrpNode[nowType]["GO_" + idx.ToString()].GameObject;

            bool isActive = false, isSpecial = false, isSelected = false, isFinished = false;
            // Example with Order 4: days 1–3 are finished, day 4 is active and selected, and later
            // days are neither.
            if (idx < Order)
            {
                isFinished = true;
            }
            if (idx == Order)
            {
                isActive = isSelected = true;
                iSelectDay = idx;
                GOActiveStep = go;
            }

            Table.Sheet.Attendance.Item infoAttendance = Core.Utils.Singleton<Table.Manager>.Inst.GenData.AttendanceInfoList.Find(Global.Data.User.attendance.eventID, idx);
            // A HighReward value of 1 marks the day as special, which is drawn with the special
            // marker.
            if (infoAttendance.HighReward == 1)
            {
                isSpecial = true;
            }

            attendanceList.Add(idx, new AttBtn(go, isSelected, isActive, isSpecial, isFinished));
        }

        // When every day is done, the last day is selected instead and the expiry poll starts.
        if (Order > (int)nowType)
        {
            //모두 완료
            iSelectDay = (int)nowType;
            StartCoroutine(ExpiredDateCheck());
        }
    }

    /// <summary>
    /// Called after a claim, once Order has been set to the step from the reply; it treats Order as
    /// the finished day.
    /// </summary>
    void GoNextStep()
    {
        // Last day claimed: the newbie board hands over to a fresh normal board at event 3, step
        // 0, while the normal board just marks its last day finished and inactive.
        if (Order == (int)nowType)
        {
            if (nowType == ATTENDANCE_PANEL_TYPE.NEWBIE)
            {
                nowType = ATTENDANCE_PANEL_TYPE.NORMAL;
                Global.Data.User.attendance.eventID = 3;
                Global.Data.User.attendance.step = 0;
                Global.Data.User.attendance.joinDate = Global.Utils.ConvertDateTime2seconds(DateTime.UtcNow);
                //뉴비 출석체크를 닫고 일반 출석체크로 다시 띄우기
                EndPanel();
                Init(App.Enum.UI_PANEL.ATTENDANCE_PANEL, new object[] { nowType });
            }
            else if(nowType == ATTENDANCE_PANEL_TYPE.NORMAL)
            {
                ChangeAttDic(attendanceList[Order], Order, -1, 0, -1, 1);
                SetViewInfo(attendanceList[Order].Steps);
                iSelectDay = Order;
                Update_ButtonState();
            }
        }
        else
        {
            // Otherwise day Order becomes finished and unselected, day Order+1 becomes active and
            // selected, and Timer restarts to wait until that day can be claimed. Example: Order 3
            // finishes day 3 and activates day 4.
            StartCoroutine(Timer());
            ChangeAttDic(attendanceList[Order], Order, 0, 0, -1, 1);
            ChangeAttDic(attendanceList[Order + 1], Order + 1, 1, 1, -1, -1);
            GOActiveStep = attendanceList[Order + 1].Steps;
            GOSelectedStep = GOActiveStep;
            Update_ButtonState();
            SetViewInfo(GOActiveStep);
            iSelectDay = Order + 1;
        }
    }

    /// <summary>
    /// idx is zero-based. The button is labelled and named with idx+1 and registered in the normal
    /// node map so that GO_n lookups find it, then parented under the grid.
    /// </summary>
    void AllocatePrefab(int idx)
    {
        var go = Global.Manager.Resource.LoadUiResource("UI/Button/Attendance_normal_Btn", true);
        go.transform.Find("Label_Day").GetComponent<UILabel>().text = (idx + 1).ToString();
        go.name = "GO_" + (idx + 1).ToString();
        GrpNode[ATTENDANCE_PANEL_TYPE.NORMAL].Add(go.name, new App.UI.UnityNode(go.transform));

        Global.Manager.UI.Util.SetChild(grid, go);
    }

    /// <summary>
    /// 상세 보기 정보 표시
    /// </summary>
    void SetViewInfo(GameObject go)
    {
        // Shows the chosen day's reward box name, description and icon. It returns early, leaving
        // the previous view in place, when the box id has no ArmBox entry.
        int idx = int.Parse(go.transform.Find("Label_Day").GetComponent<UILabel>().text);
        Table.Sheet.Attendance.Item infoAttendance = Core.Utils.Singleton<Table.Manager>.Inst.GenData.AttendanceInfoList.Find(Global.Data.User.attendance.eventID, idx);
        if (!Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmBox.ContainsKey(infoAttendance.Armbox))
            return;

        //icon표시
        if (nowType == ATTENDANCE_PANEL_TYPE.NEWBIE && idx == 7 && Global.Data.User.attendance.eventID == 1)
            GrpNode[this.nowType]["GOInfoBtnGrp"].GameObject.SetActive(true);
        else
            GrpNode[this.nowType]["GOInfoBtnGrp"].GameObject.SetActive(false);

        Table.Sheet.ArmsBoxDesc.Item infoAB = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[infoAttendance.Armbox];
        GrpNode[this.nowType]["LB_Name_1"].Label.text = infoAB.Name;
        GrpNode[this.nowType]["LB_Desc_1"].Label.text = infoAB.Total;
        GrpNode[this.nowType]["SP_1"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(infoAB.Icon_Atlas);
        GrpNode[this.nowType]["SP_1"].Sprite.spriteName = infoAB.Icon_Sprite;
        
        // Both claim buttons are hidden first, then exactly one is shown: the active one only for
        // the claimable day while a reward is available, and the inactive one in every other case.
        GrpNode[this.nowType]["GOActiveBtn"].GameObject.gameObject.SetActive(false);
        GrpNode[this.nowType]["GOInactiveBtn"].GameObject.gameObject.SetActive(false);
        if (attendanceList[idx].isFinished)
        {
            GrpNode[this.nowType]["GOInactiveBtn"].GameObject.gameObject.SetActive(true);
        }
        else if (attendanceList[idx].isActive && !isRewardAvailable)
        {
            GrpNode[this.nowType]["GOInactiveBtn"].GameObject.gameObject.SetActive(true);
        }
        else if (attendanceList[idx].isActive && isRewardAvailable)
        {
            GrpNode[this.nowType]["GOActiveBtn"].GameObject.gameObject.SetActive(true);
        }
        else
        {
            GrpNode[this.nowType]["GOInactiveBtn"].GameObject.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 보상 수령 버튼 이벤트
    /// </summary>
    void RewardBtnClick(GameObject go)
    {
        // A second click while a request is pending is ignored. The flag is cleared in the reply
        // handler's finally block, whether the reply is a success or not.
        if (isReward == false)
        {
            AttendanceRewardReq();
            isReward = true;// 해제조건 : AttendanceReward Ack Success
        }
    }

    /// <summary>
    /// Sends the claim request with no parameters; the reply arrives in AckAttendanceStepReward.
    /// </summary>
    public void AttendanceRewardReq()
    {
        Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(new App.Net.AttendanceReward.Req(), AckAttendanceStepReward);
    }

    protected void AckAttendanceStepReward(string result, string reply, App.Net.ReqBase req)
    {
        try
        {
            // Non-success results do nothing beyond clearing isReward in finally.
            if (result == "success")
            {
                Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);

                App.Net.AttendanceReward.Ack ack = Core.Utils.NJson.Decode<App.Net.AttendanceReward.Ack>(reply);
                // Global attendance is replaced before the reward panel opens, because that panel
                // reads eventID and step from it.
                Global.Data.User.SetAttendance(ack.attendance);
                Global.Box.Arms.ApplyRewardList(ack.rewardList);
                Global.GLog_Attendance((int)nowType, Global.Data.User.attendance.step, ack.rewardList);
                Core.Utils.Singleton<Platform.AppsFlyerPlatform>.Inst.AttendanceNewbie((int)nowType, Global.Data.User.attendance.step);

                // Order takes the new step without adding one, which GoNextStep relies on.
                // GOSelectedStep is cleared so that no stale button is unflagged on the next
                // selection.
                Order = Global.Data.User.attendance.step;
                GOSelectedStep = null;
                isRewardAvailable = Global.Data.User.attendance.IsRewardAvailable();
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.ATTENDANCE_REWARD_PANEL, new object[] { 0 });

                GoNextStep();

                GameObject assetPanel = Global.Manager.UI.Panel.GetPanel(App.Enum.UI_PANEL.ASSET_PANEL);
                // Clears the attendance notice on the asset panel and refreshes its fold button
                // notice.
                assetPanel.GetComponent<AssetPanel>().eventGrp.transform.Find("AttendanceBtnGrp").Find("Noti").gameObject.SetActive(false);
                assetPanel.GetComponent<AssetPanel>().SetFoldBtnNoti();

                isReward = false;
            }
        }
        catch (Exception ex)
        {
            // The exception is logged and not rethrown.
            Core.Utils.AppLogger.OnException(ex);
        }
        finally
        {
            isReward = false;
        }
    }

    /// <summary>
    /// Writes a changed copy of a day's AttBtn back into attendanceList. For each flag, -1 keeps
    /// it, 1 sets it true and any other value sets it false. Example: (0, 0, -1, 1) unselects,
    /// deactivates and finishes the day while keeping special.
    /// </summary>
    void ChangeAttDic(AttBtn attlist, int idx, int _isSelected = -1, int _isActive = -1, int _isSpecial = -1, int _isFinished = -1)
    {
        AttBtn temp = attlist;
        if (_isSelected != -1)
        {
            temp.isSelected = (_isSelected == 1) ? true : false;
        }
        if (_isActive != -1)
        {
            temp.isActive = (_isActive == 1) ? true : false;
        }
        if (_isSpecial != -1)
        {
            temp.isSpecial = (_isSpecial == 1) ? true : false;
        }
        if (_isFinished != -1)
        {
            temp.isFinished = (_isFinished == 1) ? true : false;
        }
        attendanceList[idx] = temp;
    }


    /// <summary>
    /// Redraws every day's four markers from its flags. All are hidden first, then each set flag
    /// shows its marker, so several can show together.
    /// </summary>
    public void Update_ButtonState()
    {
        for (int i = 1; i <= (int)nowType; ++i)
        {
            attendanceList[i].Steps.transform.Find("FinishCheckSprite").gameObject.SetActive(false);
            attendanceList[i].Steps.transform.Find("1day").gameObject.SetActive(false);
            attendanceList[i].Steps.transform.Find("special").gameObject.SetActive(false);
            attendanceList[i].Steps.transform.Find("Focus").gameObject.SetActive(false);


            if (attendanceList[i].isFinished)
            {
                attendanceList[i].Steps.transform.Find("FinishCheckSprite").gameObject.SetActive(true);
            }
            if (attendanceList[i].isActive)
            {
                attendanceList[i].Steps.transform.Find("1day").gameObject.SetActive(true);
            }
            if (attendanceList[i].isSpecial)
            {
                attendanceList[i].Steps.transform.Find("special").gameObject.SetActive(true);
            }
            if (attendanceList[i].isSelected)
            {
                attendanceList[i].Steps.transform.Find("Focus").gameObject.SetActive(true);
            }

        }

    }

    /// <summary>
    /// The values double as the number of days on each board.
    /// </summary>
    public enum ATTENDANCE_PANEL_TYPE
    {
        NEWBIE = 7,
        NORMAL = 28
    };
}
