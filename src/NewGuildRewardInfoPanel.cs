/*
 * Shows a guild reward info panel in one of four modes, taken from data[0] on Init or BOX_INFO
 * when data is null. The first Init caches the child nodes and wires the click handlers. Every
 * Init and every tab click then runs SetData, which sets the title, the tab highlight and the
 * content group for the current mode. nowDesc keeps the page index of the paged descriptions,
 * which is reset when a mode is shown and advanced by its description button. Candy mode reads the
 * guild's candy counts and the pCandyReward and pCandy_Sum_Reward tables to fill tier labels and
 * to mark the group reward reached.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;

public class NewGuildRewardInfoPanel : TSBasePanel
{
	public enum TYPE
	{
		CANDY_FIND_INFO = 0,
		BOX_INFO,
		CANDY_RANK,
		SHOP_INFO,
	}

	/// <summary>
	/// Filled on the first Init only; its null check decides whether one-time setup runs.
	/// </summary>
	private Dictionary<string, UnityNode> nodes;

	TYPE nowType;

	/// <summary>
	/// Key 1 holds the current index into mimicDesc and key 3 the current index into shopInfoDesc.
	/// Each key only exists after its mode has been shown, so the matching Next handler must not
	/// run before that.
	/// </summary>
	Dictionary<int, int> nowDesc;
	List<string> mimicDesc = new List<string>()
	{
		"UI_GUILD_111",
		"UI_GUILD_112",
		"UI_GUILD_122",
		"UI_GUILD_113",
		"UI_GUILD_123",
		"UI_GUILD_114"
	};
	/// <summary>
	/// Read in pairs: an even index is a title key and the next index is its description key. The
	/// count must stay even, or SetShopInfoDesc would read one past the end.
	/// </summary>
	List<string> shopInfoDesc = new List<string>()
	{
		"UI_GUILD_INFO_GOLD_3",
		"UI_GUILD_INFO_GOLD_4",
		"UI_GUILD_INFO_GOLD_5",
		"UI_GUILD_INFO_GOLD_6"
	};

	GameObject mimicSpain;

	List<GameObject> prefabPool;
	EFUIWrapContent wrap;
	GameObject grid;

	/// <summary>
	/// Tab buttons reset by SetTapBtn before one is highlighted; there is no shop tab.
	/// </summary>
	string[] SwapBtnGrps = new string[]
	{
		"GOFindInfoBtn",
		"GOBoxInfoBtn",
		"GORankBtn"
	};

	List<App.Net.Guild.Join> nowItems;

	#region override
	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

		// Lookups and event wiring run once, so later Init calls only switch the mode and refresh.
		if (nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			grid = nodes["GOItemGrid"].GameObject;
			wrap = grid.GetComponent<EFUIWrapContent>();

			prefabPool = new List<GameObject>();

			//Init Desc
			nowDesc = new Dictionary<int, int>();

			//Set Event
			SetEvent();
		}

		if (data != null)
		{
			nowType = (TYPE)data[0];
		}
		else
		{
			nowType = TYPE.BOX_INFO;
		}

		SetData();
	}
	#endregion

	#region SET
	void SetData()
	{
		SetTitle();
		SetTapBtn();
		SetPanel();
	}

	void SetPanel()
	{
		// CANDY_RANK does no content setup, so the group visibility left by the previous mode
		// stays as it was.
		switch (nowType)
		{
			case TYPE.CANDY_FIND_INFO:
				SetCandyFindInfo();
				break;
			case TYPE.BOX_INFO:
				SetMimicInfo();
				break;
			case TYPE.CANDY_RANK:
				break;
			case TYPE.SHOP_INFO:
				SetShopInfo();
				break;
		}
	}

	void SetMimicInfo()
	{
		nodes["GOMimicInfoGrp"].GameObject.SetActive(true);
		nodes["GORewardInfoGrp"].GameObject.SetActive(false);
		nodes["GOCandyRankListGrp"].GameObject.SetActive(false);
		nodes["GOShopInfoGrp"].GameObject.SetActive(false);
		// Resets to the first page each time the mode is shown, and creates the key that NextDesc
		// increments.
		nowDesc[1] = 0;
		SetMimicDesc();
	}

	void SetCandyFindInfo()
	{
		nodes["GOMimicInfoGrp"].GameObject.SetActive(false);
		nodes["GORewardInfoGrp"].GameObject.SetActive(true);
		nodes["GOCandyRankListGrp"].GameObject.SetActive(false);
		nodes["GOShopInfoGrp"].GameObject.SetActive(false);

		SetRewardCandyTitle();
		SetRewardCandyDesc();
		SetGroupRewardInfo();
		SetCandyTotal();
		SetSelectGroupReward();
	}

	void SetShopInfo()
	{
		nodes["GOMimicInfoGrp"].GameObject.SetActive(false);
		nodes["GORewardInfoGrp"].GameObject.SetActive(false);
		nodes["GOCandyRankListGrp"].GameObject.SetActive(false);
		nodes["GOShopInfoGrp"].GameObject.SetActive(true);
		nowDesc[3] = 0;
		SetShopInfoDesc();
	}

	void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GOFindInfoBtn"].GameObject).onClick = ClickTopBtn;
		UIEventListener.Get(nodes["GOBoxInfoBtn"].GameObject).onClick = ClickTopBtn;
		UIEventListener.Get(nodes["GORankBtn"].GameObject).onClick = ClickTopBtn;
		UIEventListener.Get(nodes["GOMimicDescBtn"].GameObject).onClick = NextDesc;
		UIEventListener.Get(nodes["GOShopInfoDescBtn"].GameObject).onClick = NextShopDesc;
	}

	void SetTitle()
	{
		switch (nowType)
		{
			case TYPE.CANDY_FIND_INFO:
				nodes["LBTitle"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_040"].Text;
				break;
			case TYPE.BOX_INFO:
				nodes["LBTitle"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_035"].Text;
				break;
			case TYPE.CANDY_RANK:
				nodes["LBTitle"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_039"].Text;
				break;
			case TYPE.SHOP_INFO:
				nodes["LBTitle"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_139"].Text;
				break;
		}
	}

	void ClickTopBtn(GameObject go)
	{
		// Matches on the clicked object's name, so button names must equal these cases. Any other
		// name keeps nowType but still refreshes.
		switch (go.name)
		{
			case "GOFindInfoBtn":
				nowType = TYPE.CANDY_FIND_INFO;
				break;

			case "GOBoxInfoBtn":
				nowType = TYPE.BOX_INFO;
				break;

			case "GORankBtn":
				nowType = TYPE.CANDY_RANK;
				break;
		}

		SetData();
	}

	void SetTapBtn()
	{
		// Shop mode has no tab, so the highlights are left untouched.
		if (nowType == TYPE.SHOP_INFO)
		{
			return;
		}

		for (int i = 0; i < SwapBtnGrps.Length; i++)
		{
			nodes[SwapBtnGrps[i]].transform.Find("SelectedBg").gameObject.SetActive(false);
			nodes[SwapBtnGrps[i]].transform.Find("DeselectedBg").gameObject.SetActive(true);
		}

		string selGrp = string.Empty;
		switch (nowType)
		{
			case TYPE.CANDY_FIND_INFO:
				selGrp = "GOFindInfoBtn";
				break;

			case TYPE.BOX_INFO:
				selGrp = "GOBoxInfoBtn";
				break;

			case TYPE.CANDY_RANK:
				selGrp = "GORankBtn";
				break;
		}

		// selGrp is always set here, because SHOP_INFO returned above and the other three modes
		// each assign it.
		nodes[selGrp].transform.Find("SelectedBg").gameObject.SetActive(true);
		nodes[selGrp].transform.Find("DeselectedBg").gameObject.SetActive(false);
	}

	void NextDesc(GameObject go)
	{
		// Cycles through the six keys: index 5 becomes 6, which wraps to 0.
		nowDesc[1] ++;
		if (nowDesc[1] >= mimicDesc.Count)
		{
			nowDesc[1] = 0;
		}

		SetMimicDesc();
	}

	void SetMimicDesc()
	{
		string key = mimicDesc[nowDesc[1]];
		string text = Global.Manager.UI.Util.UIText(key);

		switch (key)
		{
			// This text takes the user's nick as its format argument and gets two trailing line
			// breaks.
			case "UI_GUILD_123":
				text = string.Format(text, Global.Data.User.Nick) + "\n\n";
				break;
		}

		nodes["LBMimicDesc"].Label.text = text;
	}

	/// <summary>
	/// Candy totals come from the joins entry whose uuid matches the user's GuildUUID. Keys "7010",
	/// "7020" and "7030" pair with GUILD_CANDY1, 2 and 3 and with grade names 003, 004 and 005.
	/// </summary>
	void SetCandyTotal()
	{
		string CandyDesc = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_044"].Text;
		string total = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_045"].Text;

		App.Net.StringMap<int> candy;
		candy = Global.Data.Guild.Data.joins.Find(x => x.uuid == Global.Data.User.GuildUUID).candy;
		// A missing key counts as 0, which GetCandyRewardCnt turns into a reward of 0.
		float value_1 = candy.ContainsKey("7010") ? candy["7010"] : 0;
		float value_2 = candy.ContainsKey("7020") ? candy["7020"] : 0;
		float value_3 = candy.ContainsKey("7030") ? candy["7030"] : 0;

		string cnt_1 = GetCandyRewardCnt(App.Enum.ASSET.GUILD_CANDY1, value_1).ToString("n0");
		string cnt_2 = GetCandyRewardCnt(App.Enum.ASSET.GUILD_CANDY2, value_2).ToString("n0");
		string cnt_3 = GetCandyRewardCnt(App.Enum.ASSET.GUILD_CANDY3, value_3).ToString("n0");

		string next_1 = GetNextCandyRewardCnt(App.Enum.ASSET.GUILD_CANDY1, value_1).ToString("n0");
		string next_2 = GetNextCandyRewardCnt(App.Enum.ASSET.GUILD_CANDY2, value_2).ToString("n0");
		string next_3 = GetNextCandyRewardCnt(App.Enum.ASSET.GUILD_CANDY3, value_3).ToString("n0");

		// Each label reads as the description text, the current count and the total suffix, then
		// ▶, the grade name and the reward count.
		nodes["LBCandy1NowCnt"].Label.text = CandyDesc + " " + value_1.ToString("n0") + total + " ▶ " + Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmGradeName_003_02"].Text + "  " + cnt_1 + total;
		nodes["LBCandy2NowCnt"].Label.text = CandyDesc + " " + value_2.ToString("n0") + total + " ▶ " + Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmGradeName_004_02"].Text + "  " + cnt_2 + total;
		nodes["LBCandy3NowCnt"].Label.text = CandyDesc + " " + value_3.ToString("n0") + total + " ▶ " + Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmGradeName_005_02"].Text + "  " + cnt_3 + total;

		nodes["LBCandy1NextCnt"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_125") + " ▶ " + next_1 + total;
		nodes["LBCandy2NextCnt"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_125") + " ▶ " + next_2 + total;
		nodes["LBCandy3NextCnt"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_125") + " ▶ " + next_3 + total;
	}

	/// <summary>
	/// Walks the rows in enumeration order and keeps the Index of the last row whose threshold cnt
	/// reaches, stopping at the first row above cnt. The threshold column is Epic, Legendry or
	/// Artifact, depending on type. This assumes thresholds rise in that order. For example, with
	/// thresholds 10, 30 and 60 at indexes 1 to 3 and cnt 35, the result is 2. A cnt below the
	/// first threshold, or any other type, gives 0.
	/// </summary>
	int GetCandyRewardCnt(App.Enum.ASSET type, float cnt)
	{
		if (cnt == 0)
			return 0;

		var item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCandyReward.Items;
		var it = item.GetEnumerator();
		int result = 0;
		while (it.MoveNext())
		{
			var v = it.Current.Value;
			if (type == App.Enum.ASSET.GUILD_CANDY1)
			{
				if (cnt < v.Epic)
				{
					break;
				}
				result = v.Index;
			}
			else if (type == App.Enum.ASSET.GUILD_CANDY2)
			{
				if (cnt < v.Legendry)
				{
					break;
				}
				result = v.Index;
			}
			else if (type == App.Enum.ASSET.GUILD_CANDY3)
			{
				if (cnt < v.Artifact)
				{
					break;
				}
				result = v.Index;
			}
		}
		it.Dispose();

		return result;
	}

	/// <summary>
	/// Returns the threshold of the first row that cnt has not reached. With thresholds 10, 30 and
	/// 60, a cnt of 35 gives 60. A cnt at or above every threshold gives 0.
	/// </summary>
	int GetNextCandyRewardCnt(App.Enum.ASSET type, float cnt)
	{
		var item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCandyReward.Items;
		var it = item.GetEnumerator();
		int result = 0;
		while (it.MoveNext())
		{
			var v = it.Current.Value;
			if (type == App.Enum.ASSET.GUILD_CANDY1)
			{
				if (cnt < v.Epic)
				{
					result = v.Epic;
					break;
				}
			}
			else if (type == App.Enum.ASSET.GUILD_CANDY2)
			{
				if (cnt < v.Legendry)
				{
					result = v.Legendry;
					break;
				}
			}
			else if (type == App.Enum.ASSET.GUILD_CANDY3)
			{
				if (cnt < v.Artifact)
				{
					result = v.Artifact;
					break;
				}
			}
		}
		it.Dispose();

		return result;
	}

	void SetRewardCandyTitle()
	{
		string text = Global.Manager.UI.Util.UIText("UI_GUILD_116");
		nodes["LBPlayerRewardTitle"].Label.text = string.Format(text, Global.Data.User.Nick);
	}

	void SetRewardCandyDesc()
	{
		string text = "";
		text += "▶ " + Global.Manager.UI.Util.UIText("UI_GUILD_118") + "\n";
		text += "▶ " + Global.Manager.UI.Util.UIText("UI_GUILD_119");
		nodes["LBGroupRewardDesc"].Label.text = text;

		text = "▶ " + Global.Manager.UI.Util.UIText("UI_GUILD_121");
		nodes["LBPlayerRewardDesc"].Label.text = text;
	}

	/// <summary>
	/// Row n of the table, in enumeration order, fills the child named n under GORwInfoDescGrp, so
	/// the table must not have more rows than the children.
	/// </summary>
	void SetGroupRewardInfo()
	{
		var item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCandy_Sum_Reward.Items;
		var it = item.GetEnumerator();

		int nowCount = 1;
		while (it.MoveNext())
		{
			var value = it.Current.Value;
			Transform tf;
			tf = nodes["GORwInfoDescGrp"].transform.Find(nowCount.ToString());

			UILabel infoCnt = tf.Find("LabelCnt").GetComponent<UILabel>();
			UILabel reward = tf.Find("LabelReward").GetComponent<UILabel>();
			UISprite arrow = tf.Find("Arrow").GetComponent<UISprite>();
			GameObject check = tf.Find("Check").gameObject;
			GameObject bg = tf.Find("Bg").gameObject;

			// Clears earlier marks so that SetSelectGroupReward, which runs afterwards, can mark a
			// single row.
			check.SetActive(false);
			bg.SetActive(false);

			infoCnt.text = value.Candy_Sum.ToString();
			// Scans the Arm_ID entries from last to first, and the first one with a positive
			// Arm_Reward sets the row. Only ids 4 and 5 write text and color. Arm_Reward shares
			// Arm_ID's indexes.
			for (int i = value.Arm_ID.Count - 1; i >= 0; i--)
			{
				if (value.Arm_Reward[i] > 0)
				{
					string rwCnt = string.Format(Global.Manager.UI.Util.UIText("UI_GUILD_117"), value.Arm_Reward[i]);

					if (value.Arm_ID[i] == 4)
					{
						reward.text = Global.Manager.UI.Util.UIText("UI_ArmGradeName_004_02") + " " + rwCnt;
						infoCnt.color = new Color32(180, 92, 254, 255);
						reward.color = new Color32(180, 92, 254, 255);
						arrow.color = new Color32(180, 92, 254, 255);
					}
					else if (value.Arm_ID[i] == 5)
					{
						reward.text = Global.Manager.UI.Util.UIText("UI_ArmGradeName_005_02") + " " + rwCnt;
						infoCnt.color = new Color32(253, 46, 87, 255);
						reward.color = new Color32(253, 46, 87, 255);
						arrow.color = new Color32(253, 46, 87, 255);
					}

					break;
				}
			}

			nowCount++;
		}

		it.Dispose();
	}
	
	/// <summary>
	/// selectCnt counts the rows whose Candy_Sum the guild count has reached. The first row not
	/// reached marks child selectCnt, the last row reached. For example, with sums 100, 200 and 300
	/// and a count of 250, child 2 is marked. If the first row is not reached, or the Candy_ID is
	/// missing, nothing is marked.
	/// </summary>
	void SetSelectGroupReward()
	{
		var item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCandy_Sum_Reward.Items;
		var it = item.GetEnumerator();

		int itemCnt = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCandy_Sum_Reward.Items.Count;
		int selectCnt = 0;

		while (it.MoveNext())
		{
			var value = it.Current.Value;
			if (Global.Data.Guild.Data.candy.ContainsKey(value.Candy_ID))
			{
				int userCnt = Global.Data.Guild.Data.candy[value.Candy_ID];

				int selectIndex = 0;
				if (userCnt < value.Candy_Sum)
				{
					if (selectCnt >= 1)
					{
						selectIndex = selectCnt;
					}
					else
					{
						break;
					}
				}
				// Past the last row's sum, the last child is marked. With sums 100, 200 and 300
				// and a count of 350, this is child 3.
				if (userCnt > value.Candy_Sum && (selectCnt + 1) == itemCnt)
				{
					selectIndex = ++selectCnt;
				}

				if (selectIndex > 0)
				{
					Transform tf = nodes["GORwInfoDescGrp"].transform.Find(selectIndex.ToString());
					UILabel infoCnt = tf.Find("LabelCnt").GetComponent<UILabel>();
					UILabel reward = tf.Find("LabelReward").GetComponent<UILabel>();
					UISprite arrow = tf.Find("Arrow").GetComponent<UISprite>();
					tf.Find("Check").gameObject.SetActive(true);
					tf.Find("Bg").gameObject.SetActive(true);
					infoCnt.color = new Color32(249, 246, 177, 255);
					reward.color = new Color32(249, 246, 177, 255);
					arrow.color = new Color32(249, 246, 177, 255);
					break;
				}

				++selectCnt;
			}
			else
			{
				break;
			}
		}

		it.Dispose();
	}

	void NextShopDesc(GameObject go)
	{
		// Steps by two to move to the next title and description pair, wrapping from 4 to 0.
		nowDesc[3] += 2;
		if (nowDesc[3] >= shopInfoDesc.Count)
		{
			nowDesc[3] = 0;
		}

		SetShopInfoDesc();
	}

	void SetShopInfoDesc()
	{
		string titleKey = shopInfoDesc[nowDesc[3]];
		string title = Global.Manager.UI.Util.UIText(titleKey);

		string descKey = shopInfoDesc[nowDesc[3] + 1];
		string desc = Global.Manager.UI.Util.UIText(descKey);

		nodes["LBShopInfoTitle"].Label.text = title;
		nodes["LBShopInfoDesc"].Label.text = desc;
	}
	#endregion
}
