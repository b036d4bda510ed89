/*
 * Shows the reward for a finished tutorial. Init reads the tutorial index from data[0], looks up
 * its row and the arms box it rewards, and fills the icon and count label from that box's
 * description. The close and confirm buttons share one close handler.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;

public class TutorialRewardPanel : TSBasePanel {

	Dictionary<string, UnityNode> nodes;
	private int nTutorialIndex = 0;

	public override void Init (App.Enum.UI_PANEL panel, object[] data) {

		// Nodes come from mainPanel and are gathered before base.Init, once per panel instance.
		if (nodes == null) {
			nodes = Global.Manager.UI.Util.GetAllChild (mainPanel.transform);
			SetEvent ();
		}

		base.Init (panel, data);

		nTutorialIndex = (int)data [0];

		SetData ();
	}

	private void SetEvent () {
		UIEventListener.Get (nodes ["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get (nodes ["GOConfirmBtn"].GameObject).onClick = ClickCloseBtn;
	}

	private void SetData () {
		Table.Sheet.Tutorial_New.Item pTutorialItem = Table.Manager.Inst.GenData.TutorialInfoList.Find (nTutorialIndex);

		Table.Sheet.ArmsBoxDesc.Item pArmsBoxDesc = Table.Manager.Inst.GenData.ArmsBoxDesc [pTutorialItem.Reward_ArmBox];
		nodes ["SPRewardIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get (pArmsBoxDesc.Icon_Atlas);
		nodes ["SPRewardIcon"].Sprite.spriteName = pArmsBoxDesc.Icon_Sprite;
		// The label shows the first entry of the box's ItemDesc2 array.
		nodes ["LBCount"].transform.GetComponent<UILabel>().text = pArmsBoxDesc.ItemDesc2 [0];
	}
}
