using UnityEngine;
using Core.Utils;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Table.Sheet;
using Table;
using System;
using System.IO;
using App.Enum;
using System.Diagnostics;
using Platform;
using App;
using Data = App.Data;
using Net = App.Net;
using Log = Core.Utils.AppLogger;
using Game = App.Game;
using Debug = Core.Utils.DebugX;

public class Global
{
	public class CInfo
	{
		protected string cdn = string.Empty;
		public string CDN { get { return cdn; } set { cdn = value; } }
		protected string s3 = "http://static-tables.example";
		public string S3 { get { return s3; } set { s3 = value; } }
		public string Maintenance { get { return string.Format( "{0}/{1}/game.json?version={2}", s3, branch, DateTime.Now.ToFileTime() ); } }
		public string ReviewURL { get { return string.Format( "{0}/live/review_aos.dat?version={1}", s3, DateTime.Now.ToFileTime() ); } }
		protected string url = "ws://event-socket.example:8080/api-event-socket";
		public string URL { get { return url; } set { url = value; } }
		protected string branch = "Live";
		public string Branch { get { return branch; } set { branch = value;} }		
		public string Language { get; set; }
		public string PushKey { get; set; }
		protected Dictionary<string, string> httpHeader = new Dictionary<string, string>();
		public int NextOffLimit = 0;		
		protected long resumeTime;
		public long ResumeTime { get { return resumeTime; } set { resumeTime = value; } }
		protected string userKeyFile;
		protected Net.StringMap<string> guildMap;
		protected string guildFile;
		public LocalData Local = new LocalData();
		public bool MimicReward = false;
		public bool DisplayLog
		{
			get { return displayLog; }
			set { displayLog = value; }
		}
		public string TableVersion { get; set; }
		public float Zoom { get; set; }
		public bool FullRageMode { get;	set; }
		public Dictionary<int, bool> EventNotify = new Dictionary<int, bool>();

		public bool fairyFruit = false;
		
		public int MaxEnableLv { get; set; }

		public int IgnoreFever { get; set; }		

		//!<수동 관리해야하는 리소스들 전부 할당
		public bool IsAllocMem { get; set; }
		public bool IsShowIapPopUp { get; set; }
		public bool Agreement { get; set; }
		public Dictionary<string, string> HttpHeader { get { return httpHeader; } }
		public string UserKeyFile { get { return userKeyFile; } }
		public string UserKeyEnc { get { return "YOUR_USER_KEY_ENCRYPTION_KEY"; } }
		public Dictionary<string, string> Etc { get; set; }
		public Net.EventMap Events { get; set; }
		public int EventVersion { get; set; }
		public Net.SuddenEventMap SuddenEvents { get; set; }
		public int SuddenEventVersion { get; set; }
		protected string localOptionFile;
		protected Data.User.LocalOpiton localOption;
		protected bool displayLog;		
		public string UserKey
		{
			get
			{
				try
				{
					if( File.Exists( Global.Info.UserKeyFile ) == false )
						return string.Empty;
					string text = File.ReadAllText( Global.Info.UserKeyFile );
					return AES128Cipher.Instance.DecryptText( text, Global.Info.UserKeyEnc );
				}
				catch
				{
					return string.Empty;
				}				
			}
		}
		public long OffPauseTime { get; set; }
		public string BasicFont
		{
			get
			{
				return Table.Manager.Inst.Data != null ? Table.Manager.Inst.Data.pLanguage.Items[ Language ].Font : "Font/NanumBarunGothicBold";				
			}
		}
		public string InfoFont
		{
			get
			{
				return "THEjunggt160";
			}
		}
		public int OffLimitTime
		{
			get
			{
				if( NextOffLimit == 0 )
					return (int)Table.Manager.Inst.Data.pCONST.Items["OFFLINE_REWARD_DELAY"].Value;
				int retValue = NextOffLimit;
				NextOffLimit = 0;
				return retValue;
			}			
		}
		public int _a;
		public int PvPAuto { get { return _a; } }
		public void SetPvPAuto( int value ) { _a = value;}

		public int _levelup;
		public int LevelUpAuto { get { return _levelup; } }
		public void SetLevelUpAuto( int value ) { _levelup = value; }

		public int _stagebackcheck;
		public int StageBackCheck { get { return _stagebackcheck; } }
		public void SetStageBackCheck( int value ) { _stagebackcheck = value; }

		public int _grouprankshowreward;
		public int GroupShowRankReward { get { return _grouprankshowreward; } }
		public void SetGroupShowRankReward(int value) { _grouprankshowreward = value; }

		public float EffectMusicVolume = 0.6f;

		public int nTestID = 0;

		public bool hotDealAlarmActive { get; set; }
		public string GuildMid
		{
			get
			{
				if( guildMap.ContainsKey( "GuildMid" ) )
					return guildMap[ "GuildMid" ];
				return string.Empty;
			}
			set
			{
				guildMap[ "GuildMid" ] = value;
				SaveGuild();
			}
		}
		public int MimicSeason
		{
			get
			{
				if( guildMap.ContainsKey( "MimicSeason" ) )
					return Convert.ToInt32( guildMap[ "MimicSeason" ] );
				return 0;
			}
			set
			{
				guildMap[ "MimicSeason" ] = value.ToString();
				SaveGuild();
			}
		}

		public Data.User.LocalOpiton LocalOption
		{
			get
			{
				if( localOptionFile == null ) { 
					localOptionFile = string.Format( "{0}{1}.localOption.dat", Application.persistentDataPath, Global.Data.User.Uid );					
				}
				if( localOption == null )
				{
					if( File.Exists( localOptionFile ) )
					{
						string text = File.ReadAllText( localOptionFile );
						localOption = NJson.Decode<Data.User.LocalOpiton>( text );
					}
					else localOption = new Data.User.LocalOpiton();					
				}
				return localOption;
			}
		}

        public bool IsAttendanceOpen { get; set; }

		public bool IsFailDungeon { get; set; }

		public bool IsGameEventRPSOpen { get; set; }

		public bool IsGameEventOneStoreOpen { get; set; }

		public bool IsGameEventGoldenPigOpen { get; set; }

		private string saveDir = string.Empty;
		private string localPath = string.Empty;

		public void InitCInfo()
		{
			try
			{
				saveDir = string.Format("{0}{1}USER", Application.persistentDataPath, Path.DirectorySeparatorChar);
				if (!System.IO.Directory.Exists(saveDir))
					System.IO.Directory.CreateDirectory(saveDir);

				localPath = string.Format("{0}{1}{2}.dat", saveDir, Path.DirectorySeparatorChar, ".local.property");
				if (File.Exists(localPath))
				{
					string text = File.ReadAllText(localPath);
					Local = NJson.Decode<LocalData>(text);
				}

				userKeyFile = string.Format("{0}{1}.userKey.dat", Application.persistentDataPath, Path.DirectorySeparatorChar);

				guildFile = string.Format("{0}{1}.guildMap.dat", saveDir, Path.DirectorySeparatorChar);

				if (File.Exists(guildFile))
				{
					string text = File.ReadAllText(guildFile);
					guildMap = NJson.Decode<Net.StringMap<string>>(text);
				}
				if (guildMap == null)
					guildMap = new Net.StringMap<string>();

				string language = PlayerPrefs.GetString("language");
				if (language == string.Empty)
				{
					switch (UnityEngine.Application.systemLanguage.ToString())
					{
						case "Korean": Language = "KO"; break;
						case "Japanese": Language = "JP"; break;
						case "ChineseSimplified": Language = "CS"; break;
						case "ChineseTraditional": Language = "CT"; break;
						default: Language = "EN"; break;
					}

					PlayerPrefs.SetString("language", Language);
					PlayerPrefs.Save();
				}
				else
				{
					Language = language;
				}
            }
			catch( System.Exception e )
			{
                Debug.LogWarning(e);
			}
		}
		
		
		protected void SaveGuild()
		{
			try 
			{
				string text = NJson.Encode(guildMap);
				File.WriteAllText(guildFile, text);
			}
			catch( System.Exception e )
			{
				Log.OnException( e, false );
			}
		}

		public void ResetGuild()
		{
			try
			{
				File.Delete(guildFile);
			}
			catch( System.Exception e )
			{
				Log.OnException( e, false );
			}
		}

		
		public void SaveLocalOption()
		{
			try
			{
				string text = NJson.Encode( LocalOption );
				File.WriteAllText( localOptionFile, text );
			}
			catch( System.Exception e )
			{
				Log.OnException( e, false );
			}
		}

		public class LocalData
		{
			public bool oriGameSpd = false;
		}
	}
	

	public class CData
	{		
		public Data.User User = new Data.User();		
		public Data.Guild Guild = new Data.Guild();
		public Data.Ranking Ranking = new Data.Ranking();
		public Net.OffRewards OffRewards = new Net.OffRewards();
	}

	public class CPlatform
	{
		public IAPBase	IAP;
		public Ads		Ads;		
	}

	/// <summary>
	/// 버프 능력치 종류 (BuffList.GetBuffValue 의 stats).
	/// </summary>
	public static class ENUM_BUFF
	{
		public const int HIT = (int)App.Enum.BUFF_TYPE.HIT;
	}

	public class Enum
	{
		/// <summary>
		/// 결제 (App.Net.IAP.State): 서버가 거래 번호를 준 뒤 PURCHASED, 스토어 결제를 받아 서버에 알리는 중이면 RECEIVED.
		/// </summary>
		public enum Iap
		{
			PURCHASED = 1,
			RECEIVED = 2,
		}

		/// <summary>
		/// 길드장 투표 항목 (Data.Guild.Vote 의 idx).
		/// </summary>
		public static class VOTE
		{
			public const int ETC_1 = 1;
		}
	}
	
	public class CManager
	{
		public App.Manager.Resource Resource = new App.Manager.Resource();
		public App.Manager.Scene Scene = new App.Manager.Scene();
		public App.Manager.Battle Battle = new App.Manager.Battle();
		public App.Manager.Random Random = new App.Manager.Random();
		public App.Manager.UI UI = new App.Manager.UI();
	}

	public class CPool
	{
		public Pool<ApplySkill> ApplySkill = new Pool<ApplySkill>();
		public Pool<Data.Unit.CActive> ActiveSkill = new Pool<Data.Unit.CActive>();
		public Pool<UnitDesc> UnitDesc = new Pool<UnitDesc>();
		public Pool<Stats> Stats = new Pool<Stats>();		
		public Pool<WaitTimer> Timer = new Pool<WaitTimer>();
		public Pool<Net.RewardItem> RewardItem = new Pool<Net.RewardItem>();
		public Pool<App.Buff> Buff = new Pool<App.Buff>();		
		public Pool<Net.WaitMsg> WaitMsg = new Pool<Net.WaitMsg>();
		public Pool<App.Unit.Helper> Helper = new Pool<App.Unit.Helper>();

		protected Pool<App.Unit.NewPC> NewPC = new Pool<App.Unit.NewPC>();
		public Pool<App.Unit.NewNPC> NewNPC = new Pool<App.Unit.NewNPC>();
		protected Pool<App.Unit.NewShaman> NewShaman = new Pool<App.Unit.NewShaman>();

		protected Pool<App.Unit.NewSummon> NewSummon = new Pool<App.Unit.NewSummon>();
		protected Pool<App.Unit.NewSummonBearUnit> NewSummonBear = new Pool<App.Unit.NewSummonBearUnit>();
		
		/// <summary>
		/// AllocNewPC Type에 따라 변경
		/// </summary>		
		public App.Unit.NewPC NewAllocPC( int idx )
		{
			switch (idx)
			{
				case 1006:		//! 무녀
					return NewShaman.GetObject(idx);
				default:
					return NewPC.GetObject(idx);
			}
		}

		public App.Unit.NewNPC NewallocNPC( int idx )
		{
			return NewNPC.GetObject( idx );
		}
		/// <summary>
		/// Release NewPC Type에 따라 변경
		/// </summary>		
		public void NewReleasePC(App.Unit.NewPC PC)
		{
			int idx = PC.Data.Idx;
			switch (idx)
			{
				case 1006:		//! 무녀
					NewShaman.ReleaseObject(PC as App.Unit.NewShaman);
					break;
				default:
					NewPC.ReleaseObject(PC);
					break;
			}			
		}

		public void NewReleaseNPC(App.Unit.NewNPC NPC)
		{
			NewNPC.ReleaseObject(NPC);
		}

		public App.Unit.NewSummon AllocNewSummon(int idx)
		{
			if (idx == 10111)//곰 소환수
				return NewSummonBear.GetObject(idx);
			else
				return NewSummon.GetObject(idx);
		}
		public void ReleaseNewSummon(App.Unit.NewSummon summon)
		{
			int idx = summon.Data.Idx;
			if( idx == 10111 )
				NewSummonBear.ReleaseObject(summon as App.Unit.NewSummonBearUnit);
			else
				NewSummon.ReleaseObject(summon);
		}

		public void Reset()
		{
			Timer.Clear();
			NewPC.Clear();
			NewNPC.Clear();
			NewShaman.Clear();
			NewSummon.Clear();
			Helper.Clear();
			Global.Manager.Resource.Clear();
			GameManager.Inst.GoCharPool.Clear();
			GameManager.Inst.GoPool.Clear();
			GC.Collect();
		}

		public void ResetStage(int _StageNo)
		{
			if (_StageNo <= 100)
				return;

			if (_StageNo < 1000 && _StageNo % 50 == 1)
				Reset();

			GC.Collect();
		}
	}

	public class CBox
	{
		public Game.ArmBox Arms = new Game.ArmBox();
	}

	public class CUtils
	{
		protected int tz = 9;
		protected int tzBySec = 9 * 3600;

		public long Secs()
		{
			_Secs_delta = Mathf.FloorToInt(Time.realtimeSinceStartup - clientTime);
			return serverTime + _Secs_delta;
		}
		int _Secs_delta;

		public long MSecs()
		{			
			_MSecs_delta = Time.realtimeSinceStartup - clientTime;
			long msec = serverTime * 1000 + (Mathf.FloorToInt( _MSecs_delta * 1000.0f ));
			return msec;
		}
		float _MSecs_delta;

		protected long serverTime = 0;
		protected float clientTime = 0;

		public long ServerTime
		{
			get
			{
				return serverTime;
			}
			set
			{
				if ( value > 0 && Mathf.Abs(Secs() - value) > 1 )
				{
					serverTime = value;
					clientTime = Time.realtimeSinceStartup;
				}
			}
		}
		public long TzBySec
		{
			get
			{
				return tzBySec;
			}
		}		

		public string ToRichTextFmt( MatchCollection mc, string text, float value )
		{			
			string fmt = mc[0].ToString();
			if( fmt.IndexOf( ":P" ) >= 0 )
			{
				value *= 100;
				string valueStr = string.Format( "{0:F}", value );
				
				string[] decimalNum2 = valueStr.Split(new char[] { '.' });
				if ( decimalNum2.Length > 1 && decimalNum2[1] == "00" )
					valueStr = decimalNum2[0];

				text = text.Replace(fmt, valueStr);
				return text;
			}
			return string.Format( text, value );
		}
		
		public DateTime ToLocalTime(DateTime dt)
		{
			return dt.AddHours(tz);
		}

		public DateTime GlobalTime
		{
			get
			{
				DateTime dt = new DateTime(1970, 1, 1).AddSeconds(Secs());
				return dt;
			}
		}

		DateTime _ToLocalTime_dt;
		long _ToLocalTime_secs;
		public DateTime ToLocalTime(long secs)
		{
			_ToLocalTime_dt = new DateTime(1970, 1, 1).AddSeconds(secs);
			return ToLocalTime(_ToLocalTime_dt);
		}
		DateTime __ToLocalTime_dt;
		public DateTime ToLocalTime()
		{
			_ToLocalTime_secs = Secs();
			__ToLocalTime_dt = new DateTime( 1970, 1, 1 ).AddSeconds( _ToLocalTime_secs );			
			return ToLocalTime(__ToLocalTime_dt);
		}

		public int ConvertDateTime2seconds(DateTime dt)
		{
			return (int)dt.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
		}

		public string GetPrefabName( string name )
		{
			string[] path = name.Split(new char[] { '/' });
			return path[ path.Length - 1 ];
		}

		#region DailyMissionProgress
		public void SendDailyMissionProgress(DAILYMISSION_MISSION_TYPE param, string value)
		{
			Core.Utils.Singleton<Net.ApiTrans>.Inst.Push(new Net.DailyMissionProgress.Req((int)param, value));
		}
		#endregion
	}

	public static CInfo Info = new CInfo();
	public static CData Data = new CData();
	public static CPlatform Platform = new CPlatform();
	public static CManager Manager = new CManager();
	public static CPool Pool = new CPool();
	public static CBox Box = new CBox();
	public static CUtils Utils = new CUtils();

	public static float IPhoneXOffset = 90f;
	public static float IPhoneXBotOffset = -100f;

	public static bool IsIPhoneX()
	{
		if (Screen.width / Screen.height >= 2)
		{
#if UNITY_ANDROID
			return true;
#elif UNITY_EDITOR || UNITY_STANDALONE_WIN || UNITY_WSA
			return true;
#else
			return true;
#endif
		}
		return false;
	}

	public static bool Is4_3_ratio()
	{
		float heihgt = Screen.height / 3f;
		float minus = 10f;
		if (Screen.width - minus < heihgt * 4 && heihgt * 4 < Screen.width + minus)
		{
			return true;
		}
		return false;
	}

	public static string Check_GPresto()
	{
		string strlatda = string.Empty;

		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.bishopsoft.Presto.SDK.Presto");
		strlatda = unityPlayer.CallStatic<string>("getsData");

		return strlatda;
	}

	public static void GLog_DradevoWithDraw(string dradevoUserKey)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_WITHDRAW, dradevoUserKey, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_ClickAd(int idx, string adType)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ADSCLICK, idx.ToString(), adType, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_RewardAd(int idx, string adType)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ADSREWARD, idx.ToString(), adType, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_Reborn(int stage, string reward, string price)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_REBIRTH, stage.ToString(), reward, price, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_AddCharacter(int idx, int type, int value)
	{		
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_CHARACTER_GET, idx.ToString(), type.ToString(), value.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_PcGradeUp(int idx, int before, int after, string cost)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_CHARACTER_UP, idx.ToString(), before.ToString(), after.ToString(), cost, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_PcSkillLevelUp(int idx, int skill, int before, int after, string cost)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_CHARACTER_SKILLUP, idx.ToString(), skill.ToString(), before.ToString(), after.ToString(), cost, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_EnterDungeon()
	{
		int dungeonKind = Data.User.CurrentDungeon;
		
		Net.Dungeon dungeon = Data.User.GetDungeon(Data.User.CurrentDungeon);

		switch (dungeon.Joins.Count)
		{
			case 1:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), "", string.Empty, string.Empty, string.Empty));
				break;
			case 2:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), string.Empty, string.Empty, string.Empty));
				break;
			case 3:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), string.Empty, string.Empty));
				break;
			case 4:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), dungeon.Joins[3].ToString(), string.Empty));
				break;
			case 5:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), dungeon.Joins[3].ToString(), dungeon.Joins[4].ToString()));
				break;
		}
	}

	public static void GLog_LeaveDungeon(int state)
	{
		int dungeonKind = Data.User.CurrentDungeon;
		Net.Dungeon dungeon = Data.User.GetDungeon(Data.User.CurrentDungeon);

		switch (dungeon.Joins.Count)
		{
			case 1:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), state.ToString(), string.Empty, dungeon.Joins[0].ToString(), "", string.Empty, string.Empty, string.Empty));
				break;
			case 2:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), state.ToString(), string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), string.Empty, string.Empty, string.Empty));
				break;
			case 3:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), state.ToString(), string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), string.Empty, string.Empty));
				break;
			case 4:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), state.ToString(), string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), dungeon.Joins[3].ToString(), string.Empty));
				break;
			case 5:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_DUNGEON, dungeonKind.ToString(), dungeon.NowLevel.ToString(), state.ToString(), string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), dungeon.Joins[3].ToString(), dungeon.Joins[4].ToString()));
				break;
		}
	}

	public static void GLog_EnterAutoDungeon(int level, int count,int time)
	{
		int dungeonKind = Data.User.CurrentDungeon;		
		Net.Dungeon dungeon = Data.User.GetDungeon(Data.User.CurrentDungeon);

		switch (dungeon.Joins.Count)
		{
			case 1:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), count.ToString(), time.ToString(), dungeon.Joins[0].ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
				break;
			case 2:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), count.ToString(), time.ToString(), dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), string.Empty, string.Empty, string.Empty));
				break;
			case 3:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), count.ToString(), time.ToString(), dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), string.Empty, string.Empty));
				break;
			case 4:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), count.ToString(), time.ToString(), dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), dungeon.Joins[3].ToString(), string.Empty));
				break;
			case 5:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ENTER_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), count.ToString(), time.ToString(), dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), dungeon.Joins[3].ToString(), dungeon.Joins[4].ToString()));
				break;
		}
	}
	public static void GLog_LevaeAutoDungeon(int level)
	{
		int dungeonKind = Data.User.CurrentDungeon;
		Net.Dungeon dungeon = Data.User.GetDungeon(Data.User.CurrentDungeon);

		switch (dungeon.Joins.Count)
		{
			case 1:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
				break;
			case 2:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), string.Empty, string.Empty, string.Empty));
				break;
			case 3:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), string.Empty, string.Empty));
				break;
			case 4:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), dungeon.Joins[3].ToString(), string.Empty));
				break;
			case 5:
				Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_LEAVE_AUTODUNGEON, dungeonKind.ToString(), level.ToString(), string.Empty, string.Empty, dungeon.Joins[0].ToString(), dungeon.Joins[1].ToString(), dungeon.Joins[2].ToString(), dungeon.Joins[3].ToString(), dungeon.Joins[4].ToString()));
				break;
		}
	}

	public static void GLog_BuyDungeonKey(int cost, int prev, int after)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_BUY_DUNGEONKEY, cost.ToString(), prev.ToString(), after.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_UseSkill(int iSkill)
    {
		int dungeonKind = Data.User.CurrentDungeon;
		Net.Dungeon dungeon = Data.User.GetDungeon(Data.User.CurrentDungeon);

		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_USE_DUNGEONSKILL, dungeonKind.ToString(), dungeon.NowLevel.ToString(), iSkill.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_ClearDungeon(int kind,int count)
	{
		Table.Sheet.ArmsBoxDesc.Item Boxdata = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[kind];

		int dungeonKind = Data.User.CurrentDungeon;
		Net.Dungeon dungeon = Data.User.GetDungeon(Data.User.CurrentDungeon);

		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_DUNGEON_REWARD, dungeonKind.ToString(), dungeon.NowLevel.ToString(), kind.ToString(), count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}
	
	public static void GLog_ClearAutoDungeon(Net.RewardList rewardList)
	{
		int autoCnt = Manager.UI.Data.Dungeon.MaxAutoStageCnt;
		int dungeonKind = Data.User.CurrentDungeon;
		Net.Dungeon dungeon = Data.User.GetDungeon(Data.User.CurrentDungeon);

		if (dungeonKind == 1)//정화
        {
			int DustCount = 0;
			int SpiritCount = 0;

			for (int i = 0; i < rewardList.Count; i++)
			{
				Net.RewardItem item = rewardList[i];
				if(item.type == 5)//정화의결정
					DustCount += item.count;
				else if (item.type == 14)//영혼
					SpiritCount += item.count;
			}
			Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_AUTO_REWARD, dungeonKind.ToString(), dungeon.NowLevel.ToString(), autoCnt.ToString(), "정화의결정", DustCount.ToString(), "영혼", SpiritCount.ToString(), string.Empty, string.Empty));
			return;
		}
		else if (dungeonKind == 2)//강화
		{
			int rareCnt = 0;
			int epicCnt = 0;
			int legenCnt = 0;
			int hiddenCnt = 0;
			int LegendaryCnt = 0;

			for (int i = 0; i < rewardList.Count; i++)
			{
				Net.RewardItem item = rewardList[i];

				int Armstype = 0;

				if (Table.Manager.Inst.Data.pArms.Items.ContainsKey(item.value))
					Armstype = Table.Manager.Inst.Data.pArms.Items[item.value].Grade;

				switch (Armstype)
				{
					case 1://레어
						rareCnt += item.count;
						break;
					case 2://에픽
						epicCnt += item.count;
						break;
					case 3://전설
						legenCnt += item.count;
						break;
					case 4://히든
						hiddenCnt += item.count;
						break;
					case 5://신화
						LegendaryCnt += item.count;
						break;
					default:
						break;
				}
			}
			Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_AUTO_REWARD, dungeonKind.ToString(), dungeon.NowLevel.ToString(), autoCnt.ToString(), rareCnt.ToString(),
				epicCnt.ToString(), legenCnt.ToString(), hiddenCnt.ToString(), LegendaryCnt.ToString(), string.Empty));
		}
		else if (dungeonKind == 3)//보물
		{
			int GCnt = 0;
			int DiaCnt = 0;
			for (int i = 0; i < rewardList.Count; i++)
			{
				Net.RewardItem item = rewardList[i];
				if (item.type == 1)//골드
					GCnt += item.count;
				else if (item.type == 4)//다이아
					DiaCnt += item.count;
			}
			Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_AUTO_REWARD, dungeonKind.ToString(), dungeon.NowLevel.ToString(), autoCnt.ToString(), "무기강화석", GCnt.ToString(), "다이아몬드", DiaCnt.ToString(), string.Empty, string.Empty));
		}
	}

	public static void GLog_OpenBattleBox(Net.RewardList rewardList)
	{
		for (int i = 0; i < rewardList.Count; i++)
		{
			Net.RewardItem item = rewardList[i];
			switch( (REWARD_TYPE)item.type )
			{
				case REWARD_TYPE.STONE:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.STONE.ToString(), string.Empty, item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.GOLD: 
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.GOLD.ToString(), string.Empty, item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.DIAMOND:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.DIAMOND.ToString(), string.Empty, item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.PVP_COIN:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.PVP_COIN.ToString(), string.Empty, item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.RAID_POINT:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.RAID_POINT.ToString(), string.Empty, item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.ARMS:
				case REWARD_TYPE.WEAPON:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.WEAPON.ToString(), item.value.ToString(), item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.CHARACTER:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.CHARACTER.ToString(), item.value.ToString(), item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.HELPER:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.HELPER.ToString(), item.value.ToString(), item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.DUNGEON_TICKET:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.DUNGEON_TICKET.ToString(), string.Empty, item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.ARMS_BOX:
					Game.ArmBox.RewardBox armBox = item._result != null ? NJson.Decode<Game.ArmBox.RewardBox>(item._result) : null;
					if (armBox != null)
						Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.ARMS_BOX.ToString(), armBox.idx.ToString(), armBox.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					else
						Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.ARMS_BOX.ToString(), item.value.ToString(), item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.SHOP_BUFF:
					Net.ShopReward shop = NJson.Decode<Net.ShopReward>(item._result);
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.SHOP_BUFF.ToString(), shop.Index.ToString(), "1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.COSTUME:
					App.Net.Costume costume = NJson.Decode<App.Net.Costume>(item._result);
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.COSTUME.ToString(), costume.idx.ToString(), "1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.KARMA:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.KARMA.ToString(), string.Empty, item.count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.UPGRADE_BUFF_PACKAGE:
					Net.RefundAsset refund = NJson.Decode<Net.RefundAsset>(item._result);
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.UPGRADE_BUFF_PACKAGE.ToString(), "다이아환급", refund.diamond.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_1:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.SUBSCRIPTION_PACKAGE_1.ToString(), item.value.ToString(), "1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_2:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.SUBSCRIPTION_PACKAGE_2.ToString(), item.value.ToString(), "1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_3:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.SUBSCRIPTION_PACKAGE_3.ToString(), item.value.ToString(), "1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_4:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.SUBSCRIPTION_PACKAGE_4.ToString(), item.value.ToString(), "1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_5:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.SUBSCRIPTION_PACKAGE_5.ToString(), item.value.ToString(), "1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_6:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_REWARD, REWARD_TYPE.SUBSCRIPTION_PACKAGE_6.ToString(), item.value.ToString(), "1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
					break;
			}
		}
	}

	public static void GLog_RegisterWeapon(int idx, int count)
	{
		if (Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items.ContainsKey(idx))
			Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_WEAPON_GET, Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[idx].Type.ToString(), idx.ToString(), count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_UpgradeWeapon(int WeaponIdx, int preLevel, int AfterLevel, int StoneCost)
	{
		if(Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items.ContainsKey(WeaponIdx))
			Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_WEAPON_UP, Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[WeaponIdx].Type.ToString(), WeaponIdx.ToString(), preLevel.ToString(), AfterLevel.ToString(), StoneCost.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
		
	}

	//! charIdx : 무기 장착할 파티 idx, preWeapon : 기존에 장착되어 있는 무기 idx, AfterWeapon : 장착 완료된 무기 idx
	public static void GLog_EquipWeapon(int charIdx, int preWeapon, int afterWeapon)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_WEAPON_SET, charIdx.ToString(), preWeapon.ToString(), afterWeapon.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_TransWeaponReset(int cost, string weapon1, string weapon2, string weapon3)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_WEAPONTRANS_RESET , cost.ToString(), weapon1, weapon2, weapon3, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_TransWeapon(int weaponIdx , int DiaCost)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_WEAPONTRANS, weaponIdx.ToString(), DiaCost.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}
	
	public static void GLog_Attendance(int type, int step , Net.RewardList rewardList)
    {
		if (rewardList.Count <= 0)
			return;

		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ATTENDANCE_REWARD, type.ToString(), step.ToString(), rewardList[0].value.ToString(), rewardList[0].count.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_AchiReward(int idx, int level ,string gainCost)
    {
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_ACHIVEMENT, idx.ToString(), level.ToString(), gainCost, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_StageClear(int stageNo)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_RUN, stageNo.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_UseSkillScenario(int stage , int skill)
    {
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_USE_STAGESKILL, stage.ToString(), skill.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_FeverReward(int stage, string gold, int dia)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_STAGE_SLIME, stage.ToString(), gold, dia.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_CostumeEquip(int charIdx, int Equipcostume, int prevCostume)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_COSTUME, charIdx.ToString(), Equipcostume.ToString(), prevCostume.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_GoodNightStart(int stageLv, int partyLv)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_MEDITATION_START, stageLv.ToString(), partyLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_TutorialStart(int tutorialIdx, int stageLv)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_START, tutorialIdx.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_TutorialReward(int tutorialIdx, Net.RewardList rewardList, int stageLv)
    {
		for (int i = 0; i < rewardList.Count; i++)
		{
			Net.RewardItem item = rewardList[i];
			switch( (REWARD_TYPE)item.type )
			{
				case REWARD_TYPE.STONE:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.STONE.ToString(), string.Empty, item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.GOLD: 
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.GOLD.ToString(), string.Empty, item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.DIAMOND:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.DIAMOND.ToString(), string.Empty, item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.PVP_COIN:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.PVP_COIN.ToString(), string.Empty, item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.RAID_POINT:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.RAID_POINT.ToString(), string.Empty, item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.ARMS:
				case REWARD_TYPE.WEAPON:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.WEAPON.ToString(), item.value.ToString(), item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.CHARACTER:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.CHARACTER.ToString(), item.value.ToString(), item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.HELPER:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.HELPER.ToString(), item.value.ToString(), item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.DUNGEON_TICKET:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.DUNGEON_TICKET.ToString(), string.Empty, item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.ARMS_BOX:
					if (item._result != null)
					{ 
						Game.ArmBox.RewardBox armBox = NJson.Decode<Game.ArmBox.RewardBox>(item._result);
						Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.ARMS_BOX.ToString(), armBox.idx.ToString(), armBox.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					}
					else
                    {
						Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.ARMS_BOX.ToString(), item.value.ToString(), item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));

                    }
					break;
				case REWARD_TYPE.SHOP_BUFF:
					Net.ShopReward shop = NJson.Decode<Net.ShopReward>(item._result);
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.SHOP_BUFF.ToString(), shop.Index.ToString(), "1", stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.COSTUME:
					App.Net.Costume costume = NJson.Decode<App.Net.Costume>(item._result);
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.COSTUME.ToString(), costume.idx.ToString(), "1", stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.KARMA:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.KARMA.ToString(), string.Empty, item.count.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
				case REWARD_TYPE.UPGRADE_BUFF_PACKAGE:
					Net.RefundAsset refund = NJson.Decode<Net.RefundAsset>(item._result);
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.UPGRADE_BUFF_PACKAGE.ToString(), "다이아환급", refund.diamond.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_1:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.SUBSCRIPTION_PACKAGE_1.ToString(),item.value.ToString(), "1", stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_2:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.SUBSCRIPTION_PACKAGE_2.ToString(), item.value.ToString(), "1", stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_3:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.SUBSCRIPTION_PACKAGE_3.ToString(), item.value.ToString(), "1", stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_4:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.SUBSCRIPTION_PACKAGE_4.ToString(), item.value.ToString(), "1", stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_5:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.SUBSCRIPTION_PACKAGE_5.ToString(), item.value.ToString(), "1", stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
                case REWARD_TYPE.SUBSCRIPTION_PACKAGE_6:
					Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_REWARD, tutorialIdx.ToString(), REWARD_TYPE.SUBSCRIPTION_PACKAGE_6.ToString(), item.value.ToString(), "1", stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty));
					break;
			}
		}
	}

	public static void GLog_TutorialEnd(int tutorialIdx, int stageLv)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_TUTORIAL_END, tutorialIdx.ToString(), stageLv.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}

	public static void GLog_BossHP(int stage, Core.BigInt.BigInteger memoryHp, float tableHp, float tableInc)
	{
		Singleton<Net.ApiTrans>.Inst.Push(new Net.PushGameLog.Req(GAME_LOG.GAMELOG_CHECK_BOSSHP, stage.ToString(), memoryHp.ToDisplay(false), tableHp.ToString(), tableInc.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
	}
	
	/// <summary>
	/// 안드로이드 API 버전 확인 메서드.
	/// </summary>
	/// <returns>SDK INT 값</returns>
	public static int GetSDKInt()
	{
		using (AndroidJavaClass osVersion = new AndroidJavaClass("android.os.Build$VERSION"))
		{
			return osVersion.GetStatic<int>("SDK_INT");
		}
	}
	
	public static void ShowToast(string text = "")
    {
		Dradevo.Common.ShowToast(text);
	}
}
