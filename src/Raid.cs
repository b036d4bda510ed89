/*
 * Raid scene mode that creates the raid game, wires camera, audio, battle and UI to it, and loads
 * it at once without a server call; each tick advances it and leaving removes its objects.
 */
using System;
using UnityEngine;

using App;
using App.Enum;
using Core.Utils;
using static Global;

public class Raid : GameBase 
{
	protected App.Game.Raid game = null;
	protected void Awake() { eMode = GAME_MODE.RAID; }

	protected override void OnGameStart() 
	{
		game = new App.Game.Raid();

		game.SetCamera(Camera.main.transform);
		game.Audio = bgPlay;

		Manager.Battle.SetMode(game);
		Manager.UI.SetMode();
		Manager.UI.SetBattleEvt();

		game.IsLoaded = false;
		game.Load();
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
