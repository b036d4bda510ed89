/*
 * Asks the player to confirm a platform auth link request passed in data[0]. Yes marks the request
 * as applied, sends it and closes the panel. No and close dismiss the panel without sending
 * anything.
 */
using System;
using System.Collections.Generic;
using App.UI;
using UnityEngine;

public class AuthPanel : TSBasePanel
{
	private Dictionary<string, UnityNode> nodes;

	private App.Net.PlatformAuthLink.Req req;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
		}
		base.Init(panel, data);
		this.req = (App.Net.PlatformAuthLink.Req)data[0];
		this.SetEvent();
	}

	private void SetEvent()
	{
		UIEventListener.Get(this.nodes["GONoBtnGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
		UIEventListener.Get(this.nodes["GOCloseBtnGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
		UIEventListener.Get(this.nodes["GOYesBtnGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickYesBtn);
	}

	private void ClickYesBtn(GameObject go)
	{
		// apply is set to 1 only on this path. The reply is handled by User.PlatformAuthLinkResp,
		// and EndPanel runs right after the request is queued rather than waiting for it.
		this.req.apply = 1;
		Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(this.req, new App.Net.OnNetRecv(Global.Data.User.PlatformAuthLinkResp));
		this.EndPanel();
	}
}
