/*
 * Keeps each tutorial's state by id: AddRewardWait sets 1, AddDoneTutorial sets 2, and every
 * tutorial starts at 0. Init seeds all table tutorials, overlays the user's saved progress, and
 * lists tutorials with Need_Etc 1 as gated. FindNotDoneTutorial first clears any gate whose
 * condition is met, then returns the first startable id. IsStartTutorial combines prerequisite and
 * own state with stage and reborn thresholds.
 */
using UnityEngine;
using System.Collections.Generic;
using Table.Sheet;
using App;

public class TutorialManager
{
	Dictionary<int, int> tutorialInfo;
	List<int> tutorialNeedETC;
	int nProgressTutorialIndex;
	int nTutorialScene;
	
	public TutorialManager()
	{
	}
	
	public Dictionary<int, int> GetTutorialInfo()
	{
		return tutorialInfo;
	}
	
	/// <summary>
	/// SetData must run before the user loop, because AddDoneTutorial and AddRewardWait ignore ids
	/// that are not already in the map.
	/// </summary>
	public void Init()
	{
		if(tutorialInfo == null)
		{
			tutorialInfo = new Dictionary<int, int>();
		}
		else
		{
			tutorialInfo.Clear();
		}
		if(tutorialNeedETC == null)
		{
			tutorialNeedETC = new List<int>();
		}
		else
		{
			tutorialNeedETC.Clear();
		}
		
		SetData();
		
		Dictionary<string, App.Net.TutorialInfo>.Enumerator eter = Global.Data.User.Tutorial.GetEnumerator();
		
		while( eter.MoveNext() )
		{
			// A finished tutorial leaves the gate list.
			if(eter.Current.Value.state == 2)
			{
				AddDoneTutorial(eter.Current.Value.idx);
				
				if(tutorialNeedETC.Contains(eter.Current.Value.idx))
				{
					RemoveETCTutorial(eter.Current.Value.idx);
				}
			}
			else if(eter.Current.Value.state == 1)
			{
				AddRewardWait(eter.Current.Value.idx);
			}
		}
	}
	
	void SetData()
	{
		Dictionary<int, Tutorial_New.Item>.Enumerator eter = Table.Manager.Inst.Data.pTutorial_New.Items.GetEnumerator();
		
		while(eter.MoveNext())
		{
			tutorialInfo.Add(eter.Current.Value.ID, 0);
			
			if(eter.Current.Value.Need_Etc == 1)
			{
				AddETCTutorialInfo(eter.Current.Value.ID);
			}
		}
	}
	
	/// <summary>
	/// Returns 0 when nothing qualifies. Otherwise it returns the first id in map order that is in
	/// the generated table, not gated and startable.
	/// </summary>
	public int FindNotDoneTutorial()
	{
		ETCSituationCheck();
		
		Dictionary<int, int>.Enumerator eter = tutorialInfo.GetEnumerator();
		while(eter.MoveNext())
		{
			if( Table.Manager.Inst.GenData.TutorialInfoList.ContainsKey(eter.Current.Key) == false )
			{
				continue;
			}
			
			if(tutorialNeedETC.Contains(eter.Current.Key))
			{
				continue;
			}
			
			if(IsStartTutorial(eter.Current.Key))
			{
				return eter.Current.Key;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Id 0 counts as done, so a tutorial whose Need_Quest is 0 passes that test. State 2 is always
	/// done, and for Duty 1 tutorials state 1 also counts. Ids not in the map are not done.
	/// </summary>
	public bool IsDoneTutorial(int nTutorialIndex)
	{
		if(nTutorialIndex == 0)
		{
			return true;
		}
		
		Dictionary<int, int>.Enumerator eter = tutorialInfo.GetEnumerator();
		while(eter.MoveNext())
		{
			if(eter.Current.Key == nTutorialIndex)
			{
				Tutorial_New.Item item = Table.Manager.Inst.GenData.TutorialInfoList.Find(nTutorialIndex);
				if(item.Duty == 1)
				{
					if(eter.Current.Value == 1)
					{
						return true;
					}
				}
				
				if(eter.Current.Value == 2)
				{
					return true;
				}
				
				return false;
			}
		}
		
		return false;
	}
	
	public void AddDoneTutorial(int nTutorialIndex)
	{
		if(tutorialInfo.ContainsKey(nTutorialIndex) == false)
		{
			return;
		}
		
		tutorialInfo[nTutorialIndex] = 2;
	}
	public void AddRewardWait(int nTutorialIndex)
	{
		if(tutorialInfo.ContainsKey(nTutorialIndex) == false)
		{
			return;
		}
		
		tutorialInfo[nTutorialIndex] = 1;
	}
	
	public bool CheckRewardWait(int nTutorialIndex)
	{
		Dictionary<int, int>.Enumerator eter = tutorialInfo.GetEnumerator();
		while(eter.MoveNext())
		{
			if(eter.Current.Key == nTutorialIndex)
			{
				if(eter.Current.Value == 1)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Checks only the first table entry for the id. For example, Need_Stage 5 with cleared stage 4
	/// gives false even when the prerequisite is done.
	/// </summary>
	public bool IsStartTutorial(int nTutorialIndex)
	{
		if( Table.Manager.Inst.GenData.TutorialInfoList.ContainsKey(nTutorialIndex) == false )
		{
			return false;
		}
		
		int clearStage = Global.Data.User.Stage;
		int rebornCount = Global.Data.User.Reborn.count;
		
		Table.Ganerate.TutorialInfo weTutorial = null;
		weTutorial = Table.Manager.Inst.GenData.TutorialInfoList[nTutorialIndex];
		
		if(IsDoneTutorial(weTutorial[0].Need_Quest) == true &&
			IsDoneTutorial(weTutorial[0].ID) == false &&
			weTutorial[0].Need_Stage <= clearStage &&
			weTutorial[0].Need_Rebone <= rebornCount)
		{
			return true;
		}
		
		return false;	
	}
	
	/// <summary>
	/// Stores the running tutorial and scene for the two getters below; nothing in this class
	/// resets them.
	/// </summary>
	public void SetProgressInfo(int nTutorialIndex, int nSceneIndex)
	{
		nProgressTutorialIndex = nTutorialIndex;
		nTutorialScene = nSceneIndex;
	}
	
	public int GetProgressTutorialIndex()
	{
		return nProgressTutorialIndex;
	}
	public int GetSceneIndex()
	{
		return nTutorialScene;
	}
	
	void AddETCTutorialInfo(int nTutorialIndex)
	{
		tutorialNeedETC.Add(nTutorialIndex);
	}
	
	public void RemoveETCTutorial(int nTutorialIndex)
	{
		tutorialNeedETC.Remove(nTutorialIndex);
	}
	
	/// <summary>
	/// Only tutorial 12 has a gate check. It leaves the gate list once its prerequisite is done and
	/// the dungeon ticket count is above zero.
	/// </summary>
	void ETCSituationCheck()
	{
		if(tutorialNeedETC.Contains(12) == true)
		{
			AutoDungeonCheck();
		}
	}
	
	void AutoDungeonCheck()
	{
		Tutorial_New.Item weTutorial = Table.Manager.Inst.GenData.TutorialInfoList.Find(12);
		if(IsDoneTutorial(weTutorial.Need_Quest) == true)
		{
			if(Global.Manager.UI.Data.Dungeon.ticket > 0)
			{
				RemoveETCTutorial(weTutorial.ID);
			}
		}
	}
}
