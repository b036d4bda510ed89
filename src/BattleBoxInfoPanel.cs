/*
 * Shows the player's highest-priority battle box from the box inventory with its count and
 * background effect, opens it through a server request when tapped, and scrolls the rewards
 * through an info label. Init builds the node map and collections once; then SetBoxList copies
 * positive inventory counts into rewards, and SetBoxIcon picks the box to show via GetBoxIcon. A
 * click sends OpenBox. onBoxOpenRecv then updates the inventory and rewards, queues one StrRow per
 * reward, and refreshes the icon either directly or after the OpeningBox animation. Update drains
 * that queue on a fixed tick, and isSender blocks new requests until a reply is handled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using App.Net;
using App.UI;
using Core.Utils;
using Table.Sheet;

public class BattleBoxInfoPanel : BasePanel
{
	Dictionary<string, UnityNode>					nodes;
	/// <summary>
	/// Box index to count, holding only boxes with a count above zero; rebuilt by SetBoxList and
	/// kept in step with server replies.
	/// </summary>
	Dictionary<int, int>							rewards;

	List<BroadcastItem>								broadcostItems;
	List<StrRow>									msgs;

	/// <summary>
	/// broadcostTick accumulates frame time; each time it passes boradcostTime (0.5), one broadcast
	/// refresh runs.
	/// </summary>
	float											broadcostTick	= 0.3f;
	float											boradcostTime	= 0.5f;

	int												nowBoxIdx;
	bool											isBroadcost		= false;
	/// <summary>
	/// Number of lines the info label may show; it grows by one per refresh up to 4 and is reset
	/// when the queue empties.
	/// </summary>
	float											totalCnt;

	Dictionary<string, EFUIPartclePlay>				partclePaly;
	Dictionary<string, GameObject>					bgEff;

	[SerializeField]
	public	GameObject								AnchorPivotObject;

	bool											bIsTutorial = false;
	/// <summary>
	/// Set while an open request is in flight; cleared on failure, or after the icon is refreshed
	/// following a success.
	/// </summary>
	bool											isSender	= false;

	/// <summary>
	/// Panel depth and sorting order saved before the tutorial raises them, and restored when the
	/// tutorial box is clicked.
	/// </summary>
	int 											iSaveDepth;
	int 											iSaveSortingOrder;

	public void OnEnable()
	{
		isSender = false;
	}

	/// <summary>
	/// Subtracting boradcostTime instead of zeroing keeps leftover time; for example, with 0.55
	/// accumulated a refresh runs and 0.05 carries over. When a refresh shows no line, broadcasting
	/// stops until a new reply sets isBroadcost.
	/// </summary>
	public void Update()
	{
		if(isBroadcost==false)
			return;

		if(broadcostTick>boradcostTime)
		{
			if(totalCnt<4)
				totalCnt++;

			bool isCheck = BoradcostPanel();
			broadcostTick -=boradcostTime;
			if(isCheck==false)
			{
				totalCnt = 0;
				isBroadcost=false;
			}
		}
		broadcostTick+=Time.deltaTime;
	}

	public override void Init (App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init (panel, data);

		// A null broadcostItems marks the first Init. The node map, collections and click handler
		// are created once, while the box list and icon refresh on every Init.
		if(broadcostItems==null)
		{
			broadcostItems = new List<BroadcastItem>();
			nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
			rewards = new Dictionary<int, int>();
			msgs = new List<StrRow>();
			partclePaly = new Dictionary<string, EFUIPartclePlay>();
			bgEff = new Dictionary<string, GameObject>();

			SetEvent();
		}

		SetScreenResolution(AnchorPivotObject);

		SetBoxList();

		SetBoxIcon();
	}

	/// <summary>
	/// Rebuilds the displayed box from Global.Data.User.BoxInven and then requests mail.
	/// </summary>
	public void InsertReward(int value, int count)
	{
		SetBoxList();
		SetBoxIcon();

		Global.Manager.UI.Panel.GetMail();
	}

	public void SetBoxIcon()
	{
		// GetBoxIcon returns 0 when no box in rewards is eligible, which hides the whole group.
		nowBoxIdx = GetBoxIcon();
		if(nowBoxIdx==0)
		{
			nodes["GOBoxIconGrp"].GameObject.SetActive(false);
			return;
		}

		if(bIsTutorial == false)
			CheckBoxGetTutorial(nowBoxIdx);

		nodes["GOBoxIconGrp"].GameObject.SetActive(true);

		var item = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[nowBoxIdx];
		nodes["SPBoxIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(item.Icon_Atlas);
		nodes["SPBoxIcon"].Sprite.spriteName = item.Small_Icon_Sprite;

		// nowBoxIdx was picked from rewards, so this count lookup finds an entry.
		nodes["LBCount"].Label.text = "x " + (rewards[nowBoxIdx].ToString());

		SetBgEffect();
	}

	void SetBgEffect()
	{
		var item = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[nowBoxIdx];

		// Every cached background effect is hidden first, so only the current box's effect ends up
		// active.
		if(bgEff.Count>0)
		{
			var bg = bgEff.GetEnumerator();
			while(bg.MoveNext())
			{
				bg.Current.Value.SetActive(false);
			}
			bg.Dispose();
		}

		// An empty DisplayType means this box has no background effect.
		if(item.DisplayType==string.Empty)
			return;

		// Effects are loaded once per DisplayType and then reused from bgEff.
		if(bgEff.ContainsKey(item.DisplayType)==false)
		{
			var path = "Effect/"+item.DisplayType;
			var prefab = Global.Manager.Resource.LoadUiResource(path, true);
			Global.Manager.UI.Util.SetChild(nodes["GOBgEffectGrp"].GameObject, prefab);
			bgEff.Add(item.DisplayType, prefab);
		}

		bgEff[item.DisplayType].SetActive(true);
	}

	void SetBoxList()
	{
		var boxInven = Global.Data.User.BoxInven;
		var dicEnumerator = boxInven.GetEnumerator();
		rewards.Clear();
		while(dicEnumerator.MoveNext())
		{
			var val = dicEnumerator.Current;
			// Boxes with zero or negative counts are left out, so they never become the shown box.
			if(val.Value <= 0)
				continue;

			rewards.Add(Convert.ToInt32(val.Key), val.Value);
		}
		dicEnumerator.Dispose();
	}

	void SetDisplayInfo()
	{;
		string strInfo = string.Empty;
		for(int i =0; i<broadcostItems.Count; i++)
		{
			strInfo += broadcostItems[i] + "\n";
		}

		nodes["LBInfoWindow"].Label.text = strInfo;

	}

	/// <summary>
	/// Returns the box with the highest DisplaySequence. Boxes with no table row are logged and
	/// skipped, as are those with sequence 0. An equal sequence replaces the earlier pick, so the
	/// later one in enumeration wins. Example: sequences 2, 5 and 0 give the box with 5; if none is
	/// eligible the result is 0.
	/// </summary>
	public int GetBoxIcon()
	{
		var dicEnumerator = rewards.GetEnumerator();

		var idx = 0;
		var order = 0;

		while(dicEnumerator.MoveNext())
		{
			var val = dicEnumerator.Current;	

			if(Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc.ContainsKey(val.Key)==false)
			{
				AppLogger.Error("Table.ArmsBoxDesc. idx:{0}", val.Key);	
				continue;
			}

			var item = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[val.Key];
			if(item.DisplaySequence==0)
				continue;

			if(item.DisplaySequence<order)
				continue;

			order = item.DisplaySequence;
			idx = val.Key;
		}
		dicEnumerator.Dispose();

		return idx;
	}

	void BoxItemClick(GameObject go)
	{
		// Taps are ignored while a request is pending, so a box is not opened twice.
		if(isSender==true)
			return;

		isSender = true;
		OpenBox();

		if(bIsTutorial == true)
		{
			GameObject goTutorial = nodes["GOBoxIconGrp"].transform.Find("TutorialArmBox").gameObject;
			goTutorial.SetActive(false);
			bIsTutorial = false;
			Global.Manager.UI.Panel.ClearTutorial(Global.Manager.UI.Panel.GetProgressTutorialIndex());

			// The panel is deactivated around the depth and sorting change, as
			// AttachArmBoxTutorial does when raising it.
			this.gameObject.SetActive(false);
			GetComponent<UIPanel>().depth = iSaveDepth;
			GetComponent<UIPanel>().sortingOrder = iSaveSortingOrder;
			this.gameObject.SetActive(true);

		}
	}

	void OpenBox()
	{
		var req = new App.Net.OpenBox.Req(nowBoxIdx);
		Singleton<ApiTrans>.Inst.Push(req,onBoxOpenRecv);
	}

	void onBoxOpenRecv(string result, string reply, ReqBase reqBase)
	{
		// Any result other than success releases the lock so the player can tap again; the
		// inventory is left untouched.
		if(result!="success")
		{
			isSender = false;
			return;
		}

		var req = (App.Net.OpenBox.Req) reqBase;
		var ack = NJson.Decode<App.Net.OpenBox.Ack>(reply);

		// The server's remaining count overwrites the local inventory for the requested box.
		Global.Data.User.BoxInven[req.boxID] = ack.count;

		if(ack.rewardList!=null)
		{
			Global.Box.Arms.ApplyRewardList(ack.rewardList);
			Global.GLog_OpenBattleBox(ack.rewardList);

			// Each reward with a positive count becomes a line with a budget of boradcostTime * 4
			// = 2.0, enough for four refreshes at 0.5 each.
			for(int i=0,iMax=ack.rewardList.Count; i<iMax; i++)
			{
				if(ack.rewardList[i].count>0)
				{
					msgs.Add(new StrRow(boradcostTime * 4 , this.BoradcostInfo(ack.rewardList[i])));
				}
			}
			isBroadcost=true;
		}

		rewards[nowBoxIdx] = ack.count;
		// A box with nothing left is dropped, so the next GetBoxIcon picks another.
		if(rewards[nowBoxIdx]<1)
		{
			rewards.Remove(nowBoxIdx);
		}

		var item = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[nowBoxIdx];

		// Boxes with OpenEffect 0 refresh immediately; others go through OpeningBox, which delays
		// the refresh.
		if(item.OpenEffect==0)
		{
			OpenBoxEff();
			SetBoxIcon();
			isSender = false;
		}
		else
		{
			StartCoroutine(OpeningBox());
		}

	}

	/// <summary>
	/// Opening particles are created once per OpenDisplayType under GOEffectGrp and then replayed;
	/// the box's background effect is hidden during the opening.
	/// </summary>
	void OpenBoxEff()
	{
		var item = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[nowBoxIdx];

		if(partclePaly.ContainsKey(item.OpenDisplayType)==false)
		{
			var dy = new EFUIPartclePlay(nodes["GOEffectGrp"].transform,"Effect/"+item.OpenDisplayType);
			partclePaly.Add(item.OpenDisplayType, dy);
		}
		partclePaly[item.OpenDisplayType].Play();

		if(bgEff.ContainsKey(item.DisplayType))
		{
			bgEff[item.DisplayType].SetActive(false);
		}
	}

	/// <summary>
	/// The loop body runs once because of the final break. It stops the icon's scale tween, waits
	/// 1.2 seconds, and hides the icon for 0.1 seconds. It then refreshes and re-enables the icon
	/// and releases isSender.
	/// </summary>
	IEnumerator OpeningBox()
	{
		while(true)
		{
			OpenBoxEff();
			Table.Sheet.ArmsBoxDesc.Item desc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[nowBoxIdx];

			nodes["SPBoxIcon"].transform.GetComponent<TweenScale>().enabled = false;
			yield return new WaitForSeconds(1.2f);
			nodes["SPBoxIcon"].GameObject.SetActive(false);
			yield return new WaitForSeconds(0.1f);

			SetBoxIcon();
			nodes["SPBoxIcon"].GameObject.SetActive(true);
			nodes["SPBoxIcon"].transform.GetComponent<TweenScale>().enabled = true;
			isSender = false;
			break;
		}
	}

	/// <summary>
	/// Builds one line: a leading [-] NGUI color reset, a reward name from the UI text or data
	/// tables chosen by type, then " x " and the count. Example: a GOLD reward of 500 yields the
	/// reset tag, the UI_ETC_271 text and " x 500". Types not listed get only the prefix and the
	/// count.
	/// </summary>
	string BoradcostInfo(RewardItem reward)
	{
		string str = "[-]";
		switch((App.Enum.REWARD_TYPE)reward.type)
		{
		case App.Enum.REWARD_TYPE.STONE:
			str +=Global.Manager.UI.Util.UIText("UI_ETC_056");
			break;

		case App.Enum.REWARD_TYPE.DIAMOND:
			str +=Global.Manager.UI.Util.UIText("UI_ETC_057");
			break;

		case App.Enum.REWARD_TYPE.GOLD:
			str +=Global.Manager.UI.Util.UIText("UI_ETC_271");			
			break;

		case App.Enum.REWARD_TYPE.PVP_TICKET:
			str +=Global.Manager.UI.Util.UIText("UI_ETC_182");	
			break;

		case App.Enum.REWARD_TYPE.PVP_COIN:
			str +=Global.Manager.UI.Util.UIText("UI_ETC_181");
			break;

		case App.Enum.REWARD_TYPE.DUNGEON_TICKET:
			str +=Global.Manager.UI.Util.UIText("UI_ETC_078");
			break;

		case App.Enum.REWARD_TYPE.KARMA:
			str +=Global.Manager.UI.Util.UIText("UI_ETC_015");
			break;	

		case App.Enum.REWARD_TYPE.ARMS:
		{
			// The weapon entry is refreshed before reading, so its grade and base index match the
			// reward.
			Global.Manager.UI.Data.Weapon.Refreash(reward.value);
			App.UI.WeaponItem item = Global.Manager.UI.Data.Weapon.items[reward.value];

			string gradeTextIndex = string.Empty;

			// Grades 2 to 6 prepend an NGUI color tag, while grade 1 keeps the default color. The
			// grade name is then added in brackets before the weapon name.
			switch(item.GetGrade())
			{
			case 1:
				gradeTextIndex = "UI_ArmGradeName_001";
				break;

			case 2:
				str += "[00FF0CFF]";
				gradeTextIndex = "UI_ArmGradeName_002";
				break;

			case 3:
				str += "[00DFFFFF]";
				gradeTextIndex = "UI_ArmGradeName_003";
				break;

			case 4:
				str += "[FF7FF6FF]";
				gradeTextIndex = "UI_ArmGradeName_004";
				break;

			case 5:
				str += "[FF361FFF]";
				gradeTextIndex = "UI_ArmGradeName_005";
				break;

			case 6:
				str += "[FFA96AFF]";
				gradeTextIndex = "UI_ArmGradeName_006";
				break;
			}
			str += "[" + Singleton<Table.Manager>.Inst.Data.pUIText.Items[gradeTextIndex].Text + "] ";
			str += (  Singleton<Table.Manager>.Inst.Data.pArms.Items[item.Base.Idx].Name  );
			break;	
		}

		case App.Enum.REWARD_TYPE.COSTUME:
		{
			str += Singleton<Table.Manager>.Inst.Data.pCostume.Items[reward.value].Name;
			break;
		}

		case App.Enum.REWARD_TYPE.SHOP_BUFF:
		{
			Table.Sheet.Shop.Item item = Singleton<Table.Manager>.Inst.Data.pShop.Items[reward.value];
			if(item != null)
				str +=item.Name;
			break;
		}

		case App.Enum.REWARD_TYPE.CHARACTER:
		{
			Table.Sheet.Character.Item item = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[reward.value];
			if(item != null)
				str +=item.Name;
			break;
		}
		}

		str +=" x " +reward.count;

		return str;
	}

	/// <summary>
	/// Walks msgs in order, showing up to totalCnt live lines and charging each shown line
	/// boradcostTime. Lines past the window are not charged, so the view scrolls: with totalCnt at
	/// 4, the first line expires after four refreshes and the next ones move up. Expired entries
	/// are removed and i is stepped back so the following entry is not skipped. Returns whether any
	/// line was shown.
	/// </summary>
	bool BoradcostPanel(bool isNew=true)
	{
		var strboradcost = string.Empty;

		int nowNum = 0;
		for(int i=0; i<msgs.Count;i++)
		{
			if(msgs[i].time > 0)
			{
				strboradcost += msgs[i].str;
				msgs[i].time -=boradcostTime;
				nowNum ++;
				// A newline separates the lines but is not added after the last line of a full
				// window.
				if(nowNum<totalCnt)						
					strboradcost +="\n";
				if(nowNum==totalCnt)
					break;
			}
			else
			{
				msgs.Remove(msgs[i]);
				i--;
			}
		}

		nodes["LBInfoWindow"].Label.text = strboradcost;
		if(nowNum>0)
			return true;

		return false;
	}

	public void SetEvent()
	{
		UIEventListener.Get(nodes["GOBoxIconGrp"].GameObject).onClick= BoxItemClick;
	}

	/// <summary>
	/// Saves the old values, then raises the panel to the table's tutorial depth and sorting. The
	/// click is registered again because CheckBoxGetTutorial may have removed it.
	/// </summary>
	public void AttachArmBoxTutorial( GameObject goAttach)
	{
		bIsTutorial = true;

		GameObject goTutorial = nodes["GOBoxIconGrp"].transform.Find("TutorialArmBox").gameObject;
		goTutorial.SetActive(true);
		Global.Manager.UI.Util.SetChild(goTutorial, goAttach);

		iSaveDepth = GetComponent<UIPanel>().depth;
		iSaveSortingOrder = GetComponent<UIPanel>().sortingOrder;

		this.gameObject.SetActive(false);
		GetComponent<UIPanel>().depth = (int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
		GetComponent<UIPanel>().sortingOrder = (int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
		this.gameObject.SetActive(true);

		SetEvent();

	}

	/// <summary>
	/// Tutorial 3 is skipped when it is waiting for its reward or is done. If the shown box is not
	/// its target, tutorial 3 is cleared once tutorial 4 is waiting or done. Otherwise the tutorial
	/// panel opens, and with zero reborns the box click is removed until AttachArmBoxTutorial
	/// restores it.
	/// </summary>
	void CheckBoxGetTutorial(int iBoxIndex)
	{		
		if(Global.Manager.UI.Panel.IsTutorialCheckRewardWait(3) ||
			Global.Manager.UI.Panel.IsDoneTutorial(3))
		{
			return;
		}

		Table.Sheet.Tutorial_New.Item boxGetTutorial =  Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.Find(3);

		if(iBoxIndex != boxGetTutorial.Type_Target)
		{
			if(Global.Manager.UI.Panel.IsTutorialCheckRewardWait(4) || Global.Manager.UI.Panel.IsDoneTutorial(4))
				Global.Manager.UI.Panel.ClearTutorial(3);
			return;
		}

		Global.Manager.UI.Panel.RemoveETCTutorial(3);
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.TUTORIAL_PANEL, new object[] { 3, 1});

		if(Global.Data.User.Reborn.count==0)
		{
			UIEventListener.Get(nodes["GOBoxIconGrp"].GameObject).onClick= null;
		}

	}
	private class BroadcastItem
	{
		public int idx;
		public RewardItem item;

		/// <summary>
		/// Copies the reward fields into a new RewardItem instead of keeping the caller's object.
		/// </summary>
		public BroadcastItem(int idx , RewardItem item)
		{
			this.idx = idx;

			this.item = new RewardItem();
			this.item.count = item.count;
			this.item.value = item.value;
			this.item.type  = item.type;
		}
	}

	private class StrRow
	{
		/// <summary>
		/// Remaining display budget; BoradcostPanel lowers it by boradcostTime for each refresh
		/// that shows the row, and removes the row once it is zero or below.
		/// </summary>
		public float time;
		public string str;

		public StrRow(float time, string str)
		{
			this.time = time;
			this.str = str;
		}
	}
}
