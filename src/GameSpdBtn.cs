/*
 * Drives the in-battle speed button and run-buff button. Awake maps the child nodes, sets the
 * speed icon and registers both clicks. Update then refreshes the speed timer while the speed is
 * above 1, and the run-buff timer while that buff is flagged. A speed click toggles the battle's
 * IgnoreTimeBuff flag only when the speed is above 1. SetGameSpdData re-reads the speed, picks the
 * icon and applies it via SetSpeedUnit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Table.Sheet;
using Core.Utils;

public class GameSpdBtn : MonoBehaviour {

	Dictionary<string, App.UI.UnityNode>	nodes;

	bool 									prevIgnoreSpd;
	int										nowGameSpd = 1;
	/// <summary>
	/// Set true by SetRunBuffData when the buff entry has time left.
	/// </summary>
	bool									isRunBuff;


	public void Awake()
	{		
		nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
		nodes["GOBubble"].GameObject.SetActive(false);
		SetGameSpdData();
		SetEvent();
	}

	public void Update()
	{
		if(nowGameSpd > 1)
			ProcessSpdTimer();
		if(isRunBuff)
			ProcessRunBuffTimer();
	}

	public void ResetGameSpeed()
	{
		Global.Info.Local.oriGameSpd = false;
		Global.Manager.Battle.Now.IgnoreTimeBuff= false;
		SetGameSpdData();
		SetRunBuffData();
	}

	/// <summary>
	/// Re-applies the icon when the ignore flag or the speed differs from what was last read, so
	/// changes made elsewhere reach the button.
	/// </summary>
	void ProcessSpdTimer()
	{
		string strTimer = string.Empty;
		long time = (long)Global.Manager.UI.Data.GameSpeed.GetTime();

		if(prevIgnoreSpd != Global.Manager.Battle.Now.IgnoreTimeBuff)
		{
			prevIgnoreSpd = Global.Manager.Battle.Now.IgnoreTimeBuff;
			SetGameSpdData();
		}

		if(nowGameSpd != Global.Manager.UI.Data.GameSpeed.GetSpeed())
		{
			SetGameSpdData();
		}

		// With either time-scale shop buff, a zero time shows an empty label; without one, the
		// zero is still formatted.
		if(Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.TIME_SCALE_UP_2) || Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.TIME_SCALE_UP_3))
		{
			if(time == 0)
			{
				strTimer = string.Empty;
			}
			else
			{
				strTimer = Global.Manager.UI.Util.ConvertSecToTimeUnitString(time); 
			}
		}
		else
		{
			strTimer = Global.Manager.UI.Util.ConvertSecToTimeUnitString(time); 
		}
			
		nodes["LBGameSpdTimer"].transform.GetComponent<UILabel>().text = strTimer;
	}

	public void SetGameSpdData()
	{
		nowGameSpd = Global.Manager.UI.Data.GameSpeed.GetSpeed();

		// The scenario's ignore flag forces the x1 icon whatever the speed.
		if(Global.Manager.Battle.Scenario.IgnoreTimeBuff)
		{
			nodes["SPGameSpdIcon"].Sprite.spriteName = "00_Common_Playx1";
		}
		else if(nowGameSpd==1)
		{		
			nodes["SPGameSpdIcon"].Sprite.spriteName = "00_Common_Playx1";
		}
		else if(nowGameSpd==2)
		{
			nodes["SPGameSpdIcon"].Sprite.spriteName = "00_Common_Playx2";
		}
		else if(nowGameSpd==3)
		{
			nodes["SPGameSpdIcon"].Sprite.spriteName = "00_Common_Playx3";
		}

		Global.Manager.Battle.Now.SetSpeedUnit();
	}

	void SetEvent()
	{
		UIEventListener.Get(nodes["GOGameSpd"].GameObject).onClick= GameSpeendBtnClick;
		UIEventListener.Get(nodes["GORunSpd"].GameObject).onClick= GameRunBuffBtnClick;
	}

	void GameSpeendBtnClick(GameObject go)
	{
		if(nowGameSpd>1)
		{
			Global.Manager.Battle.Now.IgnoreTimeBuff = !Global.Manager.Battle.Now.IgnoreTimeBuff;
			SetGameSpdData();
			return;
		}
	}

	void GameRunBuffBtnClick(GameObject go)
	{
		Global.Manager.UI.Panel.CoroutineManager.Add("GameSpdBtn_RunBuffDesc",CRRunBuffBtnDesc());
	}

	/// <summary>
	/// Registered under a fixed key in the shared coroutine manager; two seconds later it hides the
	/// bubble and removes itself.
	/// </summary>
	IEnumerator CRRunBuffBtnDesc()
	{
		yield return new WaitForSeconds(2.0f);		
		nodes["GOBubble"].GameObject.SetActive(false);
		Global.Manager.UI.Panel.CoroutineManager.Del("GameSpdBtn_RunBuffDesc");
	}

	/// <summary>
	/// The run button appears only when entry 15 exists, has a buff item and has a positive TTL.
	/// </summary>
	void SetRunBuffData()
	{
		if(Global.Manager.UI.Data.BuffShop.ContainsKey(15) &&
			Global.Manager.UI.Data.BuffShop[15].BuffShopItem!=null &&
			Global.Manager.UI.Data.BuffShop[15].BuffShopItem.TTL > 0)
		{
			nodes["GORunSpd"].GameObject.SetActive(true);
			isRunBuff = true;
		}
		else
		{
			nodes["GORunSpd"].GameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Once TTL drops below 1, the button state is re-evaluated and the button hidden. Exceptions,
	/// such as a missing entry, are logged instead of escaping from Update.
	/// </summary>
	void ProcessRunBuffTimer()
	{
		try
		{
		string strTimer = string.Empty;
		long time = Convert.ToInt64(Global.Manager.UI.Data.BuffShop[15].BuffShopItem.TTL);

		if(time<1)
		{
			SetRunBuffData();
			return;
		}
		
		strTimer = Global.Manager.UI.Util.ConvertSecToTimeUnitString(time); 
		nodes["LBGameRunTimer"].Label.text = strTimer;
		}

		catch(Exception e)
		{
			AppLogger.Error("ProcessRunBuffTimer : {0}", e.Message);
		}
	}
}
