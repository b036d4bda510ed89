/*
 * Shows the reward for a group ranking result. Init takes the rank type, group number, ranking and
 * groupcnt. SetData then looks up the group row, the reward row for that group's reward type, set
 * and ranking, and the box description of the main reward. When the reward has a sub box and
 * groupcnt exceeds the GROUP_RANK_ADD_REWARD_CNT constant, a two-box layout replaces the
 * single-box one. Both the close and confirm buttons end the panel.
 */
using UnityEngine;
using System.Collections.Generic;

using Common;
using Core;
using Core.Utils;
using Core.BigInt;
using Table;
using App;
using App.Enum;
using App.Define;
using App.UI;

public class GroupRankingRewardPanel : TSBasePanel
{
	Dictionary<string, UnityNode> nodes;

	int ranktype;
	int groupnumber;
	int ranking;
	int groupcnt;
	
	public override void Init(UI_PANEL panel, System.Object[] data)
	{
		// Nodes and click handlers are set up on the first Init only; later calls reuse them.
		if(nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			SetEvent();
		}

		base.Init(panel, data);

		// data must hold four boxed ints in this order: rank type, group number, ranking,
		// groupcnt.
		ranktype = (int)data[0];
		groupnumber = (int)data[1];
		ranking = (int)data[2];
		groupcnt = (int)data[3];
		SetData();

	}
	private void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GOConfirmBtn"].GameObject).onClick = ClickCloseBtn;

		
	}
	void SetData()
	{


		Table.Sheet.Ranking_Group.Item rankinggroup = Singleton<Table.Manager>.Inst.GenData.RankingGroupInfoList.Find(ranktype, groupnumber);

		Table.Sheet.Ranking_Reward.Item rankingreward = Singleton<Table.Manager>.Inst.GenData.RankingRewardInfoList.Find(rankinggroup.Reward_Type, rankinggroup.Reward_Set, ranking);

		Table.Sheet.ArmsBoxDesc.Item ardescinfo = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[rankingreward.ArmBox_Main];
		Table.Sheet.ArmsBoxDesc.Item ardescaddinfo = null;
		// The sub box needs a nonzero ArmBox_Sub and a groupcnt strictly above the constant. With
		// a constant of 10, groupcnt 10 shows only the main box and 11 shows both.
		if(rankingreward.ArmBox_Sub != 0 && groupcnt > @Singleton<Table.Manager>.Inst.Data.pCONST.Items["GROUP_RANK_ADD_REWARD_CNT"].Value)
        {
			ardescaddinfo = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[rankingreward.ArmBox_Sub];
		}

		GameObject target = null;

		// Both groups are hidden first so that only the chosen layout stays visible when the panel
		// is reused.
		nodes["GORewardGrp"].transform.gameObject.SetActive(false);
		nodes["GOAddRewardGrp"].transform.gameObject.SetActive(false);

		if (ardescaddinfo == null)
        {
			nodes["GORewardGrp"].transform.gameObject.SetActive(true);
			// The icon's sprite name and atlas both come from the box description row; the count
			// comes from the reward row.
			target = nodes["GORewardGrp"].transform.gameObject.transform.Find("IconGrp").transform.gameObject;

			target.transform.Find("RewardIcon").transform.GetComponent<UISprite>().spriteName = ardescinfo.Icon_Sprite;
			target.transform.Find("RewardIcon").transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(ardescinfo.Icon_Atlas);
			// Count text reads "x " plus the count, e.g. "x 3".
			target.transform.Find("Count").transform.GetComponent<UILabel>().text = "x " + rankingreward.ArmBox_Main_Count;


		}
        else
        {
			nodes["GOAddRewardGrp"].transform.gameObject.SetActive(true);
			target = nodes["GOAddRewardGrp"].transform.gameObject.transform.Find("MainIconGrp").transform.gameObject;

			target.transform.Find("RewardIcon").transform.GetComponent<UISprite>().spriteName = ardescinfo.Icon_Sprite;
			target.transform.Find("RewardIcon").transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(ardescinfo.Icon_Atlas);
			target.transform.Find("Count").transform.GetComponent<UILabel>().text = "x " + rankingreward.ArmBox_Main_Count;

			target = nodes["GOAddRewardGrp"].transform.gameObject.transform.Find("SubIconGrp ").transform.gameObject;

			target.transform.Find("RewardIcon").transform.GetComponent<UISprite>().spriteName = ardescaddinfo.Icon_Sprite;
			target.transform.Find("RewardIcon").transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(ardescaddinfo.Icon_Atlas);
			target.transform.Find("Count").transform.GetComponent<UILabel>().text = "x " + rankingreward.ArmBox_Sub_Count;
		}



	}
}
