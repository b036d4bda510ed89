/*
 * Shows a guild notice whose title, description and confirm label depend on the PANEL_TYPE in
 * data[0]. Nodes under mainPanel are looked up once, and the confirm button is rebound on every
 * Init. Only WITHDRAW's confirm does more than close. It requests leaving the guild and closes the
 * main guild panel and chat. On reply, it restores chat and the asset panel's guild button, or
 * shows the error.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewGuildCommonPanel : TSBasePanel
{
	Dictionary<string, App.UI.UnityNode> nodes;

	public enum PANEL_TYPE
	{
		JOIN = 0,
		WITHDRAW = 1,
		SHOP_CONFIRM = 2,
		REQJOIN = 3
	}

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			SetEvent();
		}
		SetData((PANEL_TYPE)data[0]);
	}

	/// <summary>
	/// Setting onClick replaces the old handler, so a reused panel never keeps a previous type's
	/// action. A value outside the four cases leaves the earlier texts and binding.
	/// </summary>
	public void SetData(PANEL_TYPE type)
	{
		switch (type)
		{
			case PANEL_TYPE.JOIN:
				SetTitle("UI_GUILD_005");
				SetDesc("UI_GUILD_056");
				SetBtn("UI_ETC_011");
				UIEventListener.Get(nodes["GOConfrimBtn"].GameObject).onClick = ClickCloseBtn;
				break;

			case PANEL_TYPE.WITHDRAW:
				SetTitle("UI_GUILD_057");
				SetDesc("UI_GUILD_058");
				SetBtn("UI_GUILD_011");
				UIEventListener.Get(nodes["GOConfrimBtn"].GameObject).onClick = ClickWithdrawBtn;
				break;

			case PANEL_TYPE.SHOP_CONFIRM:
				SetTitle("UI_GUILD_144");
				SetDesc("UI_GUILD_145");
				SetBtn("UI_ETC_011");
				UIEventListener.Get(nodes["GOConfrimBtn"].GameObject).onClick = ClickCloseBtn;
				break;
			case PANEL_TYPE.REQJOIN:
				SetTitle("UI_GUILD_005");
				SetDesc("UI_GUILD_151");
				SetBtn("UI_ETC_011");
				UIEventListener.Get(nodes["GOConfrimBtn"].GameObject).onClick = ClickCloseBtn;
				break;
		}

	}

	void SetTitle(string code)
	{
		// Looks up UI text by code from the table data.
		nodes["LBTitle"].Label.text = Table.Manager.Inst.Data.pUIText.Items[code].Text;
	}

	void SetDesc(string code)
	{
		nodes["LBDesc"].Label.text = Table.Manager.Inst.Data.pUIText.Items[code].Text;
	}

	void SetBtn(string code)
	{
		nodes["LBConfirmBtn"].Label.text = Table.Manager.Inst.Data.pUIText.Items[code].Text;
	}

	void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
	}

	void ClickWithdrawBtn(GameObject go)
	{
		// The request is sent before this panel and the guild panel close, and RecvWithdraw
		// handles the reply. Chat is turned off now and turned back on only on success.
		Global.Data.Guild.Out(RecvWithdraw);
		GameObject NGuildObj = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.NEW_GUILD_PANEL);
		TSBasePanel tsBasePanel = NGuildObj.GetComponent<TSBasePanel>();
		tsBasePanel.EndPanel();
		Global.Manager.UI.Panel.ResetChating(false);
		this.EndPanel();
	}

	void RecvWithdraw(System.Exception error, App.Net.AckBase req)
	{
		try
		{
			if (error != null)
			{
				// Rethrowing sends the error to the catch, so both failure paths show the same
				// popup with e.Message as a text key.
				throw error;
			}
			Global.Manager.UI.Panel.ResetChating(true);
			AssetPanel ap = (AssetPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.ASSET_PANEL];
			ap.SetGuildBtn();
			this.EndPanel();
		}
		catch (System.Exception e)
		{
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]{
				Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(e.Message)
			});
		}
	}
}
