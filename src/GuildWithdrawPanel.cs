/*
 * Sets up a withdraw panel: after the base Init, the first call caches the child node map and
 * wires the close and withdraw buttons once, so later opens reuse them.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;
using Core.BigInt;

public class GuildWithdrawPanel : TSBasePanel 
{
	private Dictionary<string, UnityNode>	nodes;			

	public override	void Init(App.Enum.UI_PANEL panel,params object[] data)
	{	
		base.Init(panel,data);
		if(nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);			
			SetEvent();
		}
	}

	private void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject)		.onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GOWithdrawBtn"].GameObject)	.onClick = ClickWithdrawBtn;
	}

	private void ClickWithdrawBtn(GameObject go)
	{
	}
}
