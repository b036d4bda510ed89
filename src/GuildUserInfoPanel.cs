/*
 * Shows another player's profile in a guild context, in one of three modes chosen by the first
 * Init argument: a plain view, a guild-member view with grade, kick and master-vote buttons, or a
 * join-request view with an apply button. The first Init builds a name-keyed node map, loads the
 * account icon and close button prefabs, and wires fixed events. After that, every Init hides all
 * groups, copies the mode's extra arguments into fields and fills labels from the stored user
 * summary. Member actions go through the guild data layer with callbacks that either store the new
 * grade or close this panel and refresh an open guild panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using App.UI;

public class GuildUserInfoPanel : TSBasePanel 
{
	public enum VIEW_TYPE
	{
		VIEW,	//열람
		COMMEND,//인사
		JOIN	//신청
	}

	/// <summary>
	/// Child nodes keyed by object name, built on the first Init and reused afterwards; each lookup
	/// with a name the prefab lacks throws KeyNotFoundException, since this is a Dictionary
	/// indexer.
	/// </summary>
	private Dictionary<string, UnityNode>	nodes;

	private GameObject				goActIcon;
	private GameObject				goCloseBtn;

	private GameObject				nowBubble;
	private IEnumerator				nowCoroutine;
	private VIEW_TYPE				nowView;

	/// <summary>
	/// Filled by ParameterSet for JOIN and COMMEND only, and read by almost every Set method; a
	/// VIEW Init leaves it as the previous open set it.
	/// </summary>
	private App.Net.UserSummary.Ack		summaryInfo;
	private App.Net.Guild.Join			memberInfo;				
	private App.Net.GuildChatList.Item	chatItem;

	/// <summary>
	/// Target grade computed by ClickMemGradeEdit and kept in a field so RecvMemEdit can copy it
	/// into memberInfo once the server accepts the change.
	/// </summary>
	private int						editGrade;

	public override void Init(App.Enum.UI_PANEL panel,params object[] data)
	{
		// One-time setup, because the panel object is reused across opens. SetEvent must run after
		// SetBasePrefab, because it wires goCloseBtn, which SetBasePrefab loads.
		if(nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			SetBasePrefab();
			SetEvent();
			SetSubTitleLabel();
		}

		// data[0] must be a VIEW_TYPE, or this cast throws before anything is shown.
		nowView = (VIEW_TYPE)data[0];

		// Every group is hidden first, so a mode only shows its own groups even when the last open
		// used another mode.
		UnableGrp();
		ParameterSet(data);
		SetData();

		// The base Init runs after the content is filled, so the panel opens with its labels
		// already set.
		base.Init(panel,data);
	}

	public override void OpenAniEndEvent()
	{
		// Runs once the open animation ends. The table is activated and repositioned here, and the
		// scroll view reset, so the layout matches the label text filled during Init.
		var table= nodes["GOUITable"].GameObject.GetComponent<UITable>();
		if(table)
		{
			table.gameObject.SetActive(true);
			table.repositionNow = true;
			table.Reposition();
		}
		var scrollView = nodes["GODragScollView"].GameObject.GetComponent<UIScrollView>();
		if(scrollView)
		{
			scrollView.ResetPosition();
		}
	}

	protected override void SetBasePrefab()
	{
		base.SetBasePrefab();
		var iconRoot	= mainPanel.transform.Find("AccountIconGrp");
		var btnRoot		= mainPanel.transform.Find("BtnGrp").Find("CloseBtnGrp");

		// The two prefabs are loaded once and attached under AccountIconGrp and CloseBtnGrp.
		// SetMainIcon later looks up the Icon, Bg and LevelGrp/Label children inside goActIcon.
		goActIcon				= Global.Manager.Resource.LoadUiResource("UI/Account/AccountIcon", true);
		goCloseBtn				= Global.Manager.Resource.LoadUiResource("UI/Button/CloseBtn", true);

		Global.Manager.UI.Util.SetChild(iconRoot.gameObject,	goActIcon);
		Global.Manager.UI.Util.SetChild(btnRoot.gameObject,		goCloseBtn);	
	}

	/// <summary>
	/// Argument layout: JOIN expects [1] a chat list item and [2] a user summary; COMMEND expects
	/// [1] a guild member entry and [2] a user summary; VIEW reads nothing past [0].
	/// </summary>
	private void ParameterSet(params object[] data)
	{
		switch(nowView)
		{
		case VIEW_TYPE.VIEW:
			break;
		case VIEW_TYPE.JOIN:
			chatItem		= (App.Net.GuildChatList.Item)data[1];
			summaryInfo		= (App.Net.UserSummary.Ack)data[2];
			break;
		case VIEW_TYPE.COMMEND:
			memberInfo		= (App.Net.Guild.Join)data[1];
			summaryInfo		= (App.Net.UserSummary.Ack)data[2];
			break;
		}
	}

	public void SetData()
	{
		switch(nowView)
		{
		case VIEW_TYPE.VIEW:
			// VIEW only turns on the info and icon groups and fills no labels from the summary.
			SetViewType();
			break;
		case VIEW_TYPE.JOIN:
			SetJoinType();
			break;
		case VIEW_TYPE.COMMEND:
			SetCommendType();
			break;
		}
	}

	private void UnableGrp()
	{
		nodes["GOGuildCommederGrp"].GameObject.SetActive(false);
		nodes["GOUserInfoGrp"].GameObject.SetActive(false);
		nodes["GOIconGrp"].GameObject.SetActive(false);					
		nodes["GOGulidJoinGrp"].GameObject.SetActive(false);
		nodes["SPMedal"].GameObject.SetActive(false);		
	}

	private void SetViewType()
	{
		nodes["GOUserInfoGrp"].GameObject.SetActive(true);
		nodes["GOIconGrp"].GameObject.SetActive(true);
	}

	private void SetCommendType()
	{
		nodes["GOUserInfoGrp"].GameObject.SetActive(true);
		nodes["GOGuildCommederGrp"].GameObject.SetActive(true);
		// The member view fills the guild line and grade buttons, while the join view instead
		// fills the last-access line and the apply button; the stat sections are shared.
		SetMainIcon(summaryInfo.partyLv);		
		SetGuildInfo();	
		SetNickName();				
		SetCommendBtn();		
		SetBasicInfo();
		SetBattleInfo();
		SetEcononmy();	
		SetCandy();
		SetStageRankMedal();
	}

	private void SetJoinType()
	{
		nodes["GOUserInfoGrp"].GameObject.SetActive(true);
		nodes["GOGulidJoinGrp"].GameObject.SetActive(true);			
		SetMainIcon(summaryInfo.partyLv);
		SetNickName();	
		SetLastAccessTime();
		SetJoinBtn();
		SetBasicInfo();
		SetBattleInfo();
		SetEcononmy();		
		SetCandy();
		SetStageRankMedal();
	}

	private void SetGuildInfo()
	{		
		string strMsg = string.Empty;	
		// The first line is the local player's guild name, taken from guild data rather than from
		// the summary. Then come the member's grade text and the time since the member's last
		// access, measured from the local current time.
		strMsg += Global.Data.Guild.Data.name + "\n";
		strMsg += Global.Manager.UI.Util.GetStrGuildGrade(memberInfo.grade) + "\n";
		strMsg += Global.Manager.UI.Util.UIText("UI_GUILD_069");
		strMsg += " : ";
		strMsg += Global.Manager.UI.Util.ConvertTimeToLang(
			Global.Utils.ToLocalTime(),
			Global.Utils.ToLocalTime(summaryInfo.lastAccess),
			true);
		nodes["LBGuildInfo"].Label.text = strMsg;		
	}

	private void SetLastAccessTime()
	{
		
		// Writes to the same LBGuildInfo label as SetGuildInfo, but with only the last-access
		// line, because a join applicant has no guild or grade to show.
		string strMsg = string.Empty;	
		strMsg += Global.Manager.UI.Util.UIText("UI_GUILD_069");
		strMsg += " : ";
		strMsg += Global.Manager.UI.Util.ConvertTimeToLang(
			Global.Utils.ToLocalTime(),
			Global.Utils.ToLocalTime(summaryInfo.lastAccess),
			true);
		nodes["LBGuildInfo"].Label.text = strMsg;		
	}

	private void SetNickName()
	{
		nodes["LBUserNick"].Label.text = summaryInfo.nick;
	}

	private void SetCommendBtn()
	{
		// All four buttons are first reset to covered with no handler, so rights left over from a
		// previously shown member never carry over. The early returns below leave this locked
		// state in place.
		UIEventListener.Get(nodes["GORankUpBtn"].GameObject)	.onClick = null;		
		UIEventListener.Get(nodes["GORankDownBtn"].GameObject)	.onClick = null;	
		UIEventListener.Get(nodes["GOKickOutBtn"].GameObject)	.onClick = null;			
		UIEventListener.Get(nodes["GOVoteBtn"].GameObject)		.onClick = null;

		nodes["GORankUpBtnCover"].GameObject	.SetActive(true);
		nodes["GORankDownBtnCover"].GameObject	.SetActive(true);
		nodes["GOKickOutBtnCover"].GameObject	.SetActive(true);
		nodes["GOVoteBtnCover"].GameObject		.SetActive(true);

		nodes["GOKickOutBtn"].GameObject		.SetActive(true);
		nodes["GOVoteBtn"]	.GameObject			.SetActive(false);
		
		// Viewing your own entry, or not finding yourself in the join list, ends here with every
		// action disabled.
		if(Global.Data.User.GuildUUID == memberInfo.uuid) return;

		var joins		= Global.Data.Guild.Data.joins;
		var myInfo		= joins.Find(x=>x.uuid.Equals(Global.Data.User.GuildUUID));

		if(myInfo == null) return;		

		// A lower grade number outranks a higher one. For example, if you are grade 2 and the
		// member is grade 3, rank up is enabled (3 becomes 2); if you are grade 3 and the member
		// is grade 2, all three stay covered.
		if(myInfo.grade < memberInfo.grade)
		{
			nodes["GORankUpBtnCover"].GameObject.SetActive(false);
			UIEventListener.Get(nodes["GORankUpBtn"].GameObject).onClick = ClickMemGradeEdit;
		}

		// Rank down is further limited to members below grade 4, so a demotion can raise the grade
		// number to 4 at most.
		if(myInfo.grade <memberInfo.grade
		&& memberInfo.grade <4)
		{
			nodes["GORankDownBtnCover"].GameObject.SetActive(false);
			UIEventListener.Get(nodes["GORankDownBtn"].GameObject).onClick = ClickMemGradeEdit;
		}

		if(myInfo.grade <	memberInfo.grade)
		{
			nodes["GOKickOutBtnCover"].GameObject.SetActive(false);
			UIEventListener.Get(nodes["GOKickOutBtn"].GameObject).onClick = ClickKickOutBtn;
		}

		// Grade 1 is treated as the master: kicking is replaced by the vote button, which stays
		// covered unless the conditions below hold.
		if(memberInfo.grade==1)
		{
			nodes["GOKickOutBtn"]	.GameObject.SetActive(false);
			nodes["GOVoteBtn"]		.GameObject.SetActive(true);

			//밴 타임이 지났으면
			if(Global.Data.Guild.LastImpeach<summaryInfo.lastAccess)
			{
				// The vote becomes clickable only if the member's last access is later than the
				// guild's last impeachment value and at least Guild_Master_Ban_Time whole days
				// have passed since that access.
				var lastTime						= Global.Utils.ToLocalTime(summaryInfo.lastAccess);
				if((Global.Utils.ToLocalTime()-lastTime).Days>=Core.Utils.Singleton<TableConst>.Instance.Guild_Master_Ban_Time)
				{
					nodes["GOVoteBtnCover"].GameObject.SetActive(false);
					UIEventListener.Get(nodes["GOVoteBtn"].GameObject).onClick = ClickMasterVoteEdit;
				}
			}
		}
	}

	private void SetJoinBtn()
	{
		var joins		= Global.Data.Guild.Data.joins;
		// The applicant counts as already joined when any guild entry has the same nickname; only
		// otherwise is the apply button uncovered and wired.
		var myInfo		= joins.Find(x=>x.nick.Equals(summaryInfo.nick));

		if(myInfo==null)
		{
			nodes["GOApplyBtnCover"].GameObject.SetActive(false);
			UIEventListener.Get(nodes["GOApplyBtn"].GameObject).onClick = ClickJoinApplyBtn;
		}
		else
		{
			nodes["GOApplyBtnCover"].GameObject.SetActive(true);
			UIEventListener.Get(nodes["GOApplyBtn"].GameObject).onClick = null;
		}
	}

	private void ClickMemGradeEdit(GameObject go)
	{	
		// The direction is chosen from the clicked object's name. Rank up subtracts one (grade 3
		// becomes 2), and any other button adds one (grade 3 becomes 4).
		editGrade = memberInfo.grade;
		if(go.name=="GORankUpBtn")
		{
			editGrade--;			
		}
		else
		{
			editGrade++;
		}		

		go.GetComponent<EFUISoundPlay>().OnApply();

		System.Action action =()=>
		{
			Global.Data.Guild.EditMem((App.Enum.GUILD_MEM_GRD)editGrade,memberInfo.uuid,RecvMemEdit);
		};

		// A change that ends at grade 1 first asks for confirmation and only sends the request if
		// the player confirms. Any other grade is sent right away.
		if(editGrade ==1)
		{
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONFRIM_PANEL,"UI_ETC_140","UI_ETC_144",action);
		}
		else
		{
			action();
		}		
	}

	protected	void RecvMemEdit (System.Exception error,App.Net.ReqBase reqBase)
	{
		try
		{
			// The error is rethrown so that server and client failures share one path, which shows
			// a popup using the message as a UI text key.
			if(error != null) throw error;

			// Only the cached grade changes here; the buttons keep the state they were given when
			// SetCommendBtn last ran.
			memberInfo.grade = editGrade;
		}
		catch (System.Exception ex)
		{
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL,Global.Manager.UI.Util.UIText("UI_ETC_140"),Global.Manager.UI.Util.UIText(ex.Message));
		}
	}

	private void ClickKickOutBtn(GameObject go)
	{		
		go.GetComponent<EFUISoundPlay>().OnApply();
		// Kicking is sent as a grade edit to QUIT for the member's uuid. Success closes this panel
		// through RecvMemKickOut.
		Global.Data.Guild.EditMem((App.Enum.GUILD_MEM_GRD)App.Enum.GUILD_MEM_GRD.QUIT,memberInfo.uuid,RecvMemKickOut);	
	}

	private void ClickMasterVoteEdit(GameObject go)
	{
		System.Action action =()=>
		{
			// After the vote request is issued, SetData re-runs the current mode's fill methods to
			// rebuild the labels and buttons.
			Global.Data.Guild.Vote(Global.Enum.VOTE.ETC_1,1);

			SetData();
		};

		
		// The confirmation text is the UI_GUILD_126 format string with the table's
		// Guild_Master_Ban_Need_Member value inserted.
		var msgKey		= Global.Manager.UI.Util.UIText("UI_GUILD_126");
		var time		= Core.Utils.Singleton<TableConst>.Instance.Guild_Master_Ban_Need_Member;
		var msg			= string.Format(msgKey,time.ToString());

		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONFRIM_PANEL,"UI_ETC_140",msg,action);
	}

	protected	void RecvMemKickOut (System.Exception error,App.Net.ReqBase reqBase)
	{
		try
		{
			if(error != null) throw error;

			// On success the panel closes first. An open guild panel is then reloaded and its
			// SetData called, so its member list reflects the change.
			EndPanel();
			if(Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.GUILD_PANEL))
			{
				GameObject guildPanel	= Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.GUILD_PANEL);
				GuildPanel manager		= guildPanel.GetComponent<GuildPanel>();
				manager.SetData();
			}
		}
		catch (System.Exception ex)
		{
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL,Global.Manager.UI.Util.UIText("UI_ETC_140"),Global.Manager.UI.Util.UIText(ex.Message));
		}
	}	

	private void ClickJoinApplyBtn(GameObject go)
	{
		go.GetComponent<EFUISoundPlay>().OnApply();
		// Approval targets the chat item's mid rather than the summary's fields.
		Global.Data.Guild.EditMem(App.Enum.GUILD_MEM_GRD.APPROVE,chatItem.mid, RecvJoinApply);	
	}

	void RecvJoinApply (System.Exception error,App.Net.ReqBase reqBase)
	{
		try
		{
			if(error != null) throw error;

			EndPanel();
			if(Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.GUILD_PANEL))
			{
				GameObject guildPanel	= Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.GUILD_PANEL);
				GuildPanel manager		= guildPanel.GetComponent<GuildPanel>();
				manager.SetData();	
			}
		}
		catch (System.Exception ex)
		{
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL,Global.Manager.UI.Util.UIText("UI_ETC_140"),Global.Manager.UI.Util.UIText(ex.Message));
		}
	}
	

	private void SetCandy()
	{		
		// Fills LBCandy1, LBCandy2 and so on in the candy table's enumeration order, one label per
		// entry. For example, a table with three entries writes labels 1 to 3, and a fourth entry
		// would need LBCandy4 to exist.
		var tableCandy		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuildCandy;		
		var enumTableCandy	= tableCandy.Items.GetEnumerator();
		var nameCnt			= 1;
		while(enumTableCandy.MoveNext())
		{
			var key												= enumTableCandy.Current.Key;

			// An asset the player doesn't have shows as "0". Otherwise the string from the server
			// is parsed as a BigInteger and formatted with group separators.
			string candyCount									= summaryInfo.assets.ContainsKey(key)?summaryInfo.assets[key]:"0";

			nodes["LBCandy"+nameCnt++].Label.text				= new Core.BigInt.BigInteger(candyCount).ToString("n0");
		}
		enumTableCandy.Dispose();
	}

	private void SetBasicInfo()
	{
		var UITxtInfo			= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_003"].Text;
		var UITxtReboot			= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_004"].Text;
		var UITxtGold			= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_005"].Text;

		string strTxt	= string.Empty;
		strTxt			+= UITxtInfo	+ " : " + summaryInfo.maxLv.ToString()		+ "\n";
		strTxt			+= UITxtReboot	+ " : " + summaryInfo.reborn.ToString()		+ "\n";

		string strGold="0";
		// Asset key 103 feeds the gold line and defaults to "0" when missing; it is shown through
		// ToDisplay(false) rather than the "n0" format used for candies.
		if(summaryInfo.assets.ContainsKey(103))
		{
			strGold		= summaryInfo.assets[103];
		}

		strTxt			+= UITxtGold	+ " : " + new Core.BigInt.BigInteger(strGold).ToDisplay(false) + "\n";
		nodes["LBBasic"].Label.text	= strTxt;
	}

	private void SetBattleInfo()
	{
		var UITxtAtk		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_017"].Text;
		var UITxtDef		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_018"].Text;
		var UITxtHp			= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_016"].Text;
		var UITxtPVPAtk		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_045"].Text;
		var UITxtPVPDef		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_046"].Text;
		var UITxtPVPHp		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_047"].Text;
		var UITxtCrit		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_019"].Text;
		var UITxtCpow		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_020"].Text;
		var UITxtEvdCrit	= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_043"].Text;
		var UITxtCpowDef	= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_044"].Text;
		var UITxtHit		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_021"].Text;
		var UITxtDod		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_022"].Text;
		var UITxtAttdeLay	= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_023"].Text;
		var UITxtMove		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_024"].Text;
		var UITxtLvUp		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_027"].Text;
		var UITxtLvDown		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_032"].Text;

		var strBattle		= "";

		// 스텟 합산 영웅 표시 // ========================================================================
		float fSummaryStats	= GetSummaryStats("ATK");
		// Each battle stat is added only when it is nonzero, so the section lists just the stats
		// the player actually has. A missing key counts as zero through GetSummaryStats.
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtAtk + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.ATK, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("DEF");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtDef + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.DEF, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("HP");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtHp + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.HP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("PVP_ATK");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtPVPAtk + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.PVP_ATK, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("PVP_DEF");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtPVPDef + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.PVP_DEF, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("PVP_HP");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtPVPHp + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.PVP_HP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("CRIT");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtCrit + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.CRIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("CPOW");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtCpow + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.CPOW, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("EVD_CRIT");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtEvdCrit + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.EVD_CRIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("CPOW_DEF");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtCpowDef + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.EVD_CRIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("HIT");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtHit + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.HIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("DOD");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtDod + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.DOD, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("ATTDELAY");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtAttdeLay + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.ATTDELAY, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("MOVSPD");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtMove + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.ATTDELAY, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("LEVEL_UP");
		if(fSummaryStats != 0)
		{
			strBattle			+= UITxtLvUp + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.LEVEL_UP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats) + "\n";
		}

		fSummaryStats		= GetSummaryStats("LEVEL_DOWN");
		if(fSummaryStats != 0)
		{
			// The last entry adds no trailing newline, but if it is zero the text ends with the
			// previous line's newline.
			strBattle			+= UITxtLvDown + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.LEVEL_DOWN, App.UI.Data.STATS_UNIT_TYPE.WEAPON, fSummaryStats);
		}

		nodes["LBBattle"].Label.text	= strBattle;
	}

	private void SetEcononmy()
	{
		var	UITxtQuRd		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_010"].Text;
		var	UITxtQuPr		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_011"].Text;
		var	UITxtHeroPr		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_012"].Text;
		var	UITxtQuTime		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_013"].Text;

		string strText		= string.Empty;
		// Unlike the battle section, all four economy lines are always written, including zero
		// values.
		strText				+= UITxtQuRd	+ " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.QUEST_REWARD,	App.UI.Data.STATS_UNIT_TYPE.WEAPON, GetSummaryStats("QUEST_REWARD"))	+ "\n";
		strText				+= UITxtQuPr	+ " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.QUEST_PRICE,	App.UI.Data.STATS_UNIT_TYPE.WEAPON, GetSummaryStats("QUEST_PRICE"))		+ "\n";
		strText				+= UITxtHeroPr	+ " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.HERO_PRICE,	App.UI.Data.STATS_UNIT_TYPE.WEAPON, GetSummaryStats("HERO_PRICE"))		+ "\n";
		strText				+= UITxtQuTime	+ " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.QUEST_TIME,	App.UI.Data.STATS_UNIT_TYPE.WEAPON, GetSummaryStats("QUEST_TIME"));
		nodes["LBEcononmy"].Label.text	= strText;
	}

	private float GetSummaryStats(string key)
	{
		// Any key missing from the summary's stats returns 0. SetBattleInfo relies on this to skip
		// those lines.
		if(summaryInfo.stats.ContainsKey(key))
		{
			return summaryInfo.stats[key];
		}
		return 0;
	}

	void SetMainIcon(int level)
	{
		// goActIcon must already be loaded by SetBasePrefab; the icon and background sprites are
		// chosen from the party level, and the level is also shown as text.
		var iconImg				= goActIcon.transform.Find("Icon")		.GetComponent<UISprite>();			
		var bgImg				= goActIcon.transform.Find("Bg")		.GetComponent<UISprite>();			
		var levelLB				= goActIcon.transform.Find("LevelGrp")	.Find("Label")			.GetComponent<UILabel>();

		iconImg.spriteName		= Global.Manager.UI.Data.GetAccountIcon(level);
		bgImg.spriteName		= Global.Manager.UI.Data.GetAccountBg(level);
		levelLB.text			= level.ToString();
	}

	private void SetEvent()
	{
		UIEventListener.Get(goCloseBtn).onClick = ClickCloseBtn;		
	}

	private void SetSubTitleLabel()
	{
		// The guild and party titles both read UI_GUILD_022.
		var commGuildLb		= nodes[	"LBGuildInfoTitle"	].Label;
		var commPartyLb		= nodes[	"LBPartyInfoTitle"	].Label;
		var commEcoLb		= nodes[	"LBEconomyInfoTitle"].Label;
		var battleLb		= nodes[	"LBBattleTitle"		].Label;

		commGuildLb.text	= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_022"].Text;
		commPartyLb.text	= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_022"].Text;
		commEcoLb.text		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_007"].Text;
		battleLb.text		= Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_006"].Text;		
	}

	private void SetStageRankMedal()
	{
		// The medal is hidden again here because this method also runs on repeated Inits. A rank
		// of 0 means no medal, and a medal only appears when the rank maps to a non-empty icon
		// name.
		nodes["SPMedal"]		.GameObject.SetActive(false);
		var rank				= Global.Data.Ranking.GetStageRank(summaryInfo.nick);
		if(rank != 0)
		{
			string iconName		= Global.Manager.UI.Util.GetStageRankMedalIconName(rank);

			if(false == string.IsNullOrEmpty(iconName))
			{
				nodes["SPMedal"]		.Sprite.gameObject.SetActive(true);
				nodes["SPMedal"]		.Sprite.spriteName = iconName;
			}
			
		}
	}
	

	private void ClickAccountIcon(GameObject go)
	{
		if(nowBubble != null)
		{
			nowBubble.SetActive(false);
			StopCoroutine(nowCoroutine);
			nowCoroutine = null;
		}

		nowBubble		= go.transform.Find("GOBubble").gameObject;			
		nowBubble.SetActive(true);			
		
		nowCoroutine	= UnActive();
		StartCoroutine(nowCoroutine);
	}

	IEnumerator UnActive()
	{
		while(true)
		{
			yield return new WaitForSeconds(2.5f);
			nowBubble.SetActive(false);
			nowCoroutine	= null;
			nowBubble		= null;
			break;
		}
		yield break;
	}
}
