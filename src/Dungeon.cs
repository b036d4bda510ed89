/*
 * Runs a dungeon battle on top of GameBase. OnGameStart loads the current dungeon's data, hands a
 * new App.Game.Dungeon to the battle manager and UI, and starts that game's scene load. Each tick
 * advances the game, and leaving removes its contents.
 */
using UnityEngine;

using App.Net;
using App.Enum;

using Core.Utils;
using Table.Sheet;

public class Dungeon : GameBase
{
    private void Awake()
    {
        eMode = App.Enum.GAME_MODE.DUNGEON;
    }

    protected App.Net.Dungeon data;
    protected App.Game.Dungeon game;
    protected TimerList timers = new TimerList();

    protected override void OnGameStart()
    {
        data = Global.Data.User.GetDungeon( Global.Data.User.CurrentDungeon );
        // A dungeon index and level with no table row throws before the game is built, so game
        // stays null.
        if ( Table.Manager.Inst.GenData.Dungeon.Get( data.Index , data.NowLevel ) == null )
        {
            throw new System.Exception( string.Format( "Invalid Dungeon. Idx:{0}, Level:{1}" , data.Index , data.NowLevel ) );
        }

        game = new App.Game.Dungeon();
        game.SetCamera( Camera.main.transform );
        game.Audio = bgPlay;
        Global.Manager.Battle.SetMode( game );
        Global.Manager.UI.SetMode();
        Global.Manager.UI.SetBattleEvt();
        Global.Manager.UI.Panel.StartPanel( "Dungeon" );
        GameManager.Inst.Map.ClearData();
        game.LoadSceneStart( data );
    }

    protected override void OnGameTick( float tick )
    {
        game.Next( tick );
    }

    protected override void OnMouseDown()
    {}

    protected override void OnMouseUp()
    {}

    protected override void OnLeave()
    {
        // Cleanup failures are logged so that leaving the scene still completes.
        try
        {
            game.RemoveAll();
        }
        catch ( System.Exception ex )
        {
            AppLogger.OnException( ex );
        }
    }
}
