/*
 * Shows the list of possible rewards in one fixed reward box. On every Init it hides all ten
 * reward slots under the item grid, reads box 5238 from the arms box table and fills one slot per
 * entry in table order. Each slot's name, amount-and-chance label and icon are chosen by the
 * entry's reward type, and arms entries are further styled by rarity. Child-node lookup and the
 * close-button handler are set up only on the first Init, so a reused panel does not stack
 * handlers.
 */
using App.UI;
using Core.Utils;
using Core.BigInt;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventRPSRewardListPanel : TSBasePanel
{
	public GameObject goBtnClose;

	public GameObject goItemGrid;

	/// <summary>
	/// Name-to-node map of the main panel's children; it is null until the first Init, and that
	/// null check is what gates the one-time setup.
	/// </summary>
	private Dictionary<string, UnityNode> nodes;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
			this.SetEvent();
		}
		base.Init(panel, data);
		// SetData runs after base.Init on every call, so the list is rebuilt each time the panel
		// is opened.
		this.SetData();
	}

	private void SetEvent()
	{
		UIEventListener.Get(this.goBtnClose).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
	}

	private void SetData()
	{
		// Hides every slot first, so slots left over from an earlier fill stay hidden when this
		// box has fewer entries; a null box leaves the whole grid hidden.
		this.ClearRewardItem();
		List<Table.Sheet.ArmsBox.Item> box = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(5238);
		if (box == null)
		{
			return;
		}
		using (List<Table.Sheet.ArmsBox.Item>.Enumerator enumerator = box.GetEnumerator())
		{
			// Slot names are one-based, so the first table entry goes to Reward_1, the second to
			// Reward_2, and so on.
			int num = 1;
			while (enumerator.MoveNext())
			{
				Table.Sheet.ArmsBox.Item current = enumerator.Current;
				this.SetRewardItemData(num, current);
				num++;
			}
		}
	}

	private void ClearRewardItem()
	{
		// Covers Reward_1 through Reward_10.
		for (int i = 1; i < 11; i++)
		{
			this.goItemGrid.transform.Find("Reward_" + i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills slot Reward_nIndex from one box entry and activates it; REWARD_TYPE values without a
	/// case below leave the slot active with whatever its labels and icon already hold.
	/// </summary>
	private void SetRewardItemData(int nIndex, Table.Sheet.ArmsBox.Item item)
	{
		GameObject gameObject = this.goItemGrid.transform.Find("Reward_" + nIndex).gameObject;
		UILabel component = gameObject.transform.Find("ItemName").GetComponent<UILabel>();
		UILabel component2 = gameObject.transform.Find("ItemCount").GetComponent<UILabel>();
		UISprite component3 = gameObject.transform.Find("ItemIcon").GetComponent<UISprite>();
		gameObject.SetActive(true);
		// Ratio is stored in hundredths of a percent: a Ratio of 250 gives 2.5, shown as "2.5%" on
		// the line under the amount.
		float num = (float)item.Ratio / 100f;
		switch ((App.Enum.REWARD_TYPE)item.EventType)
		{
		case App.Enum.REWARD_TYPE.STONE:
		{
			// Stone, gold and karma amounts go through BigInteger.ToDisplay for formatting, while
			// diamonds and dungeon tickets print the raw integers.
			BigInteger bigInteger = new BigInteger((long)item.RewardCount_Min);
			BigInteger bigInteger2 = new BigInteger((long)item.RewardCount_Max);
			component.text = Global.Manager.UI.Util.UIText("UI_ETC_056");
			component2.text = bigInteger.ToDisplay(false) + " ~ " + bigInteger2.ToDisplay(false) + "\n" + num.ToString() + "%";
			component3.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewShopAtlas");
			component3.spriteName = "icon_Stone_02";
			break;
		}
		case App.Enum.REWARD_TYPE.ARMS:
		{
			string str = string.Empty;
			string empty = string.Empty;
			string spriteName = string.Empty;
			// Rarity picks a colour prefix, a grade-name text key and a box sprite; rarity 1 gets
			// no colour prefix, and rarities 5 and 6 share the same sprite.
			switch (item.Rarity)
			{
			case 1:
				str = "UI_ArmGradeName_001_02";
				spriteName = "Event_1_Rarity_5_Box";
				break;
			case 2:
				empty += "[00FF0CFF]";
				str = "UI_ArmGradeName_002_02";
				spriteName = "Event_1_Rarity_4_Box";
				break;
			case 3:
				empty += "[00DFFFFF]";
				str = "UI_ArmGradeName_003_02";
				spriteName = "Event_1_Rarity_3_Box";
				break;
			case 4:
				empty += "[FF7FF6FF]";
				str = "UI_ArmGradeName_004_02";
				spriteName = "Event_1_Rarity_2_Box";
				break;
			case 5:
				empty += "[FF361FFF]";
				str = "UI_ArmGradeName_005_02";
				spriteName = "Event_1_Rarity_1_Box";
				break;
			case 6:
				empty += "[FFA96AFF]";
				str = "UI_ArmGradeName_006_02";
				spriteName = "Event_1_Rarity_1_Box";
				break;
			}
			// The name reads as the colour markup followed by the grade name in square brackets,
			// for example rarity 2 gives its colour tag, then "[", the grade-2 name and "] ".
			component.text = string.Concat(new string[]
			{
				empty,
				"[",
				Singleton<Table.Manager>.Inst.Data.pUIText.Items[str].Text,
				"] "
			});
			// Arms show a single count, the maximum, instead of a min-max range.
			component2.text = "x " + item.RewardCount_Max.ToString() + "\n" + num.ToString() + "%";
			component3.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewShopBMAtlas");
			component3.spriteName = spriteName;
			break;
		}
		case App.Enum.REWARD_TYPE.DIAMOND:
			component.text = Global.Manager.UI.Util.UIText("UI_ETC_057");
			component2.text = item.RewardCount_Min.ToString() + " ~ " + item.RewardCount_Max.ToString() + "\n" + num.ToString() + "%";
			component3.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewShopAtlas");
			component3.spriteName = "icon_dia_02";
			break;
		case App.Enum.REWARD_TYPE.GOLD:
		{
			BigInteger bigInteger3 = new BigInteger((long)item.RewardCount_Min);
			BigInteger bigInteger4 = new BigInteger((long)item.RewardCount_Max);
			component.text = Global.Manager.UI.Util.UIText("UI_ETC_271");
			component2.text = bigInteger3.ToDisplay(false) + " ~ " + bigInteger4.ToDisplay(false) + "\n" + num.ToString() + "%";
			component3.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewShopAtlas");
			component3.spriteName = "icon_Gold_02";
			break;
		}
		case App.Enum.REWARD_TYPE.DUNGEON_TICKET:
			component.text = Global.Manager.UI.Util.UIText("UI_ETC_078");
			component2.text = item.RewardCount_Min.ToString() + " ~ " + item.RewardCount_Max.ToString() + "\n" + num.ToString() + "%";
			component3.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewShopAtlas");
			component3.spriteName = "icon_Dungeonkey_02";
			break;
		case App.Enum.REWARD_TYPE.KARMA:
		{
			BigInteger bigInteger5 = new BigInteger((long)item.RewardCount_Min);
			BigInteger bigInteger6 = new BigInteger((long)item.RewardCount_Max);
			component.text = Global.Manager.UI.Util.UIText("UI_ETC_015");
			component2.text = bigInteger5.ToDisplay(false) + " ~ " + bigInteger6.ToDisplay(false) + "\n" + num.ToString() + "%";
			component3.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewShopAtlas");
			component3.spriteName = "icon_Soul_02";
			break;
		}
		}
	}

	/// <summary>
	/// Only closes this panel; no event state is changed here.
	/// </summary>
	public override void ClickCloseBtn(GameObject go)
	{
		this.EndPanel();
	}
}
