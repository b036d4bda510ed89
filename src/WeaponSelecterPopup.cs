/*
 * Drives a pop-up deck selector on the weapon screen. Awake calls Init, which caches the child
 * nodes once, wires the open and close buttons, and resets the view to closed with only the open
 * button showing. Opening shows one of the two close buttons and a select button for each numbered
 * deck 1 to 3 that exists. Clicking a select button applies that deck's weapons, shows a toast and
 * closes the selector.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using App.UI;
using App.Net;

public class WeaponSelecterPopup : MonoBehaviour 
{
	Dictionary<string, UnityNode> nodes = null;
	/// <summary>
	/// Two UI text keys that CRLoopDesc alternates between.
	/// </summary>
	List<string> DeckDesc = new List<string> () { "UI_SaveDeck_013", "UI_SaveDeck_014" };

	public void Awake()
	{
		Init();
	}

	public void Init()
	{
		if (nodes == null)
		{
			// initialize nodes
			nodes = Global.Manager.UI.Util.GetAllChild(transform);

			// set btn events
			SetWpSelectEvent();
		}
		SetData();
	}

	void SetData()
	{
		// 덱 버튼 꺼진 상태로 초기화
		nodes["GOAbleBtn"].GameObject.SetActive(false);
		nodes["GODisableBtn"].GameObject.SetActive(false);
		
		nodes["GOWPSelectGrp"].GameObject.SetActive(false);
		nodes["GOWPSelectOpenBtn"].GameObject.SetActive(true);
	}

	void SetActiveSelecter()
	{
		nodes["GOAbleBtn"].GameObject.SetActive(false);
		nodes["GODisableBtn"].GameObject.SetActive(false);

		// Which close button shows depends on whether deck 1 is usable; both buttons close the
		// selector.
		if (Global.Data.User.IsAbleUseDeck(1))
		{
			nodes["GODisableBtn"].GameObject.SetActive(true);
		}
		else
		{
			nodes["GOAbleBtn"].GameObject.SetActive(true);
		}
	}

	void SetActiveItem()
	{
		nodes["GOWPSelectGrp"].GameObject.SetActive(true);

		int count = Global.Data.User.Decks.Count;

		// Slots 1 to 3 match the numbered deck indices; a slot with no stored deck has its button
		// hidden.
		for (int i=1;i<4;i++)
		{

			string sb = "GOSelect" + i + "Btn";
			string ln = "LBSelect" + i + "Name";

			if (Global.Data.User.Decks.ContainsKey(i))
			{
				UIEventListener.Get(nodes[sb].GameObject).onClick = ClickWPSelectBtn;
				// Unnamed decks are labelled "-".
				string lb	= Global.Data.User.Decks[i].name == string.Empty ? "-" : Global.Data.User.Decks[i].name;
				nodes[ln].Label.text = lb;
				nodes[sb].GameObject.SetActive(true);
			}
			else
			{
				nodes[sb].GameObject.SetActive(false);
			}
		}
	}

	void SetPosition(float x, float y)
	{
	}

	void SetWpSelectEvent()
	{
		UIEventListener.Get(nodes["GOWPSelectOpenBtn"].GameObject).onClick = ClickWPSelectOpen;
		UIEventListener.Get(nodes["GOAbleBtn"].GameObject).onClick = ClickCloseSelecterBtn;
		UIEventListener.Get(nodes["GODisableBtn"].GameObject).onClick = ClickCloseSelecterBtn;
	}

	#region 버튼 이벤트
	void ClickWPSelectOpen(GameObject go)
	{
		SetActiveSelecter();
		SetActiveItem();
	}

	void ClickCloseSelecterBtn(GameObject go)
	{
		nodes["GOAbleBtn"].GameObject.SetActive(false);
		nodes["GODisableBtn"].GameObject.SetActive(false);
		
		nodes["GOWPSelectGrp"].GameObject.SetActive(false);
	}
	#endregion

	void LoadDeck(int idx)
	{
		// There is no key check here; callers reach this only through buttons that SetActiveItem
		// shows for decks that exist.
		Deck temp = Global.Data.User.Decks[idx];
		Dictionary<string, int>.Enumerator e = temp.items.GetEnumerator();
		while (e.MoveNext())
		{
			int charIdx = Convert.ToInt32(e.Current.Key);

			int weaponIdx = e.Current.Value;
			Global.Manager.UI.Data.Unit[charIdx].Base.SetWeapon(weaponIdx);
			Global.Manager.UI.Panel.UnselectWeapon(weaponIdx);
			Global.Manager.UI.Panel.EquipWeapon(weaponIdx);
		}

		string strDeckName = temp.name == string.Empty ? "-" : temp.name;
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SHORT_TIME_PANEL, new object[]{
			string.Format(Global.Manager.UI.Util.UIText("UI_SaveDeck_011"), strDeckName)
		});
		// Passes null because the close handler ignores its argument.
		ClickCloseSelecterBtn(null);
	}

	#region 버튼 이벤트
	void ClickWPSelectBtn(GameObject go)
	{
		switch (go.name)
		{
		case "GOSelect1Btn":
			LoadDeck((int)App.Enum.WP_DECK_INDEX.ELEMENT_ONE);
			break;
		case "GOSelect2Btn":
			LoadDeck((int)App.Enum.WP_DECK_INDEX.ELEMENT_TWO);
			break;
		case "GOSelect3Btn":
			LoadDeck((int)App.Enum.WP_DECK_INDEX.ELEMENT_THR);
			break;
		}
	}
	#endregion

	System.Collections.IEnumerator CRLoopDesc()
	{
		// Loops forever, alternating between the two keys every 1.5 seconds, so it runs until its
		// coroutine is stopped or the object is destroyed.
		for (int i=0;;i++)
		{
			nodes["LBDeckDesc"].Label.text = Global.Manager.UI.Util.UIText(DeckDesc[i % 2]);
			yield return new WaitForSeconds(1.5f);
		}
	}
}
