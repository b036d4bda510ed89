/*
 * Shows one tutorial row. Init stores the id and state, caches child nodes and wires the reward
 * button on first use only, so recycled rows are not wired twice. SetData then fills the title,
 * texts, state widgets and reward box icon from the tables. Clicking the enabled reward button
 * sends a reward request for the stored id.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;

public class TutorialItem : MonoBehaviour 
{
	Dictionary<string, UnityNode> nodes;
	Table.Sheet.Tutorial_New.Item pItem;
	int tutorialIndex;
	int tutorialState = -1;
	
	public void Init(int idx, int state)
	{
		tutorialIndex = idx;
		tutorialState = state;
		if(nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(transform);
			SetEvent();
		}
		SetData();
	}
	
	void SetEvent()
	{
		UIEventListener.Get(nodes["GOAbleRewardBtn"].GameObject).onClick = ClickReward;
	}
	
	void SetData()
	{
		pItem = Table.Manager.Inst.GenData.TutorialInfoList.Find( tutorialIndex );
		
		nodes["LBTitle"].transform.GetComponent<UILabel>().text = pItem.Name;
		nodes["LBContents"].transform.GetComponent<UILabel>().text = pItem.Info_dec;
		nodes["LBClearDec"].transform.GetComponent<UILabel>().text = pItem.Clearinfo_dec;
		
		nodes["GOAbleRewardBtn"].GameObject.SetActive(false);
		nodes["GODisableRewardBtn"].GameObject.SetActive(false);
		nodes["SPComplete"].GameObject.SetActive(false);
		
		// All three widgets were hidden above. State 0 shows the disabled reward button, 1 the
		// enabled one and 2 the complete mark; any other state shows none.
		switch(tutorialState)
		{
		case 0:
			{
				nodes["GODisableRewardBtn"].GameObject.SetActive(true);
			}
			break;
		case 1:
			{
				nodes["GOAbleRewardBtn"].GameObject.SetActive(true);
			}
			break;
		case 2:
			{
				nodes["SPComplete"].GameObject.SetActive(true);
			}
			break;
		}
		
		Table.Sheet.ArmsBoxDesc.Item boxDesc = Table.Manager.Inst.GenData.ArmsBoxDesc[pItem.Reward_ArmBox];
		nodes["SPRewardIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(boxDesc.Icon_Atlas);
		nodes["SPRewardIcon"].Sprite.spriteName = boxDesc.Icon_Sprite;
		nodes["LBCount"].transform.GetComponent<UILabel>().text = boxDesc.ItemDesc2[0];
	}
	
	void ClickReward(GameObject go)
	{	
		Global.Manager.UI.Panel.TutorialRewardReq(tutorialIndex);
	}
}
