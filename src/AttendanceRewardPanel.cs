/*
 * Popup showing the reward just claimed. On each Init it reads the current event and step from the
 * global attendance data and shows that day's reward box icon and total. Node lookup and button
 * wiring happen only on the first Init, and both buttons close the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using App.UI;

/// <summary>
/// 출석체크 보상 UI
/// </summary>
public class AttendanceRewardPanel : TSBasePanel
{
    Dictionary<string, UnityNode> nodes;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        // Nodes are looked up and handlers attached on the first Init only; later opens reuse
        // them.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);

            SetEvent();
        }
        base.Init(panel, data);

        SetData();
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;

        UIEventListener.Get(nodes["GOConfirmBtn"].GameObject).onClick = ClickCloseBtn;
    }

    // 보상 아이콘
    void SetData()
    {
        // If the table row or the box id is missing, the icon and count from the previous showing
        // stay unchanged.
        Table.Sheet.Attendance.Item infoAttendance = Core.Utils.Singleton<Table.Manager>.Inst.GenData.AttendanceInfoList.Find(Global.Data.User.attendance.eventID, Global.Data.User.attendance.step);
        if (infoAttendance == null)
            return;

        if (!Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmBox.ContainsKey(infoAttendance.Armbox))
            return;

        Table.Sheet.ArmsBoxDesc.Item infoAB = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[infoAttendance.Armbox];
        nodes["SPRewardIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(infoAB.Icon_Atlas);
        nodes["SPRewardIcon"].Sprite.spriteName = infoAB.Icon_Sprite;
        nodes["LBCount"].transform.GetComponent<UILabel>().text = infoAB.Total;
    }
}
