/*
 * Shows a growth guide with four menu toggles. Each toggle gets a notice mark when its action is
 * possible now: stage 20 or higher for rebirth, an affordable karma grade-up, an affordable stone
 * weapon level-up, or a visible shop item the diamond balance covers. Turning a toggle on records
 * it in Selected and swaps the menu for its detail view. The Go button then opens the matching
 * panel, and Back returns to the menu by turning the toggle off. Closing with the once-a-day check
 * set stores the guide flag and sends the option request before the panel ends.
 */
using App;
using App.Define;
using App.Enum;
using App.Net;
using App.UI;
using Core;
using Core.Utils;
using Core.BigInt;
using System;
using System.Collections.Generic;
using Table;
using UnityEngine;

public class GrowUpGuidePanel : TSBasePanel
{
	/// <summary>
	/// Each value matches the numeric suffix of a GOItem node and of an Item child of Detail, so
	/// names are built from the index.
	/// </summary>
	public enum Btnidx 
	{
		NOTHING = 0,
		REBIRTH = 1,
		CHARACTER = 2,
		WEAPON = 3,
		YONGGIRL = 4

	}


	/// <summary>
	/// Request reused by CloseBtn; Init fills its option from the user's option data.
	/// </summary>
	private App.Net.OptionSet.Req applyReq = new App.Net.OptionSet.Req();

	/// <summary>
	/// SetData, OnChangeToggle and GOBackBtn each show exactly one of Menu and Detail.
	/// </summary>
	public Transform Menu;
	public Transform Detail;
	Dictionary<string, UnityNode> nodes;

	/// <summary>
	/// IDs of every helper row and then every character row. CheckisUpgradeChar fills the list, and
	/// CheckisUpgradeWeapon reads it.
	/// </summary>
	List<int> CharList;

	bool bItem1;
	bool bItem2;
	bool bItem3;
	bool bItem4;

	UIToggle toggle1;
	UIToggle toggle2;
	UIToggle toggle3;
	UIToggle toggle4;


	//현재 뭘 seleted 했나
	Btnidx Selected;
	int nowIdx;

	bool bOnceaDay;
	
	


	public override void Init(UI_PANEL panel, System.Object[] data)
	{
		base.Init(panel, data);

		// Each Init clears the selection and the check and builds a new node map and list.
		// SetData's checks then fill CharList.
		Selected = Btnidx.NOTHING;
		bOnceaDay = false;
		nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
		CharList = new List<int>();

		SetEvent();
		SetData();

		applyReq.option = Global.Data.User.Option;

	}

	//뒤로가기
	private void GOBackBtn(GameObject go)
	{
		Menu.gameObject.SetActive(true);
		Detail.gameObject.SetActive(false);

		
		// Setting the toggle to false fires OnChangeToggle with false, which hides that item's
		// detail child.
		nodes["GOItem"+ (int)Selected].transform.GetComponent<UIToggle>().value = false;
	}

	private void GOGoBtn(GameObject go)
	{
		// NOTHING does nothing; each other value opens its own panel.
		switch(Selected)
		{
			case Btnidx.NOTHING:
				break;
			case Btnidx.REBIRTH:
				GoReBirthBtn(go);
				break;
			case Btnidx.CHARACTER:
				GoCharacterBtn(go);
				break;
			case Btnidx.WEAPON:
				GoWeaponBtn(go);
				break;
			case Btnidx.YONGGIRL:
				GoYongGirlBtn(go);
				break;
		}
	}

	private void GoReBirthBtn(GameObject go)
	{
		// 20스테이지 클리어한 이후이다
		if (Global.Data.User.Stage >= 20)
		{
			// The rebirth panel opens only from stage 20. Below that, the button does nothing,
			// matching the cover OnChangeToggle shows.
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.RETRUN_PANEL);
		}
	}

	private void GoCharacterBtn(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GAME_INFO_PANEL, new object[] { CHAR_INFO_PANEL_TYPE.CHAR } );
		// Battle is paused while the info panel is open. The shop path in GoYongGirlBtn does not
		// pause it.
		Global.Manager.Battle.Now.Pause();
	}

	private void GoWeaponBtn(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GAME_INFO_PANEL, new object[] { CHAR_INFO_PANEL_TYPE.WEAPON });
		Global.Manager.Battle.Now.Pause();
	}

	private void GoYongGirlBtn(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SHOP_PANEL, new object[] { 2 });
	}

	//하루보기 클릭
	private void OnceaDayBtnClick(GameObject go)
	{
		// Each click flips the flag, and the check mark follows it.
		bOnceaDay = !bOnceaDay;

		if(bOnceaDay)
		{
			nodes["GOOnceaDayBtn"].transform.Find("check").gameObject.SetActive(true);
		}
		else
		{
			nodes["GOOnceaDayBtn"].transform.Find("check").gameObject.SetActive(false);
		}

	}

	//SeetEvent 들 //
	#region SetEvnet

	public void OnChangeToggle(bool value, Btnidx index)
	{
		// Off hides only that item's detail child. On records the selection, swaps the menu for
		// the detail view and sets the Go button's look.
		if(value == false)
		{
			Detail.transform.Find("Item" + (int)index).gameObject.SetActive(false);
		}
		else
		{
			Selected = index;
			Menu.gameObject.SetActive(false);
			Detail.gameObject.SetActive(true);

			if(index == Btnidx.REBIRTH)
			{
				// Below stage 20 the Go button shows its cover, hides its back and turns off its
				// scale effect, so it looks disabled.
				if (Global.Data.User.Stage >= 20)
				{
					nodes["GOGOBtn"].transform.Find("Cover").gameObject.SetActive(false);
					nodes["GOGOBtn"].transform.Find("Back").gameObject.SetActive(true);
					nodes["GOGOBtn"].transform.GetComponent<UIButtonScale>().enabled = true;
				}
				else
				{
					nodes["GOGOBtn"].transform.Find("Cover").gameObject.SetActive(true);
					nodes["GOGOBtn"].transform.Find("Back").gameObject.SetActive(false);
					nodes["GOGOBtn"].transform.GetComponent<UIButtonScale>().enabled = false;
				}
			}
			else
			{
				nodes["GOGOBtn"].transform.Find("Cover").gameObject.SetActive(false);
				nodes["GOGOBtn"].transform.Find("Back").gameObject.SetActive(true);
				nodes["GOGOBtn"].transform.GetComponent<UIButtonScale>().enabled = true;
			}
			
			Detail.transform.Find("Item" + (int)Selected).gameObject.SetActive(true);
		}
	}

	private void SetEvent()
	{
		SetToggleEvent();
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = CloseBtn;
		UIEventListener.Get(nodes["GOOnceaDayBtn"].GameObject).onClick = OnceaDayBtnClick;
		UIEventListener.Get(nodes["GOGOBtn"].GameObject).onClick = GOGoBtn;
		UIEventListener.Get(nodes["GOBackBtn"].GameObject).onClick = GOBackBtn;
	}


	void CloseBtn(GameObject go)
	{
		if(bOnceaDay == true)
		{
			// The flag is saved and sent only when the check is set; the request is pushed with no
			// reply callback.
			Global.Data.User.Option.SetGuideButton((byte)1);
			Singleton<ApiTrans>.Inst.Push(applyReq, null);
		}
		EndPanel();
	}

	void SetToggleEvent()
	{
		// Each toggle reports its own value with a fixed Btnidx. A node without a UIToggle gets no
		// handler.
		toggle1 = nodes["GOItem1"].transform.GetComponent<UIToggle>();
		if (toggle1 != null)
		{
			toggle1.onChange.Add(new EventDelegate(() =>
			{
				OnChangeToggle(this.toggle1.value, Btnidx.REBIRTH);
			}));
		}
		toggle2 = nodes["GOItem2"].transform.GetComponent<UIToggle>();
		if (toggle2 != null)
		{
			toggle2.onChange.Add(new EventDelegate(() =>
			{
				OnChangeToggle(toggle2.value, Btnidx.CHARACTER);
			}));
		}
		toggle3 = nodes["GOItem3"].transform.GetComponent<UIToggle>();
		if (toggle3 != null)
		{
			toggle3.onChange.Add(new EventDelegate(() =>
			{
				OnChangeToggle(this.toggle3.value, Btnidx.WEAPON);
			}));
		}
		toggle4 = nodes["GOItem4"].transform.GetComponent<UIToggle>();
		if (toggle4 != null)
		{
			toggle4.onChange.Add(new EventDelegate(() =>
			{
				OnChangeToggle(toggle4.value, Btnidx.YONGGIRL);
			}));
		}
	}


	#endregion EventSet 끝


	void SetData()
	{
		Menu.gameObject.SetActive(true);
		Detail.gameObject.SetActive(false);

		bItem1 = false;
		bItem2 = false;
		bItem3 = false;
		bItem4 = false;

		//값 갱신
		//리본
		if (Global.Data.User.Stage >= 20)
		{
			// Same stage 20 rule as the rebirth button.
			bItem1 = true;
		}

		//캐릭터
		if (CheckisUpgradeChar())
		{
			bItem2 = true;
		}
		//무기
		if (CheckisUpgradeWeapon())
		{
			bItem3 = true;
		}
		//용신녀
		if (CheckisUpgradeYongGirl())
		{
			bItem4 = true;
		}


		nodes["GOItem1"].transform.Find("Noti").gameObject.SetActive(bItem1);
		nodes["GOItem2"].transform.Find("Noti").gameObject.SetActive(bItem2);
		nodes["GOItem3"].transform.Find("Noti").gameObject.SetActive(bItem3);
		nodes["GOItem4"].transform.Find("Noti").gameObject.SetActive(bItem4);

		if (nodes["GOOnceaDayBtn"] != null)
		{
			nodes["GOOnceaDayBtn"].transform.Find("ConfirmLabel").GetComponent<UILabel>().text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GROWUP_ONCEADAY"].Text;
		}

		nodes["GOItem1"].transform.Find("NameLabel").GetComponent<UILabel>().text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GROWUP_Name1"].Text;
		nodes["GOItem2"].transform.Find("NameLabel").GetComponent<UILabel>().text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GROWUP_Name2"].Text;
		nodes["GOItem3"].transform.Find("NameLabel").GetComponent<UILabel>().text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GROWUP_Name3"].Text;
		nodes["GOItem4"].transform.Find("NameLabel").GetComponent<UILabel>().text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GROWUP_Name4"].Text;
	}


	/// <summary>
	/// Fills CharList, then returns true at the first owned unit whose next-grade cost the karma
	/// balance covers. For example, an owned unit at grade 3 is checked against GetGradeCost(4).
	/// </summary>
	bool CheckisUpgradeChar()
	{
		foreach (KeyValuePair<int, Table.Sheet.Helper.Item> a in Singleton<Table.Manager>.Inst.Data.pHelper.Items)
		{
			CharList.Add(a.Value.ID);
		}

		foreach (KeyValuePair<int, Table.Sheet.Character.Item> a in Singleton<Table.Manager>.Inst.Data.pCharacter.Items)
		{
			CharList.Add(a.Value.ID);
		}

		foreach (int id in CharList)
		{
			if (Global.Manager.UI.Data.Unit[id].isHave)
			{

				int grade = Global.Manager.UI.Data.Unit[id].Grade;
				BigInteger gradecost = Singleton<Table.Manager>.Inst.GetGradeCost(grade + 1);

				if (Global.Data.User.Assets[ASSET.KARMA].CheckCost(gradecost))
				{
					return true;
				}
			}
		}
		return false;
	}

	bool CheckisUpgradeWeapon()
	{

		// CharList is filled here only when it is empty, so this check also works when the
		// character check has not run.
		if (CharList.Count == 0)
		{ 
			foreach (KeyValuePair<int, Table.Sheet.Helper.Item> a in Singleton<Table.Manager>.Inst.Data.pHelper.Items)
			{
				CharList.Add(a.Value.ID);
			}

			foreach (KeyValuePair<int, Table.Sheet.Character.Item> a in Singleton<Table.Manager>.Inst.Data.pCharacter.Items)
			{
				CharList.Add(a.Value.ID);
			}
		}

		foreach (int id in CharList)
		{
			if (Global.Manager.UI.Data.Unit[id].isHave)
			{
				if (Global.Manager.UI.Data.Unit[id].isHelper)
				{
					// Helpers are skipped. For other owned units, only arms of the same UnitType
					// count, except grade 6 rows with Guild 2.
					continue;
				}

				int type = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[id].UnitType;


				foreach (KeyValuePair<int, Table.Sheet.Arms.Item> c in Singleton<Table.Manager>.Inst.Data.pArms.Items)
				{
					if (c.Value.Type != type) continue;
					if (c.Value.Grade == 6 && c.Value.Guild == 2) continue;

					if (Global.Manager.UI.Data.Weapon.ContainsKey(c.Value.ID))
					{

						App.UI.WeaponItem nwitem = Global.Manager.UI.Data.Weapon.items[c.Value.ID];
						App.Net.WeaponItem uitm = Global.Manager.UI.Data.Weapon.items[c.Value.ID].Base;

						// A max-level weapon needs 0 items, so only the stone cost decides for it.
						// Otherwise the owned count must reach GetLevelUpItemCount: for example, 5
						// owned against 4 needed goes on to the stone check.
						int nLeftCount = 0;
						if (nwitem.isMaxLv() == true)
						{
							nLeftCount = 0;
						}
						else
						{
							nLeftCount = (int)nwitem.GetLevelUpItemCount();
						}

						if (uitm.Count >= nLeftCount)
						{
							int nCost = (int)nwitem.GetLevelUpCost();
							if (Global.Data.User.Assets[ASSET.STONE].CheckCost(nCost))
							{
								return true;
							}

						}
					}
				}
			}
		}

		return false;
		
	}
	bool CheckisUpgradeYongGirl()
	{
		// Returns true at the first shop row with Visible 1 whose BuffShop price the diamond
		// balance covers, and false if no row passes.
		foreach (KeyValuePair<int, Table.Sheet.Shop.Item> a in Singleton<Table.Manager>.Inst.Data.pShop.Items)
		{
			if (a.Value.Visible == 1)
			{
				int nPricecost = Global.Manager.UI.Data.BuffShop[a.Value.ID].GetPrice();
				if (Global.Data.User.Assets[ASSET.DIAMOND].CheckCost(nPricecost))
				{
					return true;
				}
			}
		}
		return false;
	}
}
