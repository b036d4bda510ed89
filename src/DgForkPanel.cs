/*
 * Shows the choice after a dungeon stage: on a fork stage it lists up to three route rewards plus
 * a reward-reset item, and otherwise a single next-stage button. Init takes the stage from data (a
 * stage number and a clear flag), or with null data from the last stage of the user's current
 * dungeon. Picking a reward sets the next stage from the route start table and loads the Dungeon
 * scene. Resetting spends diamonds through the dungeon UI data, and the reply replaces the user's
 * dungeon record and refreshes the rewards and the reset button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.BigInt;
using Core.Utils;
using App.Enum;
using App.Net;
using App.UI;
using Table;
using Table.Sheet;
using JsonFx.Json;

public class DgForkPanel : BasePanel
{
	#region private member veriables
	private Dictionary<string, UnityNode> nodes;

	/// <summary>
	/// Three reward slots, created once and reused; each slot's GameObject name carries its route
	/// key.
	/// </summary>
	private List<GameObject> goRewardItems;
	private GameObject goResetItem;
	/// <summary>
	/// Set when the reset item is first built; SetResetBtn needs both buttons.
	/// </summary>
	private GameObject resetBtn;
	private GameObject resetCoverBtn;

	private GameObject nextStageBtn;
    #endregion

    #region override function
    public override void Init(UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(transform);
			goRewardItems = new List<GameObject>();
		}

        // With data, data[0] is the stage (any value Convert.ToInt32 accepts) and data[1] must be
        // a bool.
        if (data == null)
        {
            SetData();
        }
        else
        {
            SetData(Convert.ToInt32(data[0]), (bool)data[1]);
        }

        SetTimer();
		// Runs on every Init, but it assigns the handler rather than adding it, so repeats keep
		// one listener.
		SetEvent();
	}
	#endregion

	#region private function
	void SetData()
	{
        nodes["GOForkGrid"].GameObject.SetActive(false);
		nodes["GONextGrp"].GameObject.SetActive(false);

		if (nextStageBtn != null)
		{
			nextStageBtn.SetActive(false);
		}

		int currentDungeon = Global.Data.User.CurrentDungeon;
		int currentStage = Global.Data.User.Dungeons[currentDungeon].LastStage;

		DungeonLevelData.Item item = Table.Manager.Inst.Data.pDungeonLevelData.Items[currentStage];
		// Fork value 1 marks a fork stage. Unlike the two-argument overload, this path does not
		// check whether the stage was cleared.
		if (item.Fork == 1)
		{
			SetForkRewardIcon();
			SetResetIcon();

			nodes["GOForkGrid"].GameObject.SetActive(true);
		}
		else
		{
			SetForkNextIcon();
			nodes["GONextGrp"].GameObject.SetActive(true);
		}
    }

    void SetData(int stage, bool isClear)
    {
        nodes["GOForkGrid"].GameObject.SetActive(false);
        nodes["GONextGrp"].GameObject.SetActive(false);

        DungeonLevelData.Item item = Table.Manager.Inst.Data.pDungeonLevelData.Items[stage];
        // A fork stage that was not cleared still shows the next button.
        if (item.Fork == 1 && isClear)
        {
			nodes["GOForkGrid"].GameObject.SetActive(true);
            SetForkRewardIcon();
            SetResetIcon();
        }
        else
        {
            nodes["GONextGrp"].GameObject.SetActive(true);
            SetForkNextIcon();
        }
    }

    void SetTimer()
    {
		nodes["LBTimer"].Label.text = Global.Manager.UI.Util.ConvetSecToTimeString(
			(long)Global.Manager.Battle.Dungeon.RemainTime, 2);
	}

	#region reward function
	void SetForkRewardIcon()
	{
		int dungeonIndex = Global.Data.User.CurrentDungeon;
		StringMap<int> routeReward = Global.Data.User.Dungeons[dungeonIndex].RouteReward;

		if (goRewardItems.Count < 1)
		{
			// Exactly three slots are made, whatever the route count, so routes beyond the third
			// are never shown.
			for (int i = 0; i < 3; i++)
			{
				GameObject go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgForkRewardItem");
				Global.Manager.UI.Util.SetChild(nodes["GOForkGrid"].GameObject, go);

				UIEventListener.Get(go).onClick = ClickForkNextBtn;
				goRewardItems.Add(go);
			}
		}

		// The enumerator advances only for filled slots, so slot i takes the (i+1)th entry in
		// enumeration order; with two routes, slot 2 is hidden.
		var emu = routeReward.GetEnumerator();
		for (int i = 0; i < 3; i++)
		{
			if (routeReward.Count > i)
			{
				goRewardItems[i].SetActive(true);

				emu.MoveNext();
				int idx = emu.Current.Value;
				
				var nfi = goRewardItems[i].GetComponent<DgForkRewardItem>();
				nfi.Init(idx);

				// ClickForkNextBtn parses this name back to an int, so the route keys must be
				// integer strings.
				goRewardItems[i].name = emu.Current.Key;
			}
			else
			{
				goRewardItems[i].SetActive(false);
			}
		}
		nodes["GOForkGrid"].transform.GetComponent<UIGrid>().Reposition();
	}

	public void UpdateForkRewardIcon()
	{
		// Does nothing until the reward slots exist, that is, before a fork stage has been shown.
		if (goRewardItems.Count < 1)
		{
			return;
		}

		SetForkRewardIcon();
		nodes["GOForkGrid"].transform.GetComponent<UIGrid>().Reposition();
	}

	void SetResetIcon()
	{
		if (goResetItem == null)
		{
			GameObject go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgForkResetItem");
			Global.Manager.UI.Util.SetChild(this.nodes["GOForkGrid"].GameObject, go);

			// This local holds the reset item's own children and shadows the panel's field, which
			// is why the parent above is reached through this.nodes.
			Dictionary<string, UnityNode> nodes = Global.Manager.UI.Util.GetAllChild(go.transform);

			UIEventListener.Get(nodes["GODetailBtn"].GameObject).onClick = ClickResetInfoBtn;
			resetBtn = nodes["GOResetBtn"].GameObject;
			resetCoverBtn = nodes["GOResetCoverBtn"].GameObject;
			SetResetBtn();

			// The cost label is written only when the item is created.
			nodes["LBResetCost"].Label.text = Global.Manager.UI.Data.Dungeon.resetRewardCost.ToString();

			goResetItem = go;
		}
		else
		{
			goResetItem.SetActive(true);
		}
	}

	public void SetResetBtn()
	{
		// With fewer diamonds than the cost, the click is removed and the cover shown; otherwise
		// the click is bound and the cover hidden.
		if (Global.Data.User.Assets[ASSET.DIAMOND].Value < Global.Manager.UI.Data.Dungeon.resetRewardCost)
		{
			UIEventListener.Get(resetBtn).onClick = null;
			resetCoverBtn.SetActive(true);
		}
		else
		{
			UIEventListener.Get(resetBtn).onClick = ClickRewardResetBtn;
			resetCoverBtn.SetActive(false);
		}
	}
	#endregion

	void SetForkNextIcon()
    {
		if(nextStageBtn == null)
        {
			GameObject go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgForkNextItem");
            Global.Manager.UI.Util.SetChild(nodes["GONextGrp"].GameObject, go);

			UIEventListener.Get(go).onClick = ClickNextBtn;

			DgForkNextItemBase nfi = go.GetComponent<DgForkNextItemBase>();
			// On the first call, NextAutoTime only caches the item's nodes.
			nfi.NextAutoTime();
			nextStageBtn = go;
		}
        else
        {
			DgForkNextItemBase nfi = nextStageBtn.GetComponent<DgForkNextItemBase>();
			nfi.NextAutoTime();
		}
    }

	private void ClickForkNextBtn(GameObject go)
	{
		// The name is the route key set in SetForkRewardIcon, e.g. "2" gives 2; RouteStartIdx must
		// contain that key, or the lookup throws.
		int nextIdx = Convert.ToInt32(go.name);

		int currentDungeon = Global.Data.User.CurrentDungeon;
		Dictionary<int, int> startIndex = Global.Manager.UI.Data.Dungeon.RouteStartIdx;
		int stage = startIndex[nextIdx];

		Global.Data.User.Dungeons[currentDungeon].SetNext(stage);
		EndPanel(true);
		Global.Manager.UI.Panel.LoadScene("Dungeon", false);
	}

	private void ClickResetInfoBtn(GameObject go)
    {
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_REWARD_RESET_PANEL);
    }

	private void ClickRewardResetBtn(GameObject go)
	{
		Global.Manager.UI.Data.Dungeon.RewardReset(OnResetResp);
	}

	protected void OnResetResp(string result, string reply, ReqBase reqBase)
	{
		// Server errors throw here, before any state changes.
		Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

		DungeonReset.Ack ack = NJson.Decode<DungeonReset.Ack>(reply);

		// Diamonds update only if the reply includes remain; the dungeon record is replaced by
		// index in every case.
		if (ack.remain != null)
		{
			Global.Data.User.Assets[ASSET.DIAMOND].SetCost(ack.remain.value);
		}

		Global.Data.User.Dungeons[ack.dungeon.Index] = ack.dungeon;

		// Rewards redraw from the new record, and the reset button is checked again against the
		// new diamond total.
		UpdateForkRewardIcon();
		SetResetBtn();
	}
    #endregion

    #region event function
    private void ClickNextBtn(GameObject go)
	{
		Global.Manager.UI.Panel.LoadScene("Dungeon", false);
		EndPanel(true);
	}

	private void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtnGrp"].GameObject).onClick = ClickQuitBtn;
	}

	private void ClickQuitBtn(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_QUIT_PANEL);
	}
	#endregion
}
