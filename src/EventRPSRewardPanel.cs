/*
 * Shows the single reward won from the event, taken from the arms box description row at the index
 * passed in data[0]. Both the close and confirm buttons dismiss it and then set the event state to
 * 6 through the panel manager.
 */
using App.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventRPSRewardPanel : TSBasePanel
{
	private Dictionary<string, UnityNode> nodes;

	private int nArmBoxIndex;

	private EventRPSBasePanel parent;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
			this.SetEvent();
		}
		base.Init(panel, data);
		// data[0] must be a boxed int; it is stored after base.Init and before SetData, which
		// reads it.
		this.nArmBoxIndex = (int)data[0];
		this.SetData();
	}

	private void SetEvent()
	{
		UIEventListener.Get(this.nodes["GOCloseBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
		UIEventListener.Get(this.nodes["GOConfirmBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
	}

	public override void ClickCloseBtn(GameObject go)
	{
		base.ClickCloseBtn(go);
		Global.Manager.UI.Panel.SetRPSGameEventState(6);
	}

	private void SetData()
	{
		Table.Sheet.ArmsBoxDesc.Item item = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[this.nArmBoxIndex];
		this.nodes["SPRewardIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(item.Icon_Atlas);
		this.nodes["SPRewardIcon"].Sprite.spriteName = item.Icon_Sprite;
		// Only the first ItemDesc2 entry is shown as the count text.
		this.nodes["LBCount"].transform.GetComponent<UILabel>().text = item.ItemDesc2[0];
	}
}
