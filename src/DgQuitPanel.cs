/*
 * Shows the leave-dungeon confirmation for the current dungeon, labelled with its name and current
 * level; the quit button returns to the DungeonJoin scene and logs the leave.
 */
using System.Collections.Generic;
using Core;
using Core.Utils;
using App;
using App.UI;
using App.Enum;
using Table;
using Net = App.Net;

public class DgQuitPanel : TSBasePanel
{
    Dictionary<string, UnityNode> nodes;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }
        // The label is rebuilt on every Init, so it always reflects the current dungeon.
        SetTitle();
    }

    void SetTitle()
    {
		int id = Global.Data.User.CurrentDungeon;
		Net.Dungeon dungeonData = Global.Data.User.GetDungeon(id);

        string dungeonStr = Singleton<Table.Manager>.Inst.Data.pDungeonBasicData.Items[id].DungeonName;
        // Multi-line dungeon names are flattened; "A\nB" becomes "A B" so they fit the single-line
        // label.
        dungeonStr = string.Join(" ", dungeonStr.Split(new char[] { '\n' }));
        nodes["LBDungeonInfo"].Label.text = dungeonStr + " " + Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Character_002"].Text + " " + dungeonData.NowLevel;

        // The stage line is always hidden in this panel.
        nodes["LBStageInfo"].GameObject.SetActive(false);
	}

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOQuitBtnGrp"].GameObject).onClick = ClickQuitBtn;

        UIEventListener.Get(nodes["GOCloseBtnGrp"].GameObject).onClick = ClickCloseBtn;
    }

    void ClickQuitBtn(UnityEngine.GameObject go)
    {
        // The click sound is triggered by hand before the scene change starts.
        nodes["GOQuitBtnGrp"].SoundPlay.OnApply();
        Global.Manager.UI.Panel.LoadScene("DungeonJoin", false);
        Global.GLog_LeaveDungeon(2);
    }
}
