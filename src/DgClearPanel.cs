/*
 * Shows the dungeon-clear result screen. Init takes the server's DungeonClear.Ack from data[0]. It
 * then fills the title from the battle's clear request and the dungeon table, the reward slot from
 * the ack's box or arm, the retry button from the user's dungeon ticket count, and the dungeon
 * thumbnail sprite. The ack is kept in a field because the close handler reads it again for
 * logging. Closing returns to the DungeonJoin scene at the user's current level, and retrying
 * reloads the Dungeon scene.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Core.Utils;
using Table.Sheet;
using App.Enum;
using App.Net;
using Table;
using JsonFx.Json;

public class DgClearPanel : TSBasePanel
{
	#region private memeber variables section
	/// <summary>
	/// Child nodes keyed by name, built from mainPanel on the first Init and reused on later Inits
	/// of the same instance.
	/// </summary>
	Dictionary<string, App.UI.UnityNode> nodes;
	/// <summary>
	/// Set on every Init; ClickCloseBtn reads its boxID and count after the panel is shown.
	/// </summary>
	DungeonClear.Ack ack = null;

	/// <summary>
	/// True while the tutorial marker under the quit button is showing; set by
	/// AttachDungeonClearTutorial and cleared on close.
	/// </summary>
	bool bIsTutorial = false;
	#endregion

	#region override function
	public override void Init(UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

		// The lookup and the event hookup run only the first time, so a reused panel keeps one set
		// of listeners.
		if(nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			SetEvent();
		}

		// data must hold the ack at index 0; a value of another type there makes the cast throw.
		ack = (DungeonClear.Ack)data[0];

		SetTitle();
		// Runs after SetEvent because it replaces the retry click handler set there, depending on
		// the ticket count.
		SetRetryBtn();
		SetRewardInfo();

		int dungeonIndex = Global.Manager.UI.Data.Dungeon.idx;
		DungeonBasicData.Item item = Table.Manager.Inst.Data.pDungeonBasicData.Items[dungeonIndex];
		StringBuilder sb = new StringBuilder();
		// The sprite name is the fixed prefix plus the table's thumbnail value, e.g. a thumbnail
		// "03" gives "08_Dungeon_Reward02_03".
		sb.Append("08_Dungeon_Reward02_").Append(item.DungeonThumbnail);
		nodes["SPDungeonInfo"].transform.GetComponent<UISprite>().spriteName = sb.ToString();
	}

	public void SetEvent()
	{
		UIEventListener.Get(nodes["GOQuitBtnGrp"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GORetryBtnGrp"].GameObject).onClick = ClickRetryBtn;
	}

	public override void ClickCloseBtn(GameObject go)
	{
		if(bIsTutorial == true)
		{
			bIsTutorial = false;
			nodes["GOQuitBtnGrp"].transform.Find("TutorialDungeonClear").gameObject.SetActive(false);
		}

		App.Net.Dungeon dungeon = Global.Data.User.GetDungeon(Global.Manager.UI.Data.Dungeon.idx);
		// Copies the user's current level for this dungeon into the UI data so the join screen
		// opens at that level.
		Global.Manager.UI.Data.Dungeon.level = dungeon.NowLevel;
		Global.Manager.UI.Panel.LoadScene("DungeonJoin", false);

		// Leave is logged with 1 here, while the fail panel logs 0.
		Global.GLog_LeaveDungeon(1);

		ArmsBoxDesc.Item item = Table.Manager.Inst.GenData.ArmsBoxDesc[ack.boxID];
		Global.GLog_ClearDungeon(ack.boxID, ack.count);
	}
	#endregion

	#region private function
	void SetTitle()
	{
		int dungeonIndex = Global.Manager.UI.Data.Dungeon.idx;
		DungeonClear.Req clearInfo = Global.Manager.Battle.Dungeon.ClearReq;
		int level = clearInfo.NowLv;
		string title = Table.Manager.Inst.Data.pDungeonBasicData.Items[dungeonIndex].DungeonName;
        // Newlines in the table name become spaces so the title stays on one line, e.g.
        // "Name\nPart" becomes "Name Part".
        title = string.Join(" ", title.Split('\n'));

		nodes["LBClearTitle"].Label.text = title + " "
			+ Table.Manager.Inst.Data.pUIText.Items["UI_Character_002"].Text
			+ level + " " + Table.Manager.Inst.Data.pUIText.Items["UI_Dungeon_039"].Text;
	}
	#endregion

	#region reward function
	void SetRewardInfo()
	{
		try
		{
			// A box reward takes precedence over an arm; when both are 0 nothing here changes, so
			// the labels keep what they showed before.
			if (ack.boxID > 0)
			{
				ArmsBoxDesc.Item box = Table.Manager.Inst.GenData.ArmsBoxDesc[ack.boxID];
				string name = box.Name;
				string spriteName = box.Icon_Sprite;
				string atlasName = box.Icon_Atlas;

				if (nodes["SPWpIcon"].Sprite.atlas.name != name)
					nodes["SPWpIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(atlasName);

				nodes["LBWpName"].Label.text = name;
				nodes["SPWpIcon"].Sprite.spriteName = spriteName;
				nodes["LBWpCnt"].GameObject.SetActive(false);
			}
			else if (ack.arm > 0)
			{
				Arms.Item item = Table.Manager.Inst.Data.pArms.Items[ack.arm];

				string name = item.Name;

				string atlasName = item.Atlas_Name;
				string spriteName = item.Arm_Icon;

				int grade = item.Grade;
				// Grades 2 to 6 get an NGUI colour tag in front of the name; any other grade
				// leaves the label's default colour.
				string grade_color = string.Empty;
				switch (grade)
				{
					case 2:
						grade_color = "[00FF0C" + "FF]";
						break;
					case 3:
						grade_color = "[00DFFF" + "FF]";
						break;
					case 4:
						grade_color = "[FF7FF6" + "FF]";
						break;
					case 5:
						grade_color = "[FF361F" + "FF]";
						break;
					case 6:
						grade_color = "[FFA96A" + "FF]";
						break;
				}
				string gradeName = grade_color + name;

				// Atlas and icon scale are set only when this test passes; arm atlases load from
				// the Atlas/Common/ path, unlike box atlases.
				if (nodes["SPWpIcon"].Sprite.atlas.name != name)
				{
					nodes["SPWpIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + atlasName);
					nodes["SPWpIcon"].transform.localScale = new Vector3(item.Info_Icon_Size, item.Info_Icon_Size, 0);
				}

				string itemCntStr = "X";
				// A space separates X from counts of two or more digits: 5 shows "X5", 12 shows "X
				// 12".
				itemCntStr += (ack.count > 9) ? " " : string.Empty;
				itemCntStr += ack.count;

				nodes["LBWpCnt"].Label.text = itemCntStr;
				nodes["SPWpIcon"].Sprite.spriteName = spriteName;
				nodes["LBWpCnt"].GameObject.SetActive(true);
				nodes["LBWpName"].Label.text = gradeName;
			}
		}
		catch(Exception e)
		{
			// A failure such as a missing table key is logged, and a popup shows the exception
			// message passed through the UIText lookup.
			AppLogger.OnException(e);

			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_POPUP_PANEL, Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(e.Message));
		}
	}
	#endregion

	#region retry function
	void SetRetryBtn()
	{
		nodes["GORetryGrp"].GameObject.SetActive(false);
		nodes["GODisableRetryGrp"].GameObject.SetActive(false);

		// With no tickets, the disabled group shows "0/1" and the retry click is removed;
		// otherwise the active group shows the count over 1 and the handler is bound again.
		if(Global.Data.User.DungeonTicket.Count < 1)
		{
			nodes["GODisableRetryGrp"].GameObject.SetActive(true);
			nodes["LBDisableRetryCost"].Label.text = Global.Data.User.DungeonTicket.Count + "/1";
			UIEventListener.Get(nodes["GORetryBtnGrp"].GameObject).onClick = null;
		}
		else
		{
			nodes["GORetryGrp"].GameObject.SetActive(true);
			nodes["LBRetryCost"].Label.text = Global.Data.User.DungeonTicket.Count + "/1";
			UIEventListener.Get(nodes["GORetryBtnGrp"].GameObject).onClick = ClickRetryBtn;
		}
	}

	private void ClickRetryBtn(GameObject go)
	{
		// Re-enters the same dungeon at the level held in UI data, then loads the battle scene.
		Global.Manager.UI.Data.Dungeon.SetDungeon(Global.Manager.UI.Data.Dungeon.idx, Global.Manager.UI.Data.Dungeon.dungeon.NowLevel, false);
		Global.Manager.UI.Panel.LoadScene("Dungeon", false);

		Global.GLog_EnterDungeon();
	}
	#endregion

	#region tutoral helper
	/// <summary>
	/// Needs Init to have run so that nodes exists; parents goAttach under the quit button's
	/// TutorialDungeonClear child.
	/// </summary>
	public void AttachDungeonClearTutorial(GameObject goAttach)
	{
		bIsTutorial = true;
		nodes["GOQuitBtnGrp"].transform.Find("TutorialDungeonClear").gameObject.SetActive(true);
		Global.Manager.UI.Util.SetChild(nodes["GOQuitBtnGrp"].transform.Find("TutorialDungeonClear").gameObject, goAttach);
	}
	#endregion
}
