/*
 * Runs the party setup screen shown before entering a dungeon. OnGameStart queues a DungeonIn
 * request and checks that the current dungeon exists in the tables. The reply handler stores the
 * auto-joined characters, builds the party units and the helper through CreateCharacter, and opens
 * the party, guide and tutorial panels. Units and the helper come from shared pools and go back to
 * them in OnLeave.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Core.Utils;

using App;
using App.Unit;
using App.Data;
using App.Net;
using App.Enum;
using Table.Sheet;

public class DungeonJoin : GameBase
{
    private static DungeonJoin instance = null;

    /// <summary>
    /// instance is set in OnGameStart, so Inst is null until a party screen has started.
    /// </summary>
    public static DungeonJoin Inst
    {
        get
        {
            if (instance == null)
                return null;

            return instance;
        }
    }

	protected App.Net.Dungeon     dungeon;
	protected DungeonData.Item desc;
	
	/// <summary>
	/// AckDungeonIn creates this list fresh before calling CreateCharacter, which needs it to be
	/// non-null.
	/// </summary>
	protected List<NewPC> units;
	private GameObject _DungeonJoin_Char;

	public GameObject _DungeonJoin_Cameara;

	protected App.Unit.Helper  helper;
	protected App.Manager.Background bg;
    /// <summary>
    /// Indexes of characters the server reports as auto-joined. CreateCharacter skips them, and the
    /// party panel receives the same list.
    /// </summary>
    public List<int> AutoPC;

    protected float posY = -1.5f;

    

    protected override void OnGameStart()
    {

        GameManager.Inst.Map.ClearData();
		if (AutoPC == null)
		{
			AutoPC = new List<int>();
		}

        // AckDungeonIn handles the reply. The table check below throws when the dungeon has no
        // row.
        ApiTrans.Inst.AddWaitQueue(new DungeonIn.Req(), AckDungeonIn);
        instance = this;

        dungeon = Global.Data.User.GetDungeon(Global.Data.User.CurrentDungeon);
        if (Table.Manager.Inst.GenData.Dungeon.Get(dungeon.Index, dungeon.NowLevel) == null)
        {
            throw new Exception(string.Format("Invalid Dungeon. Idx:{0}, Level:{1}", dungeon.Index, dungeon.NowLevel));
        }
    }

    GameObject _objDungeonJoin_RenderTarget = null;
    public GameObject objCharSkillShop_RenderTarget
	{
		get 
		{
            // Created on first access at height 100 and reused after that.
            if( _objDungeonJoin_RenderTarget == null )
            {
				_objDungeonJoin_RenderTarget= new GameObject("objCharSkillShop_RenderTarget");
                _objDungeonJoin_RenderTarget.transform.position = new Vector3(0,100,0);
			}

			return _objDungeonJoin_RenderTarget;
		}
	}
	public void CreateCharacter()
	{
		for (int i = 0; i < units.Count; i++)
		{
			UnityEngine.Object.Destroy(units[i].Viewer);
		}
		units.Clear();
        int nCnt = dungeon.Joins.Count+1;
        
        float Height = nCnt * 2.5f;
        float minY =  Height/2f*-1   ;
        float maxY = Height/2f;
        float _y=(maxY - minY)/nCnt;

        WeaponSwap = new App.Data.User.WeaponSwapDelegate(PCWeaponSwapEvent);
        Global.Data.User.WeaponSwapEvt += WeaponSwap;

		List<int>.Enumerator enumer = Global.Manager.UI.Data.SortedCharInven.GetEnumerator();
        int nDungeonCnt = 0;
		// Walks characters in the UI's sorted order and keeps each one that is in the join list,
		// present in the inventory, not auto-joined and allocated from the pool. Kept units are
		// numbered 0, 1, 2 in that order. For example, with joins [5, 9] and 9 auto-joined, only
		// character 5 is created, as number 0.
		while (enumer.MoveNext())
		{
			if (!dungeon.Joins.Contains(enumer.Current))
			{
				continue;
			}

			if (!Global.Data.User.CharacterInven.ContainsKey(enumer.Current))
			{
				continue;
			}

			if (AutoPC.Contains(enumer.Current))
			{
				continue;
			}

			App.Unit.NewPC newPC= Global.Pool.NewAllocPC(enumer.Current);
			if (newPC == null)
			{
				continue;
			}

			PC tag = Global.Data.User.CharacterInven[enumer.Current].Tag;

			newPC.Init(tag,Global.Manager.Battle.Dungeon);
			newPC.nDungeonCnt = nDungeonCnt;
            maxY -= _y;
            units.Add(newPC);
            nDungeonCnt++;

        }


        // The helper is taken from its pool only once and kept across later calls.
        if (helper == null)
        {
            helper = Global.Pool.Helper.GetObject(null);
            helper.Init(Global.Data.User.Helper, Global.Manager.Battle.Dungeon);

            _DungeonJoin_Char = helper.goUnit;
        }
    }


    public App.Data.User.WeaponSwapDelegate WeaponSwap;
    public void PCWeaponSwapEvent(int charIdx, object param)
    {
        // Only the first unit with a matching index is updated. param must box an int, or the cast
        // throws.
        for (int i = 0; i < units.Count; i++)
        {
            NewPC pc = units[i];
            if (pc.Data.Idx == charIdx)
            {
                pc.EquipWeapon((int)param);
                break;
            }
        }
    }

    protected override void OnLeave()
    {
        Global.Data.User.WeaponSwapEvt -= WeaponSwap;
        if (helper != null)
        {
            helper.FreeGameObject();
            Global.Pool.Helper.ReleaseObject(helper);
        }


        if (units != null)
        {
            foreach (var pc in units)
            {
                pc.FreeGameObject();
                Global.Pool.NewReleasePC(pc);
            }
        }
    }

    private void AckDungeonIn( string result, string reply, ReqBase reqBase )
    {
        try
        {
            ApiTrans.Inst.IfErrorThrowException(result);
            
            var ack = NJson.Decode<DungeonIn.Ack>(reply);
            // A null autojoins list becomes an empty one so the Contains checks in CreateCharacter
            // work.
            AutoPC = ack.autojoins ?? new List<int>();
            units = new List<NewPC>();
            CreateCharacter();

			Global.Manager.UI.Panel.StartPanel("DungeonJoin");
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_PARTY_PANEL, AutoPC);

			// The growth guide appears only after a failed dungeon run, when the GuideButton
			// option is 0 and chat is closed. The failure flag is cleared either way.
			if (Global.Info.IsFailDungeon && Global.Data.User.Option.GuideButton == 0 && ! Global.Manager.UI.Panel.isChatingOpen())
			{
                Global.Manager.UI.Panel.ShowPanel( UI_PANEL.GROWUP_GUIDE_PANEL, 0 );
			}

			Global.Info.IsFailDungeon = false;

			//TutorialDungeon
			Tutorial_New.Item tutorialData = null;
			// The chapter-move tutorial takes precedence over the raid tutorial. Each shows its
			// party-button step only in its target dungeon and otherwise opens the tutorial panel
			// with 0. A missing tutorial row ends the handler.
			if ( Global.Manager.UI.Panel.IsStartTutorial((int)TUTORIAL_NEW_INFO.DUNGEON_CHAPTER_MOVE_BTN))
			{
				tutorialData = Core.Utils.Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.Find((int)TUTORIAL_NEW_INFO.DUNGEON_CHAPTER_MOVE_BTN);
				if (tutorialData == null)
				{
					return;
				}

				if (dungeon.Index == tutorialData.Type_Target)
				{
					Global.Manager.UI.Panel.ShowPanel(UI_PANEL.TUTORIAL_PANEL, (int)TUTORIAL_NEW_INFO.DUNGEON_CHAPTER_MOVE_BTN,
					                                  (int)TUTORIAL_NEW_DUNGEON_CHAPTER.IN_DUNGEON_PARTY_BTN_TOUCH);
				}
				else
				{
					Global.Manager.UI.Panel.ShowPanel(UI_PANEL.TUTORIAL_PANEL, 0);
				}
			}
			else if(Global.Manager.UI.Panel.IsStartTutorial((int)TUTORIAL_NEW_INFO.RAID))
			{		
				tutorialData = Core.Utils.Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.Find((int)TUTORIAL_NEW_INFO.RAID);
				if (tutorialData == null)
				{
					return;
				}

				if (dungeon.Index == tutorialData.Type_Target)
				{
					Global.Manager.UI.Panel.ShowPanel(UI_PANEL.TUTORIAL_PANEL, (int)TUTORIAL_NEW_INFO.RAID, 
                                                      (int)TUTORIAL_NEW_DUNGEON_CHAPTER.IN_DUNGEON_PARTY_BTN_TOUCH);
				}
				else
				{
					Global.Manager.UI.Panel.ShowPanel(UI_PANEL.TUTORIAL_PANEL, 0);
				}
			}
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex);
        }
    }
    /// <summary>
    /// Parents the helper object under the render target, places it at the spawn point for nCnt,
    /// and turns it 180 degrees about Y.
    /// </summary>
    private void CreateDungeonJoinRT( int nIndex , int nCnt )
    {
        _DungeonJoin_Char.SetActive( true );
        _DungeonJoin_Char.transform.SetParent( objCharSkillShop_RenderTarget.transform );
        _DungeonJoin_Char.transform.position = GameManager.Inst.Map.GetDungeonJoinSpawnPoint(nCnt);

		_DungeonJoin_Char.transform.rotation =  Quaternion.Euler( 0 , 180f , 0 );
    }
}
