/*
 * Sets up a single persistent game-wide object that owns object pools, the map manager, audio
 * sources, platform helpers and lobby render-target models, and pumps the network queue every
 * frame. Awake enforces one instance and reloads the saved log. Start then builds the pools and
 * runs a coroutine that calls ApiTrans.Work once per frame for the object's lifetime. Unity log
 * messages are captured into a capped list that is compressed, encrypted and written to disk on
 * quit. Skill and player level-ups are batched in memory and only acted on after two seconds
 * without a new one, through the Check methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using App.Enum;
using App.Manager;

using KeyValue=System.Collections.Generic.KeyValuePair<int, int>;		// pair<nTableIndex, nCount>
using Core.Utils;
using static App.Net.Account;
using App.Game;

using App.Unit;
using System.Linq;
using Table;

public class GameManager : MonoBehaviour
{
	//////////////////////////
	// private variables 

	private CPool _poolGo;
	/// <summary>
	/// Holds loaded originals; the render-target methods look them up here by prefab name before
	/// loading again, and return models here when cleared.
	/// </summary>
	private CPool _poolOrgGo;
	private CPool _poolCharGo;
	
	/// <summary>
	/// Keyed by EMapStyle values 0 to 5, one pool per style, filled in Start.
	/// </summary>
	public Dictionary<EMapStyle, CPool> DictPoolMap;

	protected MapManager map;

	/// <summary>
	/// Backing field for Inst; Awake sets it to the first instance and destroys later duplicates.
	/// </summary>
	private static GameManager instance = null;
	
	private GameObject _objCharSkillShop_RenderTarget;
	
	/// <summary>
	/// Set when the app is backgrounded, so the resume branch fires only after a pause was actually
	/// seen.
	/// </summary>
	private bool bPaused;
	private GameObject _CharSkillShop_Char = null;

	/// <summary>
	/// Set by SetFairyRenderTarget and cleared by ClearMainFairy. The show and hide methods check
	/// it with Unity's bool conversion, so a destroyed object counts as absent.
	/// </summary>
	private GameObject _Main_Fairy = null;

	private GameObject _CharSkillShop_Cameara = null;
	
	//GUILD FAIRY Effect
	private GameObject currEff = null;

	/// <summary>
	/// -1 means not yet read from the table; see ScenarioEndDelay.
	/// </summary>
	private int scenarioEndDelay = -1;

	//////////////////////////
	// properties	

	
	public CPool GoOrgPool
	{
		get
		{
			return _poolOrgGo;
		}
	}
	public CPool GoCharPool
	{
		get
		{
			return _poolCharGo;
		}
	}
	public CPool GoPool
	{
		get
		{
			return _poolGo;
		}
	}

	public MapManager Map { get { return map; } }

	public static GameManager Inst { get { return instance; } }
	
	//////////////////////////
	// public function

	void Awake()
	{
		// A second copy, for example one created when a scene that also contains this object is
		// reloaded, removes itself so the existing instance and its pools survive.
		if ( instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance=this;

        // Runs before any new log lines arrive, and LoadLog inserts the loaded entries at the
        // front so that older sessions come first.
        LoadLog();

        DontDestroyOnLoad(gameObject);
	}

	public GameObject objCharSkillShop_RenderTarget
	{
		get
		{
			// Created lazily at height 100 so the models parented here are kept away from the
			// normal scene content at the origin.
			if(_objCharSkillShop_RenderTarget == null)
			{
				_objCharSkillShop_RenderTarget = new GameObject("objCharSkillShop_RenderTarget");
				_objCharSkillShop_RenderTarget.transform.position = new Vector3(0, 100, 0);
			}

			return _objCharSkillShop_RenderTarget;
		}
	}


	IEnumerator Start()
	{
		// A failure here is only logged. The loop below still starts, so network processing
		// continues even if pool or map setup throws.
		try
		{
			ads = gameObject.AddComponent<Platform.Ads>();
			_poolGo = NGUITools.AddChild<CPool>(gameObject);
			_poolGo.name = "_go_pool";

			_poolOrgGo = NGUITools.AddChild<CPool>(gameObject);
			_poolOrgGo.name = "_go_Orgpool";

			_poolCharGo = NGUITools.AddChild<CPool>(gameObject);
			_poolCharGo.name = "_go_Charpool";

			if (DictPoolMap == null)
			{
				DictPoolMap = new Dictionary<EMapStyle, CPool>();
			}

			// Cast i gives keys EMapStyle 0 to 5, and each pool is named after its index, such as
			// "_map_pool3".
			for (int i = 0; i < 6; ++i)
			{
				CPool _pool = NGUITools.AddChild<CPool>(gameObject);
				DictPoolMap.Add((EMapStyle)i, _pool);
				DictPoolMap[(EMapStyle)i].name = "_map_pool" + i;
			}
			
			map = gameObject.AddComponent<MapManager>();
		}
		catch (System.Exception ex)
		{
			AppLogger.OnException(ex);
		}

		// Runs once per frame until this object is destroyed. This is the only place shown that
		// drives the network queue.
		while (true)
		{		
			
			Singleton<App.Net.ApiTrans>.Inst.Work();

			yield return null;
		}
	}


	//====================================================================

	public void OnEnable()
	{
		AppLogger.Debug(string.Format("GameManager.OnEnable. Count:{0}", Inst.LogCount));
		// Unsubscribed in OnDisable, so a disabled manager stops capturing logs.
		Application.logMessageReceived += HandleLog;
	}

	private void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
		AppLogger.Debug(string.Format("GameManager.OnDisable. Count:{0}", Inst.LogCount));
	}

	private void OnApplicationQuit()
	{
		SaveLog();
		Singleton<Platform.DradevoTrackerPlatform>.Inst.TrackerEventGamePlayEnd();
	}
	private void OnApplicationPause(bool pause)
	{
		// Only a resume that follows a recorded pause sends the play-start tracker event, and only
		// when the platform's trackerPauseEnable flag is set.
		if (pause == true)
		{
			bPaused = true;
		}
		else
		{
			if (bPaused == true)
			{
				bPaused = false;
				if (Singleton<Platform.DradevoPlatform>.Inst.trackerPauseEnable)
				{
					Singleton<Platform.DradevoTrackerPlatform>.Inst.TrackerEventGamePlayStart();
				}
			}
		}
	}
	[Serializable]
	public class LogItem
	{
		public string time;
		public string type;
		public string log;
		public string stack;
	}
	[Serializable]
	public class CLogList
	{
		public List<LogItem> Items = new List<LogItem>();
	}
	public int LogCount { get { return LogList.Items.Count; } }
	private CLogList LogList = new CLogList();

    /// <summary>
    /// Keeps a rolling history. Once more than 1000 items exist, the oldest item is removed and its
    /// object reused for the new line, so the list stays at 1001 entries at most. Exceptions are
    /// also pushed to the server as GameException requests.
    /// </summary>
    public void HandleLog(string logString, string stackTrace, LogType type)
    {
		LogItem i = null;
		if(LogList.Items.Count > 1000)
		{
			i = LogList.Items[0];
			LogList.Items.RemoveAt(0);
		}
		else
		{
			i = new LogItem();
		}

		i.time = DateTime.Now.ToString("MM-dd HH:mm:ss");
		i.type = type.ToString();
		i.log = logString;
		i.stack = stackTrace;

        LogList.Items.Add(i);
		if(type == LogType.Exception)
		{
			Singleton<App.Net.ApiTrans>.Inst.Push(new App.Net.GameException.Req(logString, stackTrace));
		}
    }


	/// <summary>
	/// Serializes the log list to JSON, compresses it with zlib and then AES-encrypts the result.
	/// LoadLog reverses these steps in the opposite order.
	/// </summary>
	public string GetLogMessage()
    {
        string txt = NJson.Encode<CLogList>(LogList);
		txt = Zlib.Zip(txt);
		txt = AES128Cipher.Instance.EncryptText(txt, "YOUR_LOG_ENCRYPTION_KEY");
		return txt;
    }

	public void SaveLog()
	{
		string txt = GetLogMessage();
		// Same file name as LoadLog, under the platform's persistent data folder.
		string path = string.Format("{0}{1}.logger.dat", Application.persistentDataPath, Path.DirectorySeparatorChar);
		File.WriteAllText(path, txt);
	}

	/// <summary>
	/// Hold the intermediate stages of the last LoadLog call.
	/// </summary>
	private string txt = string.Empty;
	private string decrypt = string.Empty;
	private string json = string.Empty;
	public void LoadLog()
	{
		try
		{
			string path = string.Format("{0}{1}.logger.dat", Application.persistentDataPath, Path.DirectorySeparatorChar);
			// A first run with no saved file leaves the list as it is. Any read, decrypt, unzip or
			// decode failure is only logged.
			if(File.Exists(path) == false)
			{
				return;
			}
			txt = File.ReadAllText(path);
			decrypt = AES128Cipher.Instance.DecryptText(txt);
			json = Zlib.UnZip(decrypt);
			CLogList item = NJson.Decode<CLogList>(json);
			if(item != null)
			{
				LogList.Items.InsertRange(0, item.Items);
			}
		}
		catch (Exception e)
		{
			DebugX.LogException(e);
		}
	}
	//====================================================================

	public void Reload()
	{
		try
		{
			// Helper jump data is cleared before reconnecting, so no stale jump skill or gauge
			// survives into the refreshed account.
			ClearHelerData();

            Singleton<App.Net.ApiTrans>.Inst.Reconnect();
			Singleton<App.Net.ApiTrans>.Inst.PushSync(new App.Net.AccountGet.Req(), OnAccountRecv);
		}
		catch (Exception ex)
		{
			AppLogger.OnException(ex);
		}
	}

	public void ClearHelerData()
	{
		if (Global.Manager != null && Global.Manager.Battle != null && Global.Manager.Battle.Now != null
			&& Global.Manager.Battle.Now.Helper != null)
		{
			Global.Manager.Battle.Now.Helper.pJumpSkill = null;
		}

		if (Global.Data != null && Global.Data.User != null)
		{
			Global.Data.User.ClearHelerJumpGauge();
		}
	}
	
	/// <summary>
	/// Tracks progress in step so the quit message shows which stage failed. For example, if decode
	/// and Reset succeed but User.Init throws, step is 2 and the reason is "OnAccountRecv.2". A
	/// non-success result or a decode failure reports 0.
	/// </summary>
	protected void OnAccountRecv(string result, string reply, App.Net.ReqBase reqBase)
    {
        int step = 0;
        try
        {
            if (result != "success")
            {
                throw new Exception(result);
            }
            var ack = NJson.Decode<App.Net.AccountGet.Ack>(reply);
            step++;
            Global.Data.User.Reset();
            step++;
            Global.Data.User.Init(ack.account);
            step++;
            Global.Data.Guild.Season = ack.season;
            step++;
            Global.Manager.UI.Panel.LoadScene("Scenario", false);
            step++;
            Global.Manager.Battle.Now.OnSystemPopup(App.Enum.SYSTEMPOPUP_TYPE.RECONNECT, 3);
        }
        catch (Exception ex)
        {
            Singleton<App.Net.ApiTrans>.Inst.QuitByServer("OnAccountRecv." + step, ex);
        }
    }

	//====================================================================
	
	public enum RTState
	{
		SKILL_SHOP = 0,
		MAIN_FAIRY_CANDY = 1,
		MAIN_FAIRY_GAIN = 2,
		MAIN_FAIRY_WAHOO = 3
	}
	
	public void SetRenderTargetState(RTState state)
	{
		switch (state)
		{
			case RTState.SKILL_SHOP:
				break;
			case RTState.MAIN_FAIRY_CANDY:
				break;
			case RTState.MAIN_FAIRY_GAIN:
				break;
			case RTState.MAIN_FAIRY_WAHOO:
				break;
		}
	}
	
	//==============================================

	public GameObject GetCharSkillShop_Char()
	{
		return this._CharSkillShop_Char;
	}

	public GameObject GetMain_Fairy()
	{
		return this._Main_Fairy;
	}

	/// <summary>
	/// Shows a lobby character model on the render target. The prefab name is chosen in this order:
	/// costume preview, owned character (its costume if nonzero), owned helper (likewise), index
	/// 3001 from the helper table, and otherwise the character table. The fairy is hidden first so
	/// only one model is visible.
	/// </summary>
	public void SetCharSkillShopRenderTarget( int _nowIdx, bool _costumePreview = false ,int _costumePreviewIdx = 0)
	{
		HideFairy ();

		if (this._CharSkillShop_Char == null || _CharSkillShop_SelectIndex == -1)
		{
			// Returns the previous model to the originals pool, inactive, before a new one is
			// chosen.
			if(this._CharSkillShop_Char != null)
			{
				this._CharSkillShop_Char.transform.SetParent( Inst.GoOrgPool.transform );
				this._CharSkillShop_Char.SetActive( false );
			}

			string sFolder = "Lobby_Character/";

			string sModuleName = string.Empty;
			if ( _costumePreview == true)
			{
				sFolder = "Lobby_Character/Costume/";
				sModuleName = Singleton<Table.Manager>.Inst.Data.pCostume.Items[_costumePreviewIdx].Prefab + "_Chr_Lobby" ;
			}
			else if ( Global.Data.User.CharacterInven.ContainsKey(_nowIdx))
			{
				int costume = Global.Data.User.CharacterInven[ _nowIdx ].costume;
				
				if (costume != 0)
				{
					sFolder = "Lobby_Character/Costume/";
					sModuleName = Singleton<Table.Manager>.Inst.Data.pCostume.Items[costume].Prefab + "_Chr_Lobby" ;
				}
				else
				{
					sModuleName = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[_nowIdx].Prefab + "_Chr_Lobby" ;
				}
			}
			else if ( Global.Data.User.HelperInven.ContainsKey(_nowIdx) )
			{
				int helpCostume = Global.Data.User.HelperInven[ _nowIdx ].costume;

				if (helpCostume != 0)
				{
					sFolder = "Lobby_Character/Costume/";
					sModuleName = Singleton<Table.Manager>.Inst.Data.pCostume.Items[helpCostume].Prefab + "_Chr_Lobby" ;
				}
				else
				{
					sModuleName = Singleton<Table.Manager>.Inst.Data.pHelper.Items[_nowIdx].Prefab + "_Chr_Lobby" ;
				}
			}else if ( _nowIdx == 3001 )
			{
				sModuleName = Singleton<Table.Manager>.Inst.Data.pHelper.Items[_nowIdx].Prefab + "_Chr_Lobby" ;
			} else {
				sModuleName = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[_nowIdx].Prefab + "_Chr_Lobby" ;
			}
				
			// Reuses a pooled original with the same prefab name. Only a miss triggers a fresh
			// load.
			Transform trsOrg = Inst.GoOrgPool.transform.Find(Global.Utils.GetPrefabName(sModuleName));
			if (trsOrg != null)
			{
				this._CharSkillShop_Char = trsOrg.gameObject;
			}
			else
			{
				//load
				this._CharSkillShop_Char = Global.Manager.Resource.LoadResourceOrg( sFolder + sModuleName , true ) as GameObject;
			}	
			
			// A failed load leaves the camera untouched and returns early.
			if (this._CharSkillShop_Char == null) return;
			
			this._CharSkillShop_Char.SetActive( true ); 
			
			this._CharSkillShop_Char.transform.SetParent( objCharSkillShop_RenderTarget.transform );

			this._CharSkillShop_Char.transform.position = Vector3.zero;
			// Setting localPosition after position wins, so the model ends at the render-target
			// parent's origin.
			this._CharSkillShop_Char.transform.localPosition = Vector3.zero;
			this._CharSkillShop_Char.transform.rotation = Quaternion.identity;
		}

		
		// Looked up by name once and cached. The scene must contain CameraMgr with a
		// RenderTargetCamera child.
		if (this._CharSkillShop_Cameara == null)
		{
			Transform cameraTr = GameObject.Find ("CameraMgr").gameObject.transform.Find ("RenderTargetCamera");
			this._CharSkillShop_Cameara = cameraTr.gameObject;	
		}
		this._CharSkillShop_Cameara.SetActive( true );
	}
//////////////////////////////////////////////////////////////////////////////////////////////////
	
	public void SetFairyRenderTarget( bool bLoad = false ) 
	{
		string sFolder = "PC/Guild_mascot/";

		string sModuleName = "Fairy_00";
		Transform trsOrg = Inst.GoOrgPool.transform.Find(Global.Utils.GetPrefabName(sModuleName));
		if (trsOrg != null)
		{
			this._Main_Fairy = trsOrg.gameObject;
		}
		else
		{
			//load
			this._Main_Fairy = Global.Manager.Resource.LoadResourceOrg( sFolder + sModuleName , true ) as GameObject;
		}	
		
		if (this._Main_Fairy == null) return;
		
		this._Main_Fairy.SetActive( true ); 
		
		this._Main_Fairy.transform.SetParent( objCharSkillShop_RenderTarget.transform );

		this._Main_Fairy.transform.position = Vector3.zero;
		this._Main_Fairy.transform.localPosition = Vector3.zero;
		this._Main_Fairy.transform.rotation = Quaternion.identity;

		this._Main_Fairy.transform.Find("Fairy_01").GetComponent<SkinnedMeshRenderer>().enabled = true;
		CheckShowFairy();
		if (this._CharSkillShop_Cameara == null)
		{
			Transform cameraTr = GameObject.Find ("CameraMgr").gameObject.transform.Find ("RenderTargetCamera");
			this._CharSkillShop_Cameara = cameraTr.gameObject;	
		}
		
		this._CharSkillShop_Cameara.SetActive( true );
		_CharSkillShop_Cameara.transform.Find("Directional light").gameObject.SetActive(false);
	}

	/// <summary>
	/// Pools the character model and turns the render camera off, relighting it, only when no fairy
	/// is left either. ShowFairy then brings back a fairy hidden by SetCharSkillShopRenderTarget.
	/// </summary>
	public void ClearCharSkillShop()
	{
		if (this._CharSkillShop_Char)
		{
			this._CharSkillShop_Char.SetActive( false );
			this._CharSkillShop_Char.transform.SetParent(  Inst.GoOrgPool.transform );
			this._CharSkillShop_Char = null;
		}
			
		if ( this._CharSkillShop_Cameara && !this._CharSkillShop_Char && !this._Main_Fairy )
		{
			this._CharSkillShop_Cameara.SetActive( false );
			_CharSkillShop_Cameara.transform.Find("Directional light").gameObject.SetActive(true);
		}

		ShowFairy();
	}

	/// <summary>
	/// Starts at -1. SetCharSkillShopRenderTarget rebuilds the model while it is -1.
	/// </summary>
	private int _CharSkillShop_SelectIndex = -1;

	/// <summary>
	/// Mirrors ClearCharSkillShop for the fairy, and also drops the candy effect so a later fairy
	/// starts without one.
	/// </summary>
	public void ClearMainFairy()
	{
		if (this._Main_Fairy)
		{
			if(this.currEff)
			{
				currEff.SetActive(false);
			}
			this._Main_Fairy.SetActive( false );
			this._Main_Fairy.transform.SetParent(  Inst.GoOrgPool.transform );
			this._Main_Fairy = null;
			currEff = null;
		}
		
		if ( this._CharSkillShop_Cameara && !this._CharSkillShop_Char && !this._Main_Fairy )
		{
			this._CharSkillShop_Cameara.SetActive( false );
			_CharSkillShop_Cameara.transform.Find("Directional light").gameObject.SetActive(true);
		}
	}
	
	public void HideFairy()
	{
		if( this._Main_Fairy) {
			this._Main_Fairy.transform.Find("Fairy_01").GetComponent<SkinnedMeshRenderer>().enabled = false;
		}
		if(this.currEff) this.currEff.SetActive(false);
	}

	public void ShowFairy()
	{
		// The mesh is shown only while no character model occupies the render target. The effect
		// object is reactivated either way.
		if (this._Main_Fairy && !this._CharSkillShop_Char)
		{
			this._Main_Fairy.transform.Find("Fairy_01").GetComponent<SkinnedMeshRenderer>().enabled = true;
		}
		if (this.currEff)this.currEff.SetActive(true);
	}

	/// <summary>
	/// Acts only when no fairy exists. It opens the guild fairy panel and picks the candy effect
	/// from that stage's reward. SetCandyFairy can find the effect only if a fairy exists by then.
	/// </summary>
	public void SetCandyEff(int StageNo)
	{
		if(Inst.GetMain_Fairy() == null)
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_FAIRY_PANEL);
			SetCandyFairy (Global.Data.User.StageReward [StageNo].MimicCandy);
			CheckShowFairy ();
		}
	}

	public void SetCandyFairy(int type)
	{
		string prefEff = "Fairy_Point001/NPC_Fairy_Soul_ball_{0}";
		string FairyEff = null;

		// Maps 7010 to Blue and 7020 to Red. Every other value, including 7030, gives Rainbow.
		switch(type)
		{
		case 7010:
			FairyEff = string.Format(prefEff,"Blue");
			break;
		case 7020:
			FairyEff = string.Format(prefEff,"Red");
			break;
		case 7030:
			FairyEff =  string.Format(prefEff,"Rainbow");
			break;
		default:
			FairyEff =  string.Format(prefEff,"Rainbow");
			break;
		}
		if(this._Main_Fairy)
		{
			// The effect is a child found by path under the fairy model, such as
			// "Fairy_Point001/NPC_Fairy_Soul_ball_Red".
			currEff = this._Main_Fairy.transform.Find(FairyEff).gameObject;
		}
	}

//-----------

	
	public void CheckShowFairy()
	{
		if (!this._CharSkillShop_Char)
		{
			ShowFairy();
		} else {
			HideFairy();
		}
	}
	
//////////////////////////////////////////////////////////////////////////////////////////////////
	
	
	public int ScenarioEndDelay
	{
		get 
		{
			// Read from the table on first access and cached. A table value of -1 would be read
			// again on every access.
			if (scenarioEndDelay == -1) 
			{ 
				scenarioEndDelay = (int)Singleton<TableConst>.Instance.Scenario_End_Delay; 
				DebugX.LogFormat("scenarioEndDelay : {0}", scenarioEndDelay);
			}

			return scenarioEndDelay; 
		}
	}

	//=========================================================

	protected GamePlatform platform;
	public GamePlatform Platform
	{
		get
		{
			// Added to this object on first access and reused afterwards.
			if (platform == null)
			{
				platform = gameObject.AddComponent<GamePlatform>() as GamePlatform;
			}
			return platform;
		}
	}

	//=========================================================

	protected Platform.IAPBase iap;
	public Platform.IAPBase IAP
	{
		get
		{
			if (iap == null)
			{
				// Only the three listed markets get an IAP component. For any other market the
				// property returns null.
				switch (App.Const.Market)
				{
					case (int)EMarket.MARKET_GOOGLE:
					case (int)EMarket.MARKET_APPLE:
					case (int)EMarket.MARKET_JTM:
						iap = gameObject.AddComponent<Platform.IAP>();
						break;
				}
			}
			return iap;
		}
	}

	//=========================================================
	protected AudioSource bgPlay;
	protected AudioSource ambPlay;

	protected int bgmnow = 0;
	protected int ambnow = 0;

	public AudioSource InitBGM(int idx)
	{
		if (bgPlay == null)
		{
			bgPlay = gameObject.AddComponent<AudioSource>();
		}
		if (ambPlay == null)
		{
			ambPlay = gameObject.AddComponent<AudioSource>();
		}
		
		return bgPlay ;
	}

	public AudioSource PlayBGM(int idx)
	{
		if (bgPlay == null) bgPlay = gameObject.AddComponent<AudioSource>();

		// Asking for the clip already recorded in bgmnow is a no-op, so repeated calls do not
		// restart the track.
		if (bgmnow == idx)
		{
			return bgPlay;
		}
	
		bgmnow = idx;

		bgPlay.clip = Global.Manager.Resource.LoadAudioClip(idx);
		bgPlay.loop = true;
		bgPlay.Play();
		// With background music off, the clip is still loaded and bgmnow recorded, so StartBGM can
		// resume it later.
		if (Global.Data.User.Option.BackMusic == 0)
			StopBGM();
		return bgPlay;
	}

	public AudioSource PlayAMB(int idx)
	{
		if (ambPlay == null) ambPlay = gameObject.AddComponent<AudioSource>();
		
		if (ambnow == idx)
		{
			return ambPlay;
		}
	
		ambnow = idx;
		// Index 0 means no ambience and stops the current one.
		if (idx == 0)
		{
			ambPlay.Stop();
			return ambPlay;
		}

		ambPlay.clip = Global.Manager.Resource.LoadAudioClip(idx);
		ambPlay.loop = true;
		ambPlay.Play();
		if (Global.Data.User.Option.EffectMusic == 0)
			StopAMB();

		return ambPlay;
	}

	//
	public void StartBGM()
	{
		if (bgmnow == 0)
		{
			return;
		}
	
		// Clears bgmnow so PlayBGM's same-index check does not skip the reload of the previous
		// track.
		int prev = bgmnow;
		bgmnow = 0;
		PlayBGM(prev);
	}

	public void StopBGM()
	{
		bgPlay.Stop();
	}

	public void StartAMB()
	{
		if (ambnow == 0)
		{
			return;
		}
	
		int prev = ambnow;
		ambnow = 0;
		PlayAMB(prev);
	}

	public void StopAMB()
	{
		ambPlay.Stop();
	}
	
	public void StartGameBGM (GAME_MODE _eGamemode, int MapID)
	{
		// Does nothing until the map is created. Dungeon mode uses MapID % 3 to pick Dungeon_0, 1
		// or 2, and other modes pick Dungeon, Forest or Beach. For example, a scenario with MapID
		// 7 gives 7 % 3 = 1, so Forest plays BGM 10016 with AMB 0, which stops ambience. A
		// negative MapID gives a negative remainder and falls to the last branch.
		bool created = Map.IsCreateMap();
		
		if(created)
		{
			EMapStyle MapStyle = EMapStyle.EDungeon;
			int BGM = 10003;
			int AMB = 0;
			
			////////////Dungeon
			if ( _eGamemode == GAME_MODE.DUNGEON )
			{
				if ( MapID % 3 == 0)
				{
					MapStyle = EMapStyle.EDungeon_0;
				}
				else if ( MapID % 3 == 1 )
				{
					MapStyle = EMapStyle.EDungeon_1;
				}
				else
				{
					MapStyle = EMapStyle.EDungeon_2;
				}
			}
			//SCENARIO
			else if ( MapID % 3 == 0 )
			{
				MapStyle = EMapStyle.EDungeon;
			}
			else if ( MapID % 3 == 1 )
			{
				MapStyle = EMapStyle.EForest;
			}
			else 
			{
				MapStyle = EMapStyle.EBeach;
			}
			
			switch ( MapStyle )
			{
				case EMapStyle.EDungeon:
					BGM = 10003;
					AMB = 0;
					break;
				case EMapStyle.EForest:
					BGM = 10016;
					AMB = 0;
					break;
				case EMapStyle.EBeach:
					BGM = 10015;
					AMB = 10017;
					break;
				case EMapStyle.EDungeon_0:
					BGM = 10003;
					AMB = 0;
					break;
				case EMapStyle.EDungeon_1:
					BGM = 10003;
					AMB = 0;
					break;
				case EMapStyle.EDungeon_2:
					BGM = 10003;
					AMB = 0;
					break;
			}
		
			PlayBGM( BGM );
			PlayAMB( AMB );
		}
	}

	/// <summary>
	/// Replaces index with the Idx of a random entry from that sound group, chosen by
	/// Random.Range(0, Count), whose upper bound is exclusive. It returns false and leaves index
	/// unchanged when the group is unknown.
	/// </summary>
	public bool GetVoiceSound(ref int index) 
	{ 
		if (Singleton<Table.Manager>.Inst.GenData.Sound.ContainsKey(index) == false) return false;

		Table.Ganerate.SoundList list = Singleton<Table.Manager>.Inst.GenData.Sound[index];
		
		int random = UnityEngine.Random.Range(0, list.Count);
		
		index = list[random].Idx;

		return true;
	}

	public void StopSound()
	{
		StopBGM();
		StopAMB();
	}

	protected Platform.Ads ads;

	public Platform.Ads Ads
	{
		get
		{
			return ads;
		}
	}

	private float skillUpLast = 0;
	private App.Net.PcSkillLevelUp.Req skillReq = null;

	/// <summary>
	/// Batches level-ups. Repeated calls for the same idx, skill and kind only raise after, so one
	/// request covers several levels. A call for a different target sends the pending request at
	/// once and starts a new one.
	/// </summary>
	public void OnSkillLvUp(int idx, int skill, SKILL_KIND kind, int level)
	{
		try
		{
			skillUpLast = UnityEngine.Time.realtimeSinceStartup;
			if (skillReq == null)
			{
				skillReq = new App.Net.PcSkillLevelUp.Req(idx, skill, (int)kind, level);
			}
			else if (skillReq.idx == idx && skillReq.skill == skill && skillReq.kind == (int)kind)
			{
				skillReq.after = level;
			}
			else
			{
				App.Net.PcSkillLevelUp.Req prev = skillReq;
				skillReq = new App.Net.PcSkillLevelUp.Req(idx, skill, (int)kind, level);
				SendSkillLevelUp(prev);
			}
		}
		catch (Exception ex)
		{
			AppLogger.OnException(ex);
		}
	}
	
	/// <summary>
	/// Same batching as the other overload, but also stores cost. The overload without cost keeps
	/// whatever cost was stored last.
	/// </summary>
	public void OnSkillLvUp(int idx, int skill, SKILL_KIND kind, int level, string cost)
	{
		try
		{
			skillCost = cost;
			skillUpLast = UnityEngine.Time.realtimeSinceStartup;
			if (skillReq == null)
			{
				skillReq = new App.Net.PcSkillLevelUp.Req(idx, skill, (int)kind, level);
			}
			else if (skillReq.idx == idx && skillReq.skill == skill && skillReq.kind == (int)kind)
			{
				skillReq.after = level;
			}
			else
			{
				App.Net.PcSkillLevelUp.Req prev = skillReq;
				skillReq = new App.Net.PcSkillLevelUp.Req(idx, skill, (int)kind, level);
				SendSkillLevelUp(prev);
			}
		}
		catch (Exception ex)
		{
			AppLogger.OnException(ex);
		}
	}
	
	/// <summary>
	/// Sends the pending request once two seconds of real time pass without a new level-up. For
	/// example, level-ups at 10.0 and 10.5 seconds are sent together by a check at 12.6 seconds. A
	/// zero skillUpLast means nothing is pending.
	/// </summary>
	public void CheckSkillLvUp()
	{
		try
		{
			if (skillUpLast == 0)
			{
				return;
			}
			if (Time.realtimeSinceStartup - skillUpLast < 2.0f)
			{
				return;
			}
			App.Net.PcSkillLevelUp.Req prev = skillReq;
			SendSkillLevelUp(prev);
			skillReq = null;
			skillUpLast = 0;
		}
		catch (Exception ex)
		{
			AppLogger.OnException(ex);
		}
	}

	string skillCost = string.Empty;
	private void SendSkillLevelUp(App.Net.PcSkillLevelUp.Req req)
	{
		// The callback reads skillCost when the reply arrives, so it logs the latest stored cost,
		// not necessarily the one given with this request.
		Singleton<App.Net.ApiTrans>.Inst.Push(req, (result, reply, reqBase) => {
			try
			{
				if (result != "success")
				{
					return;
				}
				var req2 = (App.Net.PcSkillLevelUp.Req)reqBase;
				Global.GLog_PcSkillLevelUp(req2.idx, req2.skill, (int)req2.before, (int)req2.after, skillCost);
				Global.Manager.UI.Panel.RefreshRankingScore();
			}
			catch (Exception ex)
			{
				AppLogger.OnException(ex);
			}
		});
	}

	private float levelUpLast = 0;
	public void OnPcLevelUp()
	{
		try
		{
			levelUpLast = UnityEngine.Time.realtimeSinceStartup;
		}
		catch (Exception ex)
		{
			AppLogger.OnException(ex);
		}
	}

	/// <summary>
	/// Uses the same two-second quiet period as skill level-ups, then syncs golds only when the
	/// current battle is in scenario mode.
	/// </summary>
	public void CheckPcLevelUp()
	{
		try
		{
			if (levelUpLast == 0)
			{
				return;
			}
			if (Time.realtimeSinceStartup - levelUpLast < 2.0f)
			{
				return;
			}
			if (Global.Manager.Battle.Now.Mode == GAME_MODE.SCENARIO)
			{
				(Global.Manager.Battle.Now as App.Game.Scenario).SyncForGolds(true);
			}
			levelUpLast = 0;
		}
		catch (Exception ex)
		{
			AppLogger.OnException(ex);
		}
	}

	private bool _SleepMode = false;

	/// <summary>
	/// Switches the renderers of the helper, every unit, the map and the UI panels off or on
	/// together. Sleeping caps the frame rate at 30, and waking restores the user's FPS setting.
	/// </summary>
	public void SleepMode(bool _Check)
	{
		_SleepMode = _Check;

		if( Global.Manager.Battle.Now.Helper != null )
		{
			for( int i = 0; i < Global.Manager.Battle.Now.Helper.pawn.ArrRenderer.Length; i++ )
			{
				Global.Manager.Battle.Now.Helper.EnableRenderer(!_Check);
			}
		}

		for( int i = 0; i < Global.Manager.Battle.Now.newctrlList.Units.Count; i++ )
		{
			NewGameUnit _unit = Global.Manager.Battle.Now.newctrlList.Units[i ];

			if( _unit != null )
			{
				_unit.EnableRenderer(!_Check);
			}
		}

		if ( Map != null )
		{
			Map.EnableRenderer(!_Check);
		}
		
		if( _Check )
		{
			Global.Manager.UI.Panel.SetPanelRendererEnableFalse();
		}
		else
		{
			Global.Manager.UI.Panel.SetPanelRendererEnableTrue();
		}

		if( _Check )
		{
			Application.targetFrameRate = 30;
		}
		else
		{
			Global.Data.User.ResetFPS();
		}
	}

	public bool IsSleepMode()
	{
		return _SleepMode; 
	}

	//=========================================================

	public class CPool : MonoBehaviour
	{
		private GameObject _ClearChildObject;
		private bool _ClearReturnValue;

		public void CheckExpireObject()
		{
			checkExpireObject(gameObject);
		}

		/// <summary>
		/// Each call releases at most one object per level: the inactive child with an ObjectID
		/// that has the smallest AccessTime, and only if that time is more than 300 seconds old.
		/// For example, with now 1000 and times 600, 650 and 800, the first two qualify (900 and
		/// 950 are below 1000) and 600 is chosen. Children whose name starts with "Effects" before
		/// any '/' are searched recursively instead.
		/// </summary>
		protected void checkExpireObject(GameObject parent)
		{
			long now = Global.Utils.Secs();
			GameObject oldest = null;
			long oldestTime = now;

			foreach (Transform child in parent.transform)
			{
				GameObject childObject = child.gameObject;
				if (childObject.name.Split('/')[0] == "Effects")
				{
					checkExpireObject(childObject);
					continue;
				}

				if (childObject.activeSelf)
				{
					continue;
				}

				App.Manager.Resource.ObjectID objectId = childObject.GetComponent<App.Manager.Resource.ObjectID>();
				if (objectId == null)
				{
					continue;
				}

				if (objectId.AccessTime + 300 < now)
				{
					if (oldestTime < objectId.AccessTime)
					{
						continue;
					}
					oldestTime = objectId.AccessTime;
					oldest = childObject;
				}
			}

			if (oldest != null)
			{
				string objectName = oldest.name;
				// Falls back to Destroy when the resource manager does not release the object.
				bool released = Global.Manager.Resource.Release(oldest, true);
				if (!released)
				{
					Destroy(oldest);
				}
				AppLogger.Debug(">>>>>> checkExpireObject.Destory. {0}({1})", objectName, released);
			}
		}

		/// <summary>
		/// Empties the pool by releasing every child through the resource manager, and destroys any
		/// child it does not release.
		/// </summary>
		public void Clear()
		{
			foreach (Transform child in gameObject.transform)
			{
				_ClearChildObject = child.gameObject;
				if (_ClearChildObject != null)
				{
					_ClearReturnValue = false;
					_ClearReturnValue = Global.Manager.Resource.Release(_ClearChildObject, true);
					if (!_ClearReturnValue)
					{
						Destroy(_ClearChildObject);
					}
				}
			}
		}
	}
}
