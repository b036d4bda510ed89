/*
 * Draws one guild master shop entry: its box icon, bought/limit count, price, and a buy or locked
 * button. Init caches nodes and wires the click once, reads this item's purchase count from the
 * guild history, and finds the current user's join record. SetData and SetBtn draw from those
 * values, and Refresh re-reads only the count before redrawing.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;
using System;
using UnityNode = App.UI.UnityNode;
using App.Net;
using App.Enum;
using static Global;

public class NewGuildMasterShopItem : MonoBehaviour
{
	int BoxID;
	int buyCount;
	Table.Sheet.Shop.Item info;
	Dictionary<string, UnityNode> nodes;

	GuildShop.Item item;
	/// <summary>
	/// The user's entry in the guild join list, found by GuildUUID in Init; SetBtn reads its grade,
	/// and Refresh doesn't look it up again.
	/// </summary>
	Guild.Join myGuildInfo;

	public int itemIndex;

	public void Init(GuildShop.Item item)
	{
		if (nodes == null)
		{
			nodes = Manager.UI.Util.GetAllChild (transform);
			
			SetEvent ();
		}

		this.item = item;
		BoxID = item.BoxID;
		itemIndex = item.Index;
		buyCount = 0;


		// Without a history entry nothing has been bought yet, so the count stays 0.
		if (Data.Guild.Data.historys.ContainsKey(item.Index))
		{
			buyCount = Data.Guild.Data.historys[item.Index].BuyCount;
		}
		
		List<Guild.Join > joinList = Data.Guild.Data.joins;
		myGuildInfo = joinList.Find(delegate(Guild.Join x){ return x.uuid.Equals(Data.User.GuildUUID); } );

		SetData ();
		SetBtn ();
	}

	public void Refresh()
	{
		buyCount = 0;
		
		if (Data.Guild.Data.historys.ContainsKey(item.Index))
		{
			buyCount = Data.Guild.Data.historys[item.Index].BuyCount;
		}

		SetData ();
		SetBtn ();
	}

	private void SetEvent()
	{
		UIEventListener.Get (nodes["GOBuyBtnGrp"].GameObject).onClick = ClickBuyBtn;
	}

	private void ClickBuyBtn (GameObject go)
	{
		Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GOLDEN_BELL_SHOP_PANEL, new object[] { item.Index, 1 });
	}
	
	private void SetData()
	{
		ArmsBoxDesc.Item boxDesc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc [BoxID];
		UILabel title = nodes ["LBTitle"].Label;
		UISprite box = nodes ["SPBoxIcon"].Sprite;
		UILabel buyCnt = nodes ["LBBuyCount"].Label;
		UILabel desc = nodes ["LBDesc"].Label;

		title.text = Manager.UI.Util.UIText (item.Name);
		box.atlas = Manager.UI.Data.AtlasPool.Get (boxDesc.Icon_Atlas);
		box.spriteName = boxDesc.Icon_Sprite;
		// For example, 2 bought with SellCount 3 shows "2/3".
		buyCnt.text = string.Format("{0}/{1}", buyCount, item.SellCount);
		desc.text = item.Desc;
	}

	private void SetBtn()
	{
		GameObject buyBtnGrp = nodes ["GOBtnGrp"].transform.Find ("BuyBtnGrp").gameObject;
		GameObject cantBtnGrp = nodes ["GOBtnGrp"].transform.Find ("CantBuyBtnGrp").gameObject;

		GameObject diaIcon = nodes["GOBuyBtnGrp"].transform.Find("DiaIcon").gameObject;
		GameObject gpIcon = nodes["GOBuyBtnGrp"].transform.Find("GpIcon").gameObject;

		GameObject diaIconCant = nodes["GOCantBuyBtnGrp"].transform.Find("DiaIcon").gameObject;
		GameObject gpIconCant = nodes["GOCantBuyBtnGrp"].transform.Find("GpIcon").gameObject;

		// guildGold must parse as an int. Buying needs gold of at least Price_1 and buyCount below
		// SellCount, so with SellCount 3 a buyCount of 3 locks the button.
		bool isCanBuyFruit = int.Parse(Data.Guild.Data.guildGold) >= item.Price_1 ? true : false;
		bool isCanBuyCount = buyCount >= item.SellCount ? false : true;

		if (isCanBuyFruit && isCanBuyCount)
		{
			buyBtnGrp.SetActive(true);
			cantBtnGrp.SetActive(false);

			// Even when both conditions hold, only members with grade 1 or 2 get the buy button.
			if (myGuildInfo.grade != 1 && myGuildInfo.grade != 2)
			{
				buyBtnGrp.SetActive(false);
				cantBtnGrp.SetActive(true);
			}
		}
		else
		{
			buyBtnGrp.SetActive(false);
			cantBtnGrp.SetActive(true);
		}

		// SellType_1 2 shows the diamond icons and 3 the GP icons; any other value leaves both as
		// they were.
		if (item.SellType_1 == 2)
		{
			diaIcon.SetActive(true);
			gpIcon.SetActive(false);

			diaIconCant.SetActive(true);
			gpIconCant.SetActive(false);
		}
		else if (item.SellType_1 == 3)
		{
			diaIcon.SetActive(false);
			gpIcon.SetActive(true);

			diaIconCant.SetActive(false);
			gpIconCant.SetActive(true);
		}
		
		// Both buttons show the same price, formatted with group separators.
		nodes["LBCost"].Label.text = item.Price_1.ToString("n0");
		nodes["LBSoldOutCost"].Label.text = item.Price_1.ToString("n0");
	}
}
