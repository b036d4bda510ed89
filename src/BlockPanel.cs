/*
 * Shows a blocking message whose only choices are quitting the application or opening an inquiry
 * page. The message comes from data[1]; data[0] is not read here.
 */
using System.Collections.Generic;
using App.Enum;
using App.Net;
using UnityEngine;

public class BlockPanel : TSBasePanel
{
	private Dictionary<string, App.UI.UnityNode> nodes;

	public override void Init(UI_PANEL panel, object[] data)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
		}
		base.Init(panel, data);
		this.SetMsg((string)data[1]);
		this.SetEvent();
	}

	private void SetEvent()
	{
		UIEventListener.Get(this.nodes["GOConfirmBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickQuitBtn);
		UIEventListener.Get(this.nodes["GOInquiryBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickInquiryBtn);
	}

	private void SetMsg(string msg)
	{
		this.nodes["LBMsg"].Label.text = msg;
	}

	private void ClickInquiryBtn(GameObject go)
	{
		// The URL is itself a UI text entry looked up by key, so it changes along with the text
		// table.
		Application.OpenURL(Global.Manager.UI.Util.UIText("UI_ETC_269"));
	}

	private void ClickQuitBtn(GameObject go)
	{
		Application.Quit();
	}
}
