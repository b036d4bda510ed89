/*
 * Yes/no confirmation. data[0] is the title text key, and the optional data[1] and data[2] are the
 * yes and no actions. Each button runs its action if one is set, then closes the panel. When party
 * level is below Guild_Limit, a notice and disabled buttons replace the live ones, so neither
 * action can be chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using Table;

public class NewGuildConfirmPanel : TSBasePanel
{
	Dictionary<string, App.UI.UnityNode> nodes;
	System.Action actionYes;
	System.Action actionNo;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			SetEvent();
		}
		base.Init(panel, data);

		// Reset on each Init, so a reopened panel given fewer data entries does not run callbacks
		// from an earlier use.
		actionNo = null;
		actionYes = null;

		string context = (string)data[0];

		if (data.Length > 1)
		{
			actionYes = (System.Action)data[1];
		}

		if (data.Length > 2)
		{
			actionNo = (System.Action)data[2];
		}
			
		SetContext(context);
	}

	void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtnGrp"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GONoBtnGrp"].GameObject).onClick = ClickNoBtn;
		UIEventListener.Get(nodes["GOYesBtnGrp"].GameObject).onClick = ClickYesBtn;
	}

	void SetContext(string title)
	{
		nodes["LBTitle"].Label.text = Global.Manager.UI.Util.UIText(title);
		// For example, with a limit of 20, a party level of 15 shows only the disabled buttons.
		if (Global.Data.User.PartyLv < TableConst.Instance.Guild_Limit)
		{
			nodes["LBNotice"].GameObject.SetActive(true);
			nodes["GONoBtnGrp"].GameObject.SetActive(false);
			nodes["GOYesBtnGrp"].GameObject.SetActive(false);
			nodes["GODisableNoBtnGrp"].GameObject.SetActive(true);
			nodes["GODisableYesBtnGrp"].GameObject.SetActive(true);
		}
		else
		{
			nodes["LBNotice"].GameObject.SetActive(false);
			nodes["GONoBtnGrp"].GameObject.SetActive(true);
			nodes["GOYesBtnGrp"].GameObject.SetActive(true);
			nodes["GODisableNoBtnGrp"].GameObject.SetActive(false);
			nodes["GODisableYesBtnGrp"].GameObject.SetActive(false);
		}
	}

	public void SetBtnContext(string yesString, string noString)
	{
		// Sets the "Label" child of each button. SetContext does not touch these, so the texts
		// stay until they are set again.
		nodes["GOYesBtnGrp"].transform.Find("Label").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(yesString);
		nodes["GONoBtnGrp"].transform.Find("Label").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(noString);
	}

	void ClickYesBtn(GameObject go)
	{
		if (actionYes != null)
		{
			// The action runs before the panel closes.
			actionYes();
		}
		ClickCloseBtn(go);
	}

	void ClickNoBtn(GameObject go)
	{
		if (actionNo != null)
		{
			actionNo();
		}
		ClickCloseBtn(go);
	}
}
