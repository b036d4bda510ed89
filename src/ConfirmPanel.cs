/*
 * Shows a yes/no confirmation whose title and message are UI text keys. It takes optional yes and
 * no actions and an optional flag that swaps in a reversed button layout. Handlers are bound once,
 * when nodes is first built, and they read actionYes and actionNo at click time. Each Init
 * therefore only refreshes those fields, the texts and which button group is visible.
 */
using System;
using System.Collections.Generic;
using App.UI;
using Core.BigInt;
using UnityEngine;

public class ConfirmPanel : TSBasePanel
{
	private Dictionary<string, UnityNode> nodes;

	private Action actionYes;

	private Action actionNo;

	private bool reverseButton;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
			// Bound only on the first Init; rebinding is not needed because the handlers read the
			// current fields.
			this.SetEvent();
		}
		base.Init(panel, data);
		// These are reset before the optional entries are read, so a showing with fewer entries
		// has no leftover action or reversed layout.
		this.actionNo = null;
		this.actionYes = null;
		this.reverseButton = false;
		string title = (string)data[0];
		string message = (string)data[1];
		// The optional entries are [2] the yes action, [3] the no action and [4] the reverse flag.
		// For example, four entries give both actions and the normal layout.
		if (data.Length > 2)
		{
			this.actionYes = (Action)data[2];
		}
		if (data.Length > 3)
		{
			this.actionNo = (Action)data[3];
		}
		if (data.Length > 4)
		{
			this.reverseButton = (bool)data[4];
		}
		this.SetContext(title, message);
		this.SetBtnContext("UI_ETC_093", "UI_ETC_094");
		this.SetReverseButton();
	}

	private void SetEvent()
	{
		UIEventListener.Get(this.nodes["GONoBtnGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickNoBtn);
		UIEventListener.Get(this.nodes["GOCloseBtnGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
		UIEventListener.Get(this.nodes["GOYesBtnGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickYesBtn);
		// The reversed group gets the same handlers, so both layouts behave alike and only
		// SetReverseButton decides which one is visible.
		UIEventListener.Get(this.nodes["GONoBtnGrpReverse"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickNoBtn);
		UIEventListener.Get(this.nodes["GOCloseBtnGrpReverse"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
		UIEventListener.Get(this.nodes["GOYesBtnGrpReverse"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickYesBtn);
	}

	private void SetContext(string title, string msg)
	{
		this.nodes["LBTitle"].Label.text = Global.Manager.UI.Util.UIText(title);
		this.nodes["LBMsg"].Label.text = Global.Manager.UI.Util.UIText(msg);
	}

	public void SetBtnContext(string yesString, string noString)
	{
		this.nodes["GOYesBtnGrp"].transform.Find("Label").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(yesString);
		this.nodes["GONoBtnGrp"].transform.Find("Label").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(noString);
	}

	private void SetReverseButton()
	{
		this.nodes["GOBtnGrpReverse"].GameObject.SetActive(this.reverseButton);
		this.nodes["GOBtnGrp"].GameObject.SetActive(!this.reverseButton);
	}

	private void ClickYesBtn(GameObject go)
	{
		// The action runs before the sound plays and the panel closes; a null action just closes
		// the panel.
		if (this.actionYes != null)
		{
			this.actionYes();
		}
		this.nodes["GOYesBtnGrp"].SoundPlay.OnApply();
		this.ClickCloseBtn(go);
	}

	private void ClickNoBtn(GameObject go)
	{
		if (this.actionNo != null)
		{
			this.actionNo();
		}
		this.nodes["GONoBtnGrp"].SoundPlay.OnApply();
		this.ClickCloseBtn(go);
	}
}
