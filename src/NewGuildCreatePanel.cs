/*
 * Runs the guild create and guild edit form: Init picks the mode from data[0], SetData loads
 * either defaults or the current guild's values into the now* fields, and then every selector is
 * redrawn from those fields. The arrow and colour-swatch handlers only change a now* field and
 * redraw their own selector, so the fields always hold what the form shows. The create or edit
 * button copies the same fields into a GuildOpen or GuildInfoEdit request. The Recv callback
 * closes this panel on success, or shows a popup with the error message on failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Enum;
using App.Net;
using App.UI;
using Core.BigInt;
using Core.Utils;
using Table;
using Table.Sheet;

public class NewGuildCreatePanel : TSBasePanel
{
	/// <summary>
	/// Built once from the child objects of this transform and reused on later opens, so each key
	/// below must name an existing child.
	/// </summary>
	private Dictionary<string, UnityNode> nodes = null;

	public UIInput ContextInput;
	public UILabel CountLabel;

	/// <summary>
	/// Join type is 1-based and indexes openType as nowJoinType - 1, so the valid values are 1 and
	/// 2.
	/// </summary>
	int nowJoinType = 1;
	int nowMinLv;
	int nowMark;
	int nowBg;
	int nowColor;

	PANEL_TYPE nowType;

	/// <summary>
	/// UI text keys for the join-type labels; the next arrow stops at openType.Count.
	/// </summary>
	List<string> openType = new List<string> {"UI_GUILD_008","UI_GUILD_009"};

	public enum PANEL_TYPE
	{
		CREATE,
		EDIT,
	}

	public override void Init(UI_PANEL panel, object[] data)
	{
		// Listeners are only added on the first Init, so opening the panel again does not stack
		// duplicate handlers.
		if(nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
		
			//String 이벤트
			ContextInput.onChange.Add(new EventDelegate(OnChange));
			nodes["GOGuildNameInput"].transform.GetComponent<UIInput>().onChange.Add(new EventDelegate(OnNameChange));

			SetEvent();
			nowMinLv =  (int)Core.Utils.Singleton<TableConst>.Instance.Guild_Limit;
		}

		base.Init(panel, data);

		// data[0] must be a boxed PANEL_TYPE; any value other than CREATE is treated as edit.
		nowType = (PANEL_TYPE)data[0];
		SetData();
	}

	public void SetData()
	{
		switch (nowType)
		{
			case PANEL_TYPE.CREATE:
				CreateData();
				break;

			default:
				SettingData();
				break;
		}

		// Passing the panel's own object matches neither arrow name, so nowMark is left as it is
		// and only the SPSelectMark sprite and the arrows are refreshed.
		ClickMarkBtn(gameObject);
		SetInfoText();
		SetBgColor();
		SetMarkColor();
		SetMarkSelect();
		SetTremSelect();
		SetTypeSelect();
	}

	/// <summary>
	/// Resets every choice to 1 and the level to the table minimum, and clears both inputs so a
	/// reopened panel starts empty.
	/// </summary>
	private void CreateData()
	{
		nowJoinType = 1;
		nowMinLv = (int)Core.Utils.Singleton<TableConst>.Instance.Guild_Limit;
		nowMark = 1;
		nowBg = 1;
		nowColor = 1;

		SetCreateBtn();

		nodes["GOEditBtn"].GameObject.SetActive(false);
		nodes["GOHoldGuildName"].GameObject.SetActive(false);
		nodes["GOGuildNameInput"].GameObject.SetActive(true);
		
		nodes["GOGuildNameInput"].transform.GetComponent<UIInput>().value = string.Empty;
		nodes["GOContextInput"].transform.GetComponent<UIInput>().value = string.Empty;

		nodes["LBGuildTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_004");
	}

	/// <summary>
	/// Seeds the choices from the current guild. The name is shown read-only because the edit
	/// request carries no name.
	/// </summary>
	private void SettingData()
	{
		var guildData = Global.Data.Guild.Data;

		nowJoinType = guildData.joinType;
		nowMinLv = guildData.minLv;
		nowMark = guildData.emblem.mark;
		nowBg = guildData.emblem.bg;
		nowColor = guildData.emblem.color;

		nodes["GOCreateBtn"].GameObject.SetActive(false);
		nodes["GOGuildNameInput"].GameObject.SetActive(false);
		nodes["GOEditBtn"].GameObject.SetActive(true);
		nodes["GOHoldGuildName"].GameObject.SetActive(true);
		nodes["LBGuildInfo"].Label.text = Global.Data.Guild.Data.notice;
		nodes["GOContextInput"].transform.GetComponent<UIInput>().value = Global.Data.Guild.Data.notice;
		nodes["LBGuildInfo"].Label.text = Global.Data.Guild.Data.notice;
		nodes["LBHoldGuildName"].transform.GetComponent<UILabel>().text = Global.Data.Guild.Data.name;

		nodes["LBGuildTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_012");

		UIEventListener.Get(nodes["GOEditBtn"].GameObject).onClick = ClickEditBtn;
	}

	private void SetInfoText()
	{
		nodes["LBGuildName"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_GUILD_032"].Text;
		nodes["LBGuildInfo"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_GUILD_022"].Text;
	}

	/// <summary>
	/// Example: with nowJoinType 1, the previous arrow is disabled and its click is cleared, the
	/// next arrow is enabled, and the label shows UI_GUILD_008. At 2 (openType.Count), only the
	/// previous arrow works.
	/// </summary>
	private void SetTypeSelect()
	{
		//가입 방식
		if(nowJoinType <= 1)	
		{
			nodes["SPPrevTypeEnable"].GameObject.SetActive(false);
			nodes["SPPrevTypeDisable"].GameObject.SetActive(true);

			UIEventListener.Get(nodes["GOTypePrevBtn"].GameObject).onClick = null;
		}
		else
		{
			nodes["SPPrevTypeEnable"].GameObject.SetActive(true);
			nodes["SPPrevTypeDisable"].GameObject.SetActive(false);

			UIEventListener.Get(nodes["GOTypePrevBtn"].GameObject).onClick = ClickTypeBtn;
		}

		if(nowJoinType >= openType.Count)
		{
			nodes["SPNextTypeEnable"].GameObject.SetActive(false);
			nodes["SPNextTypeDisable"].GameObject.SetActive(true);

			UIEventListener.Get(nodes["GOTypeNextBtn"].GameObject).onClick = null;
		}
		else
		{
			nodes["SPNextTypeEnable"].GameObject.SetActive(true);
			nodes["SPNextTypeDisable"].GameObject.SetActive(false);

			UIEventListener.Get(nodes["GOTypeNextBtn"].GameObject).onClick = ClickTypeBtn;
		}

		nodes["LBType"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items[openType[nowJoinType - 1]].Text;

	}

	//가입 방식 클릭
	void ClickTypeBtn(GameObject go)
	{
		if(go.name == "GOTypePrevBtn")
		{
			nowJoinType--;
		}
		else
		{
			nowJoinType++;
		}

		// GetComponent is not null-checked here, so both arrow objects must carry EFUISoundPlay.
		go.GetComponent<EFUISoundPlay>().OnApply();
		SetTypeSelect();
		// Redraws the level arrows as well, although the join type does not feed into them.
		SetTremSelect();
	}

	/// <summary>
	/// The minimum level runs from Guild_Limit up to the lower of the user's party level and 120.
	/// For example, with a party level of 50 the next arrow turns off once nowMinLv reaches 50.
	/// </summary>
	private void SetTremSelect()
	{
		
		if(nowMinLv <= Core.Utils.Singleton<TableConst>.Instance.Guild_Limit)	
		{
			nodes["SPPrevTremEnable"].GameObject.SetActive(false);
			nodes["SPPrevTremDisable"].GameObject.SetActive(true);

			UIEventListener.Get(nodes["GOTremPrevBtn"].GameObject).onClick = null;
		}
		else
		{
			nodes["SPPrevTremEnable"].GameObject.SetActive(true);
			nodes["SPPrevTremDisable"].GameObject.SetActive(false);

			UIEventListener.Get(nodes["GOTremPrevBtn"].GameObject).onClick = ClickTremBtn;
		}

		if(nowMinLv >= Global.Data.User.PartyLv || nowMinLv >= 120	)
		{
			nodes["SPNextTremEnable"].GameObject.SetActive(false);
			nodes["SPNextTremDisable"].GameObject.SetActive(true);

			UIEventListener.Get(nodes["GOTremNextBtn"].GameObject).onClick = null;
		}
		else
		{
			nodes["SPNextTremEnable"].GameObject.SetActive(true);
			nodes["SPNextTremDisable"].GameObject.SetActive(false);

			UIEventListener.Get(nodes["GOTremNextBtn"].GameObject).onClick = ClickTremBtn;
		}

		nodes["LBTrem"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_Character_004"].Text + " " +nowMinLv;

	}

	//가입 레벨 클릭
	void ClickTremBtn(GameObject go)
	{
		if(go.name == "GOTremPrevBtn")
		{
			nowMinLv--;
		}
		else
		{
			nowMinLv++;
		}

		go.GetComponent<EFUISoundPlay>().OnApply();
		SetTremSelect();
	}


	//문장 Select
	private void SetMarkSelect()
	{
		if((Singleton<Manager>.Inst.Data.pGuildIcon.Items.ContainsKey(nowMark - 1) == false) ||
		   Singleton<Manager>.Inst.Data.pGuildIcon.Items[nowMark - 1].Icon == string.Empty)
		{
			nodes["SPPrevMarkEnable"].GameObject.SetActive(false);
			nodes["SPPrevMarkDisable"].GameObject.SetActive(true);

			UIEventListener.Get(nodes["GOMarkPrevBtn"].GameObject).onClick = null;
		}
		else
		{
			nodes["SPPrevMarkEnable"].GameObject.SetActive(true);
			nodes["SPPrevMarkDisable"].GameObject.SetActive(false);

			UIEventListener.Get(nodes["GOMarkPrevBtn"].GameObject).onClick = ClickMarkBtn;
		}

		if((Singleton<Manager>.Inst.Data.pGuildIcon.Items.ContainsKey(nowMark + 1) == false) ||
		   Singleton<Manager>.Inst.Data.pGuildIcon.Items[nowMark + 1].Icon == string.Empty)
		{
			nodes["SPNextMarkEnable"].GameObject.SetActive(false);
			nodes["SPNextMarkDisable"].GameObject.SetActive(true);

			UIEventListener.Get(nodes["GOMarkNextBtn"].GameObject).onClick = null;
		}
		else
		{
			nodes["SPNextMarkEnable"].GameObject.SetActive(true);
			nodes["SPNextMarkDisable"].GameObject.SetActive(false);

			UIEventListener.Get(nodes["GOMarkNextBtn"].GameObject).onClick = ClickMarkBtn;
		}

		// This indexer has no key check, so nowMark must always be a valid GuildIcon ID.
		nodes["GOMark"].Sprite.spriteName = Singleton<Manager>.Inst.Data.pGuildIcon.Items[nowMark].Icon;

	}

	//문장 클릭
	void ClickMarkBtn(GameObject go)
	{
		if(go.name == "GOMarkPrevBtn")
		{
			nowMark--;
		}
		else if(go.name == "GOMarkNextBtn")
		{
			nowMark++;
		}
		EFUISoundPlay sound = go.GetComponent<EFUISoundPlay>();
		if(sound != null){
			sound.OnApply();
		}

		nodes["SPSelectMark"].Sprite.spriteName = Singleton<Manager>.Inst.Data.pGuildIcon.Items[nowMark].Icon;
		SetMarkSelect();
	}

	//깃발 배경색
	private void SetBgColor()
	{
		Transform trm = nodes["GOBgColorGrp"].transform;

		var enumerator = Singleton<Manager>.Inst.Data.pGuildIcon.Items.GetEnumerator();

		int idx = 0;
		while(enumerator.MoveNext())
		{
			Table.Sheet.GuildIcon.Item data = enumerator.Current.Value;

			if(data.BG_Color == string.Empty)
			{
				break;
			}

			var child = trm.GetChild(idx++);

			child.Find("Bg").GetComponent<UISprite>().color = Global.Manager.UI.Util.ConvertColorHex(data.BG_Color);

			// Only the swatch whose ID matches the saved nowBg shows its check mark.
			if(data.ID == nowBg)
				child.Find("Check").gameObject.SetActive(true);
			else
				child.Find("Check").gameObject.SetActive(false);

			UIEventListener.Get(child.gameObject).onClick = ClickBgColor;	

			child.name = data.ID.ToString();
		}

		enumerator.Dispose();

		// Repositions the grid after renaming, because UIGrid can lay out its children by name.
		trm.GetComponent<UIGrid>().Reposition(); 

		nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(Singleton<Manager>.Inst.Data.pGuildIcon.Items[nowBg].BG_Color); ;

	}

	//깃발 배경색 클릭
	void ClickBgColor(GameObject go)
	{
		var trm = nodes["GOBgColorGrp"].transform;

		// Clears every check mark first, so exactly one swatch stays marked after the click.
		for (int i = 0, max = trm.childCount ; i < max ; i++)
		{
			trm.GetChild(i).Find("Check").gameObject.SetActive(false);
		}
		
		go.transform.Find("Check").gameObject.SetActive(true);

		// The child was renamed to its table ID in SetBgColor, so parsing the name gives the ID.
		nowBg = Convert.ToInt32(go.name);

		nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(Singleton<Manager>.Inst.Data.pGuildIcon.Items[nowBg].BG_Color);
	}

	//문장 색
	private void SetMarkColor()
	{
		Transform trm = nodes["GOMarkColorGrp"].transform;

		var enumerator = Singleton<Manager>.Inst.Data.pGuildIcon.Items.GetEnumerator();

		int idx = 0;
		while(enumerator.MoveNext())
		{
			Table.Sheet.GuildIcon.Item data = enumerator.Current.Value;

			if(data.Icon_Color == string.Empty)
			{
				break;
			}

			var child = trm.GetChild(idx++);

			child.Find("Bg").GetComponent<UISprite>().color = Global.Manager.UI.Util.ConvertColorHex(data.Icon_Color);

			if(data.ID == nowColor)
				child.Find("Check").gameObject.SetActive(true);
			else
				child.Find("Check").gameObject.SetActive(false);

			UIEventListener.Get(child.gameObject).onClick = ClicMarkColor;	

			child.name = data.ID.ToString();
		}
		
		enumerator.Dispose();

		trm.GetComponent<UIGrid>().Reposition(); 

		nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(Singleton<Manager>.Inst.Data.pGuildIcon.Items[nowColor].Icon_Color); ;
	}

	//문장 색상 클릭
	void ClicMarkColor(GameObject go)
	{
		var trm = nodes["GOMarkColorGrp"].transform;

		for (int i = 0, max = trm.childCount ; i < max ; i++)
		{
			trm.GetChild(i).Find("Check").gameObject.SetActive(false);
		}
		
		go.transform.Find("Check").gameObject.SetActive(true);

		// The ID comes from the child name set in SetMarkColor.
		nowColor = Convert.ToInt32(go.name);

		nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(Singleton<Manager>.Inst.Data.pGuildIcon.Items[nowColor].Icon_Color);
	}

	void OnChange()
	{
		// Shows the notice length against a fixed 150, for example "42 / 150". The text is only
		// displayed and is not checked here.
		CountLabel.text = ContextInput.value.Length.ToString() + " / 150";
	}

	void OnNameChange()
	{
		// Restores the white colour after CheckNickName has turned the label yellow to show an
		// error.
		nodes["LBGuildName"].Label.color = new Color32(255, 255, 255, 255);
		
	}
	
	private void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
	}

	//길드 생성
	private void SetCreateBtn()
	{
		nodes["GOEditBtn"].GameObject.SetActive(false);
		nodes["GOCreateBtn"].GameObject.SetActive(true);

		nodes["GOCreateCost"].Label.text = Core.Utils.Singleton<TableConst>.Instance.Guild_Settle_Price.ToString();
		nodes["GOCreateCostDisable"].Label.text = Core.Utils.Singleton<TableConst>.Instance.Guild_Settle_Price.ToString();

		if(Global.Data.User.Assets[ASSET.DIAMOND].Value >= Core.Utils.Singleton<TableConst>.Instance.Guild_Settle_Price)
		{
			nodes["GOCreateBtn"].GameObject.SetActive(true);
			nodes["GODisableBtn"].GameObject.SetActive(false);	
			UIEventListener.Get(nodes["GOCreateBtn"].GameObject).onClick = ClickCreateBtn;
		}
		else
		{
			nodes["GOCreateBtn"].GameObject.SetActive(false);
			nodes["GODisableBtn"].GameObject.SetActive(true);
			UIEventListener.Get(nodes["GOCreateBtn"].GameObject).onClick = null;
		}
	}

	//길드 생성 클릭
	void ClickCreateBtn(GameObject go)
	{
		var name = nodes["GOGuildNameInput"].transform.GetComponent<UIInput>().value;
		var info = nodes["GOContextInput"].transform.GetComponent<UIInput>().value;

		// CheckNickName returns true when the name is rejected, so the request is only sent for
		// accepted names.
		if(CheckNickName(name))
		{
			return;
		}

		GuildOpen.Req req = new GuildOpen.Req();

		req.emblem = new Guild.Emblem();

		req.emblem.bg = nowBg;
		req.emblem.color = nowColor;
		req.emblem.mark = nowMark;
		
		req.joinType = nowJoinType;
		req.minLv = nowMinLv;
		req.name = name;
		req.notice = info;

		Global.Data.Guild.OpenReq(req, RecvCreateGuild);
	}
	
	//길드 이름 체크
	private bool CheckNickName(string name)
	{
		if (name.Length < 2)
		{
			nodes["LBGuildName"].Label.color = new Color32(255, 255, 0, 255);
			nodes["LBGuildName"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_066");
			return true;
		}
		else if (Global.Manager.UI.Util.CheckSpecialText(name))
		{
			nodes["LBGuildName"].Label.color = new Color32(255, 255, 0, 255);
			nodes["LBGuildName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_136");
			return true;
		}


		return false;
	}

	//길드 생성 데이터 수신
	private void RecvCreateGuild(Exception error, AckBase pAck)
	{
		try
		{
			// Rethrowing the error sends network failures to the same popup path as local
			// exceptions. The exception message is then looked up as a UI text key.
			if (error != null)
				throw error;

			Global.Manager.UI.Panel.ResetChating(true);

			// Also queues the guild panel to open when this panel's closing tween finishes, in
			// addition to the direct ShowPanel call below.
			AddAniTweenFinishEvent(()=>
			{
				// 새길드 생성
				Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_PANEL, new object[] { 0 });
			});

			// The cast assumes that the ASSET_PANEL entry is an AssetPanel. Its guild button is
			// refreshed so that it reflects the new membership.
			AssetPanel asset = (AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL];
			asset.SetGuildBtn();
 
			EndPanel();
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_PANEL, new object[]{0});
		}
		catch (Exception ex)
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(ex.Message) });
		}
	}

	//길드 변경정보 반영
	void ClickEditBtn(GameObject go)
	{
		GuildInfoEdit.Req req = new GuildInfoEdit.Req();

		req.emblem = new Guild.Emblem();

		req.emblem.bg = nowBg;
		req.emblem.color = nowColor;
		req.emblem.mark = nowMark;
		
		req.joinType = nowJoinType;
		req.minLv = nowMinLv;
		// Newlines are removed from the notice before sending, so the stored notice is a single
		// line.
		req.notice = nodes["GOContextInput"].transform.GetComponent<UIInput>().value.Replace("\n", string.Empty);

		Global.Data.Guild.EditInfo(req, RecvEditGuild);
	}

	//길드 변경정보 데이터 수신
	private void RecvEditGuild(Exception error, AckBase pAck)
	{
		try
		{
			if (error != null)
				throw error;

			// Redraws the emblem and title only when the guild panel is already open, so those
			// visible pages match the edited values.
			if (Global.Manager.UI.Panel.IsActive(UI_PANEL.NEW_GUILD_PANEL))
			{
				GameObject pobj = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.NEW_GUILD_PANEL);
				NewGuildPanel pan = pobj.GetComponent<NewGuildPanel>();

				pan.GuildinfoPage.GetComponent<NewGuildInfoPage>().SetEmblem();
				pan.GuildinfoPage.GetComponent<NewGuildInfoPage>().SetGuildTitle();

			}

			EndPanel();

		}
		catch (Exception ex)
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(ex.Message) });
		}
	}
}
