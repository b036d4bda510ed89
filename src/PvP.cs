/*
 * Player-versus-player scene mode. On start it builds the battle game and wires camera, audio and
 * UI to it, then asks the server to start the match. It loads the game only on success; a failure
 * before loading returns to the Scenario scene. Each tick advances the game.
 */
using System;
using UnityEngine;

using App;
using App.Enum;
using Core.Utils;
using static Global;

public class PvP : GameBase 
{
	protected App.Game.PvP game = null;

	protected void Awake() { eMode = GAME_MODE.PVP; }

	protected override void OnGameStart() 
	{
		game = new App.Game.PvP();

		game.SetCamera(Camera.main.transform);
		game.Audio = bgPlay;

		Manager.Battle.SetMode(game);
		Manager.UI.SetMode();
		Manager.UI.SetBattleEvt();

		game.IsLoaded = false;
		Data.User.PvPGameStart((Exception ex, App.Net.AckBase pAck) => 
		{
			if (ex != null)
			{
				if (!game.IsLoaded)
					Manager.UI.Panel.LoadScene("Scenario", false);
				return;
			}
			game.Load();
		});
	}

	protected override void OnGameTick(float tick)
	{
		game.Next(tick);
	}

	protected override void OnLeave() 
	{
		try { game.RemoveAll(); }
		catch (Exception ex) { ex.OnException(); }
	}
}
