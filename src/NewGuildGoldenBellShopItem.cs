/*
 * Draws one golden-bell shop entry and animates its purchase. Init caches nodes and wires events
 * on first use and copies the table row. SetData then checks the guild bell map: a non-empty
 * member id for this index shows the buyer, and otherwise the item is shown with a buy or locked
 * button. Refresh(true) plays the box scale tween, whose finish starts the position tween and a
 * coroutine. After 1.5 seconds that coroutine plays the parent's open effect, resets both tweens
 * and the box position, and redraws through SetData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;
using System;
using UnityNode = App.UI.UnityNode;
using App.Net;
using App.Enum;
using static Global;

public class NewGuildGoldenBellShopItem : MonoBehaviour
{
	public GameObject BuyBellGrp;
	public GameObject InfoGrp;

	int BoxID;
	string itemName;
	/// <summary>
	/// Table index that the parent's RefreshBuyItem matches against.
	/// </summary>
	public int itemIndex;

	Dictionary<string, UnityNode> nodes;
	FruitShop.Item item;
	NewGuildGoldenBellShop parent;

	/// <summary>
	/// Rest position of the box, restored after the purchase animation; set to (0, 100, 0) in Init.
	/// </summary>
	Vector3 boxPos;

	public void Init(NewGuildGoldenBellShop parent, FruitShop.Item item)
	{
		if (nodes == null)
		{
			nodes = Manager.UI.Util.GetAllChild (transform);
			SetEvent ();
		}
		this.parent = parent;
		this.item = item;
		BoxID = item.BoxID;
		itemName = Manager.UI.Util.UIText(item.Name);
		itemIndex = item.Index;
		boxPos = new Vector3(0f, 100f, 0f);
		SetData ();
	}

	public void Refresh(bool isBuyItem = false)
	{
		if (isBuyItem)
		{
			// The handler is added again because PlayFruitsEffect clears the scale tween's
			// onFinished list after each run, including the handler SetEvent added.
			nodes["SPBoxIcon"].GameObject.GetComponent<TweenScale>().AddOnFinished(onFinishFruitScale);
			nodes["SPBoxIcon"].GameObject.GetComponent<TweenScale>().PlayForward();
			return;
		}

		SetData ();
	}

	private void SetData()
	{
		bool isBuyFruit = false;
		// A missing key and an empty value both count as not bought.
		if (Data.Guild.Data.bell.ContainsKey(item.Index) && !string.IsNullOrEmpty(Data.Guild.Data.bell[item.Index]))
		{
			isBuyFruit = true;
		}

		if (isBuyFruit == false)
		{
			SetItem ();
		}
		else
		{
			SetBuyBell();
		}
	}

	private void SetItem()
	{
		BuyBellGrp.SetActive(false);
		InfoGrp.SetActive(true);

		ArmsBoxDesc.Item boxDesc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc [BoxID];

		UILabel title = nodes ["LBTitle"].Label;
		UISprite box = nodes ["SPBoxIcon"].Sprite;
		UILabel desc = nodes ["LBDesc"].Label;

		title.text = Manager.UI.Util.UIText (item.Name);
		box.atlas = Manager.UI.Data.AtlasPool.Get (boxDesc.Icon_Atlas);
		box.spriteName = boxDesc.Icon_Sprite;
		desc.text = item.Desc;
		
		// 직위별 구매 오픈
		if(Data.User.PartyLv < item.Partylevel)
		{
			// Below the item's required party level, the buy button is unhooked and swapped for
			// the locked button.
			UIEventListener.Get (nodes["GOBuyBtnGrp"].GameObject).onClick = null;
			nodes["GOBuyBtnGrp"].GameObject.SetActive(false);
			nodes["GOCantBuyBtnGrp"].GameObject.SetActive(true);
		}
		else
		{
			UIEventListener.Get (nodes["GOBuyBtnGrp"].GameObject).onClick = ClickBuyBtn;
			nodes["GOBuyBtnGrp"].GameObject.SetActive(true);
			nodes["GOCantBuyBtnGrp"].GameObject.SetActive(false);
		}
		
		foreach (KeyValuePair<string, string> pair in Data.Guild.Data.bell)
		{
			// If the user's GuildUUID already appears as any bell value, this item is locked too,
			// overriding the party-level result.
			if (pair.Value == Data.User.GuildUUID)
			{
				UIEventListener.Get (nodes["GOBuyBtnGrp"].GameObject).onClick = null;
				nodes["GOBuyBtnGrp"].GameObject.SetActive(false);
				nodes["GOCantBuyBtnGrp"].GameObject.SetActive(true);
				break;
			}
		}

		nodes["SPBoxIcon"].GameObject.SetActive(true);

	}

	private void SetBuyBell()
	{
		ArmsBoxDesc.Item boxDesc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc [BoxID];

		// The bell value is the buyer's member id, used to look up their nickname and party level
		// in the join list.
		string nick = Data.Guild.Data.joins.getNick(Data.Guild.Data.bell[item.Index]);
		int lv = Data.Guild.Data.joins.getPartyLevel(Data.Guild.Data.bell[item.Index]);
		string text = Manager.UI.Util.UIText ("UI_GUILD_097");
		nodes["SPPlayerIcon"].Sprite.spriteName = Manager.UI.Data.GetAccountIcon(lv);
		nodes["LBPlayerLevel"].Label.text = lv.ToString();
		nodes["LBPlayerName"].Label.text = nick;
		nodes["LBBuyDesc"].Label.text = string.Format(text, itemName);

		BuyBellGrp.SetActive(true);
		InfoGrp.SetActive(false);

		nodes["SPBoxIcon"].GameObject.SetActive(true);
		// The buy button is unhooked because the item already has a buyer.
		UIEventListener.Get (nodes["GOBuyBtnGrp"].GameObject).onClick = null;
	}

	// 이벤트 생성
	private void SetEvent()
	{
		UIEventListener.Get (nodes["GOBuyBtnGrp"].GameObject).onClick = ClickBuyBtn;
		// First registration of the finish handler; later ones come from Refresh(true).
		nodes["SPBoxIcon"].GameObject.GetComponent<TweenScale>().AddOnFinished(onFinishFruitScale);
	}
	
	private void ClickBuyBtn (GameObject go)
	{
		// Opens the purchase panel with the item index and 2; the master shop item opens the same
		// panel with 1.
		Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GOLDEN_BELL_SHOP_PANEL, new object[] { item.Index, 2 });
	}

	private void onFinishFruitScale()
	{
		nodes["SPBoxIcon"].GameObject.GetComponent<TweenPosition>().PlayForward();
		StartCoroutine(PlayFruitsEffect());
	}

	IEnumerator PlayFruitsEffect()
	{
		yield return new WaitForSeconds(1.5f);
		
		parent.PlayEffectFruitOpen(nodes["GOFruitEff"].transform.position);
		nodes["SPBoxIcon"].GameObject.SetActive(false);
		// onFinished is cleared before the tweens are reversed and reset, so they don't re-enter
		// onFinishFruitScale.
		nodes["SPBoxIcon"].GameObject.GetComponent<TweenScale>().onFinished.Clear();
		nodes["SPBoxIcon"].GameObject.GetComponent<TweenScale>().PlayReverse();
		nodes["SPBoxIcon"].GameObject.GetComponent<TweenScale>().ResetToBeginning();
		nodes["SPBoxIcon"].GameObject.GetComponent<TweenPosition>().PlayReverse();
		nodes["SPBoxIcon"].GameObject.GetComponent<TweenPosition>().ResetToBeginning();
		nodes["SPBoxIcon"].GameObject.GetComponent<TweenPosition>().enabled = false;
		nodes["SPBoxIcon"].transform.localPosition = boxPos;
		SetData();
	}
}
