/*
 * Scene mode that requests the sleep state from the server at game start and opens the goodnight
 * panel with the decoded reply. Any result other than "success", or a decode failure, shows a
 * popup using the result text looked up as a UI string, then reports the exception.
 */
using System;
using UnityEngine;
using App;
using App.Net;
using App.Enum;
using Const = App.Const;
using Core.Utils;
using static Global;
using Json = Core.Utils.NJson;

public class Goodnight : GameBase 
{
	private SleepGet.Ack sleepGet;

	protected void Awake() { eMode = GAME_MODE.DUNGEON; }

	protected override void OnGameStart() 
	{
		Singleton<ApiTrans>.Inst.Push(new SleepGet.Req(), (string result, string reply, ReqBase reqBase) =>
		{
			try
			{
				if (result != "success")
					throw new Exception(result);

				sleepGet = Json.Decode<SleepGet.Ack>(reply);
                Manager.UI.Panel.ShowPanel(UI_PANEL.GOODNIGHT_PANEL, sleepGet);
			}
			catch (Exception ex)
			{
				Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, Manager.UI.Util.UIText("UI_ETC_140"), Manager.UI.Util.UIText(result));
				ex.OnException();
			}
		});
	}
}
