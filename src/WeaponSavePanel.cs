/*
 * Manages saved weapon decks: three numbered slots, plus two special slots keyed by the ELEMENT_TS
 * and EVENT_TOUR indices. Init calls SetData every time, which wires the buttons, applies the slot
 * covers and writes the deck names. Saving sends a DeckSave request through ApiTrans, and the
 * result callback stores the deck with AddDeck and then calls SetData again. Loading applies each
 * stored character-to-weapon pair and tells the panel manager to update selection and the equip
 * mark.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using App.UI;
using App.Net;

public class WeaponSavePanel : TSBasePanel
{
	Dictionary<string, UnityNode> nodes = null;
	/// <summary>
	/// Number of numbered slots, which are named 1 to this count in the node names.
	/// </summary>
	int isSlotCnt = 3;
	
	public WeaponSavePanel()
	{
	}
	
	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

		if (nodes == null)
		{
			// initialize nodes
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
		}
		// Runs on every Init, so covers and names follow the current deck state each time the
		// panel opens.
		SetData();
	}

	// 버튼 이벤트 설정
	void SetData()
	{
		SetEvent();
		SetActiveBtn();
		SetDeckName();
	}

	// 버튼 설정
	void SetActiveBtn()
	{
		// Every cover is hidden first, so only the checks below decide which ones show.
		nodes["GOSlot2Cover"].GameObject.SetActive(false);
		nodes["GOSlot3Cover"].GameObject.SetActive(false);

		nodes["GOSlot1LoadCover"].GameObject.SetActive(false);
		nodes["GOSlot2LoadCover"].GameObject.SetActive(false);
		nodes["GOSlot3LoadCover"].GameObject.SetActive(false);
		nodes["GOSlot" + ((int)App.Enum.WP_DECK_INDEX.ELEMENT_TS) + "LoadCover"].GameObject.SetActive(false);
		nodes["GOSlot" + ((int)App.Enum.WP_DECK_INDEX.EVENT_TOUR)+ "LoadCover"].GameObject.SetActive(false);

		// For slot idx, the load cover shows when deck idx is not usable, and the save cover shows
		// when the previous deck (i) is not usable. For example, if deck 1 is usable and deck 2 is
		// not, slot 2 shows only its load cover, and slot 3 shows both covers.
		for (int i=0;i<isSlotCnt;i++)
		{
			int idx = i + 1;

			string scBtn = "GOSlot" + idx + "Cover";
			nodes[scBtn].GameObject.SetActive(false);
			if (!Global.Data.User.IsAbleUseDeck(idx))
			{
				string lcBtn = "GOSlot" + idx + "LoadCover";
				nodes[lcBtn].GameObject.SetActive(true);
			}
			if (i > 0)
			{
				if (!Global.Data.User.IsAbleUseDeck(i))
				{
					nodes[scBtn].GameObject.SetActive(true);
				}
			}
		}

		// The special slots use their load cover to mark that nothing is stored under their index.
		if (!Global.Data.User.Decks.ContainsKey((int)App.Enum.WP_DECK_INDEX.ELEMENT_TS))
		{
			nodes["GOSlot" + ((int)App.Enum.WP_DECK_INDEX.ELEMENT_TS) + "LoadCover"].GameObject.SetActive(true);
		}

		if (!Global.Data.User.Decks.ContainsKey((int)App.Enum.WP_DECK_INDEX.EVENT_TOUR))
		{
			nodes["GOSlot" + ((int)App.Enum.WP_DECK_INDEX.EVENT_TOUR) + "LoadCover"].GameObject.SetActive(true);
		}
	}

	// 덱 이름 설정
	void SetDeckName()
	{
		for (int i=0;i<isSlotCnt;i++)
		{
			int idx = i + 1;
			string nameSlot = "LBSlot" + idx + "Name";

			// From the third slot on, the method stops at the first missing deck i - 1 and leaves
			// the remaining labels as they were. For example, at i = 2 it checks deck 1.
			if (i > 1)
			{
				if (!Global.Data.User.Decks.ContainsKey(i - 1))
				{
					return;
				}
			}
			if (Global.Data.User.Decks.ContainsKey(idx))
			{
				// An empty stored name is shown as the default label text.
				nodes[nameSlot].Label.text = Global.Data.User.Decks[idx].name == string.Empty ? Global.Manager.UI.Util.UIText("UI_SaveDeck_003") : Global.Data.User.Decks[idx].name;
			}
			else
			{
				nodes[nameSlot].Label.text  = Global.Manager.UI.Util.UIText("UI_SaveDeck_003");
			}
		}
	}

	#region 버튼 이벤트

	// 덱 이름 설정 1
	public void SaveDeck1Enter()
	{
		string nameStr = nodes["GOSlot1NameInput"].transform.GetComponent<UIInput>().value;
		// Empty input is ignored; otherwise the field is cleared before the request is sent.
		if (nameStr.Length < 1)
		{
			return;
		}
		nodes["GOSlot1NameInput"].transform.GetComponent<UIInput>().value = string.Empty;

		SaveDeakName(nameStr, (int)App.Enum.WP_DECK_INDEX.ELEMENT_ONE);
	}
	// 덱 이름 설정 2
	public void SaveDeck2Enter()
	{
		string nameStr = nodes["GOSlot2NameInput"].transform.GetComponent<UIInput>().value;
		if (nameStr.Length < 1)
		{
			return;
		}
		nodes["GOSlot2NameInput"].transform.GetComponent<UIInput>().value = string.Empty;

		SaveDeakName(nameStr, (int)App.Enum.WP_DECK_INDEX.ELEMENT_TWO);
	}
	// 덱 이름 설정 3
	public void SaveDeck3Enter()
	{
		string nameStr = nodes["GOSlot3NameInput"].transform.GetComponent<UIInput>().value;
		if (nameStr.Length < 1)
		{
			return;
		}
		nodes["GOSlot3NameInput"].transform.GetComponent<UIInput>().value = string.Empty;

		SaveDeakName(nameStr, (int)App.Enum.WP_DECK_INDEX.ELEMENT_THR);
	}

	// 덱 이름 저장
	void SaveDeakName(string name, int idx)
	{
		DeckSave.Req reqParam = new DeckSave.Req();
		reqParam.idx = idx;
		reqParam.name = name;
		// A rename keeps the slot's current weapon items; a slot with no deck sends the items of a
		// new Deck.
		if (Global.Data.User.Decks.ContainsKey(idx))
		{
			reqParam.items = Global.Data.User.Decks[idx].items;
		}
		else
		{
			Deck temp = new Deck();
			reqParam.items = temp.items;
		}
		
		Core.Utils.Singleton<ApiTrans>.Inst.PushSync(reqParam, SaveNameOnReq);
	}

	// 덱 이름 저장 결과 처리
	void SaveNameOnReq(string result, string reply, ReqBase reqBase)
	{
		// On failure, the result string is used as the text key for the popup body, and nothing is
		// stored.
		if (result != "success")
		{
			Global.Manager.UI.Panel.ShowPanel(
				App.Enum.UI_PANEL.POPUP_PANEL,
				new object[]{
					Global.Manager.UI.Util.UIText("UI_ETC_140"),
					Global.Manager.UI.Util.UIText(result)
				}
			);

			return;
		}
		else
		{
			// The stored deck is rebuilt from the request that was sent, not from the reply.
			var param = (DeckSave.Req)reqBase;

			Deck tempDeck = new Deck();
			tempDeck.name = param.name;
			tempDeck.items = param.items;

			Global.Data.User.AddDeck(param.idx, tempDeck);
		
			// 저장된 덱 Name설정!!
			SetData();
		}
	}
	#endregion

	// 덱 저장
	void SaveDecks(int idx)
	{
		// 저장할 덱 정보 취합
		Dictionary<string, Character>.Enumerator e = Global.Data.User.CharacterInven.GetEnumerator();
		string n = string.Empty;
		Deck deck = new Deck();

		if (Global.Data.User.Decks.ContainsKey(idx))
		{
			n = Global.Data.User.Decks[idx].name;
		}

		while (e.MoveNext())
		{
			var chr = e.Current.Value;
			deck.items.Add(chr.idx, chr.weapon);
		}

		// 서버에 덱 정보 저장
		DeckSave.Req reqParam = new DeckSave.Req();
		reqParam.idx = idx;
		reqParam.items = deck.items;
		reqParam.name = n;
		
		Core.Utils.Singleton<ApiTrans>.Inst.PushSync(reqParam, SaveDeckOnReq);
	}

	// 덱 저장 결과 처리
	void SaveDeckOnReq(string result, string reply, ReqBase reqBase)
	{
		if (result != "success")
		{
			Global.Manager.UI.Panel.ShowPanel(
				App.Enum.UI_PANEL.POPUP_PANEL,
				new object[]{
					Global.Manager.UI.Util.UIText("UI_ETC_140"),
					Global.Manager.UI.Util.UIText(result)
				}
			);

			return;
		}
		else
		{
			var param = (DeckSave.Req)reqBase;

			Deck tempDeck = new Deck();
			tempDeck.name = param.name;
			tempDeck.items = param.items;

			// The toast shows "-" for an unnamed deck, and fixed text for the two special slots in
			// place of any stored name.
			string strDeckName = tempDeck.name == string.Empty ? "-" : tempDeck.name;
			if (param.idx == (int)App.Enum.WP_DECK_INDEX.ELEMENT_TS)
			{
				strDeckName = Global.Manager.UI.Util.UIText("UI_SaveDeck_009");
			}
			else if (param.idx == (int)App.Enum.WP_DECK_INDEX.EVENT_TOUR)
			{
				strDeckName = Global.Manager.UI.Util.UIText("UI_SaveDeck_013");
			}
			Global.Data.User.AddDeck(param.idx, tempDeck);
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SHORT_TIME_PANEL, new object[]{
				string.Format(Global.Manager.UI.Util.UIText("UI_SaveDeck_007"), strDeckName)
			});

			// 저장된 덱 Name설정!!
			SetData();
		}
	}


	// 덱 불러오기
	void LoadDeck(int idx)
	{
		// A slot with no stored deck does nothing and shows no toast.
		if (!Global.Data.User.Decks.ContainsKey(idx))
		{
			return;
		}
		Deck temp = Global.Data.User.Decks[idx];
		Dictionary<string, int>.Enumerator e = temp.items.GetEnumerator();
		while (e.MoveNext())
		{
			// Convert.ToInt32 throws FormatException when a key is not numeric text.
			int charIdx = Convert.ToInt32(e.Current.Key);

			int weaponIdx = e.Current.Value;
			// The weapon is set on the unit data first, and then the panel manager is told to
			// update selection and the equip mark.
			Global.Manager.UI.Data.Unit[charIdx].Base.SetWeapon(weaponIdx);
			Global.Manager.UI.Panel.UnselectWeapon(weaponIdx);
			Global.Manager.UI.Panel.EquipWeapon(weaponIdx);
		}

		string strDeckName = temp.name == string.Empty ? "-" : temp.name;
		if (idx == (int)App.Enum.WP_DECK_INDEX.ELEMENT_TS)
		{
			strDeckName = Global.Manager.UI.Util.UIText("UI_SaveDeck_009");
		}
		else if (idx == (int)App.Enum.WP_DECK_INDEX.EVENT_TOUR)
		{
			strDeckName = Global.Manager.UI.Util.UIText("UI_SaveDeck_013");
		}
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SHORT_TIME_PANEL, new object[]{
			string.Format(Global.Manager.UI.Util.UIText("UI_SaveDeck_011"), strDeckName)
		});
	}

	#region 버튼 이벤트
	void SetEvent()
	{
		// For each numbered slot, the save handler and name input are enabled. The load handler is
		// wired only while the deck is usable, and the first unusable slot ends the loop, so later
		// slots get no handlers. For example, if deck 2 is unusable, slot 2 gets save and input
		// but no load, and slot 3 gets nothing.
		for (int i=0;i<isSlotCnt;i++)
		{
			int idx = i + 1;

			string sb = "GOSlot" + idx + "SaveBtn";
			string ni = "GOSlot" + idx + "NameInput";

			// Assigning onClick replaces the previous delegate, so calling this again from SetData
			// does not stack handlers.
			UIEventListener.Get(nodes[sb].GameObject).onClick = ClickSaveBtn;
			nodes[ni].transform.GetComponent<BoxCollider>().enabled = true;

			if (Global.Data.User.IsAbleUseDeck(idx))
			{
				string lb = "GOSlot" + idx + "LoadBtn";
				UIEventListener.Get(nodes[lb].GameObject).onClick = ClickLoadBtn;
			}
			else
			{
				break;
			}
		}
		// The special slots get a load handler only when a deck exists under their index, but
		// their save buttons are always wired.
		if (Global.Data.User.Decks.ContainsKey((int)App.Enum.WP_DECK_INDEX.ELEMENT_TS))
		{
			UIEventListener.Get(nodes["GOSlot" + ((int)App.Enum.WP_DECK_INDEX.ELEMENT_TS) + "LoadBtn"].GameObject).onClick = ClickLoadBtn;
		}
		if (Global.Data.User.Decks.ContainsKey((int)App.Enum.WP_DECK_INDEX.EVENT_TOUR))
		{
			UIEventListener.Get(nodes["GOSlot" + ((int)App.Enum.WP_DECK_INDEX.EVENT_TOUR) + "LoadBtn"].GameObject).onClick = ClickLoadBtn;
		}
		UIEventListener.Get(nodes["GOSlot" + ((int)App.Enum.WP_DECK_INDEX.ELEMENT_TS) + "SaveBtn"].GameObject).onClick = ClickSaveBtn;
		UIEventListener.Get(nodes["GOSlot" + ((int)App.Enum.WP_DECK_INDEX.EVENT_TOUR) + "SaveBtn"].GameObject).onClick = ClickSaveBtn;
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GOInfoBtn"].GameObject).onClick = ClickInfoBtn;
	}

	void ClickSaveBtn(GameObject go)
	{
		// Dispatches on the clicked object's name; any name not listed here does nothing.
		switch (go.name)
		{
		case "GOSlot1SaveBtn":
			SaveDecks((int)App.Enum.WP_DECK_INDEX.ELEMENT_ONE);
			break;
		case "GOSlot2SaveBtn":
			SaveDecks((int)App.Enum.WP_DECK_INDEX.ELEMENT_TWO);
			break;
		case "GOSlot3SaveBtn":
			SaveDecks((int)App.Enum.WP_DECK_INDEX.ELEMENT_THR);
			break;

		case "GOSlot1001SaveBtn":
			SaveDecks((int)App.Enum.WP_DECK_INDEX.ELEMENT_TS);
			break;
		case "GOSlot2001SaveBtn":
			SaveDecks((int)App.Enum.WP_DECK_INDEX.EVENT_TOUR);
			break;
		}
	}

	void ClickLoadBtn(GameObject go)
	{
		switch (go.name)
		{
		case "GOSlot1LoadBtn":
			LoadDeck((int)App.Enum.WP_DECK_INDEX.ELEMENT_ONE);
			break;
		case "GOSlot2LoadBtn":
			LoadDeck((int)App.Enum.WP_DECK_INDEX.ELEMENT_TWO);
			break;
		case "GOSlot3LoadBtn":
			LoadDeck((int)App.Enum.WP_DECK_INDEX.ELEMENT_THR);
			break;

		case "GOSlot1001LoadBtn":
			LoadDeck((int)App.Enum.WP_DECK_INDEX.ELEMENT_TS);
			break;
		case "GOSlot2001LoadBtn":
			LoadDeck((int)App.Enum.WP_DECK_INDEX.EVENT_TOUR);
			break;
		}
	}

	void ClickInfoBtn(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.WEAPON_SAVE_INFO_PANEL);
	}
	#endregion
}
