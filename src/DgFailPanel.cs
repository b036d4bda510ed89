/*
 * Shows the dungeon-failed screen with the attempted level, the dungeon thumbnail and a retry
 * button whose state depends on the user's ticket count. Quit and close both return to
 * DungeonJoin, log the leave with 0 and set Global.Info.IsFailDungeon. Retry reloads the Dungeon
 * scene at the current level.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Core.Utils;
using App.Net;
using Table;
using Table.Sheet;
using App.Enum;

public class DgFailPanel : TSBasePanel
{
	#region public member variabels section
	public Transform trRetryBtnGrp;
	#endregion

	#region private memeber variabels section
	Dictionary<string, App.UI.UnityNode> nodes;
	#endregion

	#region override function
	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		// Nodes are cached and events bound before base.Init here, once per instance.
		if(nodes == null) 
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			SetEvent();
		}

		base.Init(panel, data);

        SetLevelContext();
        SetRetryBtn();

		int dungeonIndex = Global.Manager.UI.Data.Dungeon.idx;
		DungeonBasicData.Item item = Table.Manager.Inst.Data.pDungeonBasicData.Items[dungeonIndex];
		StringBuilder sb = new StringBuilder();
		sb.Append("08_Dungeon_Reward02_").Append(item.DungeonThumbnail);
		nodes["SPDungeonInfo"].transform.GetComponent<UISprite>().spriteName = sb.ToString();
    }
	#endregion

	#region private function
	private void SetEvent()
	{
        UIEventListener.Get(nodes["GOQuitBtnGrp"].GameObject).onClick = ClickQuitBtn;
		UIEventListener.Get(nodes["GORetryBtnGrp"].GameObject).onClick = ClickRetryBtn;
    }

	private void SetLevelContext()
	{
		int level = Global.Manager.UI.Data.Dungeon.level;
		// e.g. level 7 shows "Lv.7".
		nodes["LBMsg"].Label.text = "Lv." + level.ToString();
	}

    private void SetRetryBtn()
    {
		// Holds whichever button group is shown, so the count label below is read from that group.
		GameObject goBtn = null;

        nodes["GORetryGrp"].GameObject.SetActive(false);
		nodes["GODisableRetryGrp"].GameObject.SetActive(false);

        if (Global.Data.User.DungeonTicket.Count < 1)
        {
			goBtn = nodes["GODisableRetryBtnGrp"].GameObject;
			nodes["GODisableRetryGrp"].GameObject.SetActive(true);
			UIEventListener.Get(nodes["GORetryBtnGrp"].GameObject).onClick = null;	
        }
        else
        {
			goBtn = nodes["GORetryBtnGrp"].GameObject;
			nodes["GORetryGrp"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GORetryBtnGrp"].GameObject).onClick = ClickRetryBtn;
        }

        int count = Global.Data.User.DungeonTicket.Count;

        // Each button group needs a KeyCount child with a UILabel; it shows the tickets over 1,
        // e.g. "2/1".
        Transform tr = goBtn.transform.Find("KeyCount");
		UILabel keyCount = tr.GetComponent<UILabel>();
		keyCount.text = count.ToString() + "/1";
    }

    /// <summary>
    /// Quit plays the button's sound, while close ends the panel first instead.
    /// </summary>
    private void ClickQuitBtn(GameObject go)
    {
		nodes["GOQuitBtnGrp"].SoundPlay.OnApply();
		Global.Manager.UI.Panel.LoadScene("DungeonJoin", false);

		Global.GLog_LeaveDungeon(0);
		Global.Info.IsFailDungeon = true;
	}

	public override void ClickCloseBtn(GameObject go)
	{
		EndPanel();
		Global.Manager.UI.Panel.LoadScene("DungeonJoin", false);

		Global.GLog_LeaveDungeon(0);
		Global.Info.IsFailDungeon = true;
	}

    private void ClickRetryBtn(GameObject go)
    {
		nodes["GORetryBtnGrp"].SoundPlay.OnApply();
		// Same re-entry as the clear panel's retry, preceded by the button sound.
		Global.Manager.UI.Data.Dungeon.SetDungeon(Global.Manager.UI.Data.Dungeon.idx, Global.Manager.UI.Data.Dungeon.dungeon.NowLevel, false);
		Global.Manager.UI.Panel.LoadScene("Dungeon", false);

		Global.GLog_EnterDungeon();
    }
	#endregion
}
