/*
 * Takes the app from launch through the title screen to the first game scene. Start is a coroutine
 * state machine that runs once per frame: state 1 waits briefly for the platform and checks for a
 * maintenance notice, state 2 polls the platform login state, state 3 waits for the API
 * connection, and state 4 polls table loading. Once tables are loaded, DeviceLoginReq starts a
 * chain of server callbacks. Each callback pushes the next request, and the chain ends with
 * InBoxGetResp loading a scene. Start itself keeps running until the preloads begun by
 * LoadResources report complete.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using Core.Utils;

using App.Net;
using App.Data;
using App.Enum;
using Table.Sheet;


public class AppMain : MonoBehaviour
{
	public UILabel label;
	/// <summary>
	/// InBoxGetResp sets this so a later inbox reply only refreshes inbox data and never loads a
	/// second scene.
	/// </summary>
	protected bool IsLoadedScene;

	/// <summary>
	/// Step of the Start state machine: 1 is platform and maintenance, 2 is login polling, 3 is
	/// server connection and 4 is table loading. Start jumps straight to 4 when tables are already
	/// loaded.
	/// </summary>
	protected int state = 1;

	private int pTotal = 14;


	private App.LoadTest _Load = new App.LoadTest();

	private void Awake()
	{
		// The rate is 60 fps only when the device supports neither vibration nor GPU instancing,
		// its processor type contains Intel, and it is not the editor. Every other case, including
		// any editor run, gets 45.
		Application.targetFrameRate = ( ( !SystemInfo.supportsVibration && !SystemInfo.supportsInstancing && ( ( SystemInfo.processorType.Contains( "Intel" ) && !Application.isEditor ) ) ) ? 60 : 45 );

		if( PlayerPrefs.HasKey( "BackMusic" ) && PlayerPrefs.GetInt( "BackMusic" ) == 0 )
		{
			
			GameObject go = GameObject.Find( "bgm_title" );
			if( go )
			{
				AudioSource audio = go.GetComponent<AudioSource>();
				if( audio )
				{
					
					audio.Stop();
				}
			}
		}
	}

	private IEnumerator Start()
	{
		Global.Manager.UI.Panel.ShowTitle();
		if( Table.Manager.Instance.State == TABLE_LOAD.END )
		{
			state = 4;
		}

		Global.Manager.UI.Panel.ShowTitleProcess( 1, pTotal );
		if( state == 1 )
		{
			GetDeviceInfo();
			Global.Manager.UI.Panel.ShowTitleProcess( 2, pTotal );

			Global.Manager.UI.Panel.ShowTitleProcess( 3, pTotal );
			try
			{
				GameManager.Inst.Platform.Ready();
			}
			catch( Exception ex )
			{
				GameManager.Inst.Platform.IsLoaded = true;
				AppLogger.Warn( "Platform:{0}", ex.Message );
			}

			Global.Manager.UI.Panel.ShowTitleProcess( 4, pTotal );
		}

		Global.Manager.UI.Panel.ShowTitleProcess( 5, pTotal );
		if( Global.Manager.UI.Panel.UIRoot.transform.Find("Text") == null )
		{
			GameObject tGo = new GameObject();
			tGo.name = "Text";
			NGUITools.AddChild(Global.Manager.UI.Panel.UIRoot, tGo);

			label = tGo.AddComponent<UILabel>();
			label.fontSize = 24;
			label.SetDimensions(1280, 500);

			Font font = Resources.Load<Font>("Font/THEjunggt160");
			label.trueTypeFont = font;
		}


		// waitTime counts frame time spent in state 3. waitLogin caps the platform waits in state
		// 1. bShowPanel and bLoginReq make the failure panel and the login request happen at most
		// once each.
		float waitTime = 30.0f;
		int waitLogin = 3;
		bool bShowPanel = false;
		bool bLoginReq = false;
		LoadResources();

		for( ; ; )
		{
			// Each pass waits one frame. A state that changes partway through a pass lets the next
			// state's block run in that same pass.
			yield return null;
			if( state == 1 )
			{
				Global.Manager.UI.Panel.ShowTitleProcess( 6, pTotal );
				// The post-decrement allows at most three one-second waits: waitLogin reads 3, 2
				// and 1 on the waiting passes and 0 on the fourth. After that the flow continues
				// even if the platform never reports loaded.
				if( 0 < waitLogin-- && GameManager.Inst.Platform.IsLoaded == false )
				{
					yield return new WaitForSeconds( 1 );
					AppLogger.Debug( "Waiting for Platform Login Result..." );
					continue;
				}

				Global.Manager.UI.Panel.ShowTitleProcess( 7, pTotal );
				WWW www = new WWW(Global.Info.Maintenance);
				yield return www;
				try
				{
					// Only a reply starting with '{' is parsed. Any other reply, an empty one
					// whose first-character read throws, or a decode failure falls through to
					// state 2 with no notice.
					if( www.text != null && www.text[0] == '{' )
					{
						var maintenance = NJson.Decode<Maintenance>( www.text );
						if( maintenance != null && maintenance.flag == 1 )
						{
							string msg;
							// The notice text is picked by the current language, falls back to the
							// EN entry, and is stored as Base64 of UTF-8 bytes.
							if( maintenance.langs.ContainsKey( Global.Info.Language ) )
							{
								msg = maintenance.langs[Global.Info.Language];
							}
							else
							{
								msg = maintenance.langs["EN"];
							}

							msg = Encoding.UTF8.GetString( Convert.FromBase64String( msg ) );
							Global.Manager.UI.Panel.ShowPanel( UI_PANEL.APPLICATION_QUIT, string.Empty, msg );
							// Leaving the loop stops the title flow at the quit panel, so no login
							// request is ever sent.
							break;	
						}

						state = 2;
					}
					else
					{
						state = 2;
					}
				}
				catch
				{
					state = 2;
				}


			}
			if( state == 2 )
			{
				// State 2 advances by polling the login state each frame. INIT_SUCCESS requests
				// the urgent notice. URGENT_NOTICE opens the login panel once the notice flag is
				// set. INIT and LOGIN just wait. LOGIN_SUCCESS moves on to state 3.
				switch( Singleton<Platform.DradevoPlatform>.Inst.loginState )
				{
				case Platform.DradevoPlatform.DradevoLoginState.DRADEVO_URGENT_NOTICE:
					if( Singleton<Platform.DradevoPlatform>.Inst.urgentNotice )
					{
						Global.Manager.UI.Panel.ShowPanel( UI_PANEL.LOGIN_PANEL );
						Singleton<Platform.DradevoPlatform>.Inst.loginState = Platform.DradevoPlatform.DradevoLoginState.DRADEVO_LOGIN;
						//tracker
						Singleton<Platform.DradevoTrackerPlatform>.Inst.FunnelAuthStart();
					}
						continue;
					case Platform.DradevoPlatform.DradevoLoginState.DRADEVO_INIT:
					case Platform.DradevoPlatform.DradevoLoginState.DRADEVO_LOGIN:
						continue;
					case Platform.DradevoPlatform.DradevoLoginState.DRADEVO_INIT_SUCCESS:
						Singleton<Platform.DradevoPlatform>.Inst.GetUrgentNotice();
						Singleton<Platform.DradevoPlatform>.Inst.loginState = Platform.DradevoPlatform.DradevoLoginState.DRADEVO_URGENT_NOTICE;
						continue;
					case Platform.DradevoPlatform.DradevoLoginState.DRADEVO_LOGIN_SUCCESS:
						//tracker
						Singleton<Platform.DradevoTrackerPlatform>.Inst.FunnelAuthEnd();
						state = 3;
						// This break leaves only the switch, so the state 3 block runs in this
						// same pass.
						break;
				}
			}

			if( state == 3 )
			{
				ApiTrans.Inst.Begin();

				Global.Manager.UI.Panel.ShowTitleProcess( 8, pTotal );
				if( ApiTrans.Inst.IsTerminated )
				{
					ApiTrans.Inst.CheckCriticalResult( ApiTrans.Inst.LastError );
					break;
				}
				else if( ApiTrans.Inst.IsReady == false )
				{
					// After 30 seconds of frame time without a ready connection, the failure panel
					// is shown once. After 40 seconds the app quits.
					waitTime -= Time.deltaTime;
					if( waitTime < 0 )
					{
						if( !bShowPanel )
						{
							ApiTrans.Inst.QuitByServer( "AppMain", new Exception("__connection_failed") );
							bShowPanel = true;
						}

						if( waitTime < -10 )
						{
							Application.Quit();
						}
					}
					continue;
				}
				else
				{
					state = 4;

					Global.Manager.UI.Panel.ShowTitleProcess( 9, pTotal );
					Table.Manager.Instance.Load();
				}
			}

			switch( Table.Manager.Instance.State )
			{
			case TABLE_LOAD.TBL:
				Global.Manager.UI.Panel.ShowTitleProcess( 10, pTotal );
				break;
			case TABLE_LOAD.READY:
				Global.Manager.UI.Panel.ShowTitleProcess( 11, pTotal );
				break;
			case TABLE_LOAD.END:
				// This half-second pause repeats on every pass while the state is END, including
				// the passes spent waiting for preloads.
				yield return new WaitForSeconds( 0.5f );

				Global.Manager.UI.Panel.ShowTitleProcess( 12, pTotal );
				Global.Manager.UI.Panel.ShowTitleLoadEnd();
				break;
			}

			if( Table.Manager.Instance.State == TABLE_LOAD.END )
			{
				Global.Manager.UI.Panel.ShowTitleProcess( 13, pTotal );
				Singleton<Platform.DradevoTrackerPlatform>.Inst.FunnelInitializeEnd();
				// This block repeats until the preloads finish, and bLoginReq keeps the login
				// request to a single send.
				if( !bLoginReq )
				{
					bLoginReq = true;
					DeviceLoginReq();
				}

				if( _Load.IsComplate() == false )
					continue;
					
				Global.Manager.UI.Panel.ShowTitleProcess( 14, pTotal );
				break;
			}
			else
			{
				Table.Manager.Instance.CheckState();
			}
		}
	}

	private void GetDeviceInfo()
	{
		AppLogger.Debug( "SystemInfo.deviceModel : {0}", SystemInfo.deviceModel );
		AppLogger.Debug( "SystemInfo.deviceName : {0}", SystemInfo.deviceName );
		AppLogger.Debug( "SystemInfo.deviceType : {0}", SystemInfo.deviceType );
		AppLogger.Debug( "SystemInfo.graphicsShaderLevel : {0}", SystemInfo.graphicsShaderLevel );

		AppLogger.Debug( "Application.persistentDataPath : {0}", Application.persistentDataPath );
		AppLogger.Debug( "Application.systemLanguage : {0}", Application.systemLanguage.ToString() );
	}


	/// <summary>
	/// 캐릭터,npc 중 배틀에 필요한 기본 쏘스들 로드
	/// </summary>
	void LoadResources()
	{
		// bLoad makes GameBase.Start skip its pool reset for the next scene, so objects preloaded
		// here survive. GameBase then clears the flag.
		Global.Manager.Resource.bLoad = true;

		bool b_Load = true;
		if( b_Load )
		{
			// These coroutines run on GameManager's object, so they are not tied to this
			// component's lifetime.
			GameManager.Inst.StartCoroutine(_Load.LoadDefaultChar());
			GameManager.Inst.StartCoroutine(_Load.LoadDefaultNPC());

			GameManager.Inst.StartCoroutine(_Load.LoadNPC(1));
			GameManager.Inst.StartCoroutine(_Load.LoadNPC(2));
			GameManager.Inst.StartCoroutine(_Load.LoadNPC(3));
		}
	}

	protected void DeviceLoginReq()
	{
		AppLogger.Debug( "DeviceLoginReq. IsAllocMem:{0}, Platform:{1}", Global.Info.IsAllocMem, GameManager.Inst.Platform.IsLogin);
		// A device that already holds an allocated user goes straight to the account fetch. A
		// platform-logged-in user first checks platform auth. Any other device sends an empty
		// DeviceLogin request.
		if( Global.Info.IsAllocMem )
		{
			// On the Live branch a verification request always comes before AccountGet; other
			// branches skip it.
			if(Global.Info.Branch == "Live")
			{
				var req = new PrestoVerify.Req();
				req.prestoVerifyKey = Global.Check_GPresto();
				ApiTrans.Inst.Push(req, GPrestoResp);
			}
			else
			{
				ApiTrans.Inst.Push(new AccountGet.Req(), AccountGetResp);
			}
		}
		else if( GameManager.Inst.Platform.IsLogin )
		{
			var req = new PlatformAuthGet.Req();
			req.authType = GameManager.Inst.Platform.AuthType;
			req.dradevoUserKey = Singleton<Platform.DradevoPlatform>.Inst.GetUserKey();
			
			ApiTrans.Inst.Push( req, PlatformAuthGetResp );
		}
		else
		{
			var req = new DeviceLogin.Req();
			ApiTrans.Inst.Push( req, DeviceLoginResp );
		}
	}

	protected void PlatformAuthGetResp( string result, string reply, ReqBase reqBase )
	{
		
		try
		{
			ApiTrans.Inst.IfErrorThrowException( result );

			//디바이스 로그인이 있거나 필드유저가 연동정보가 없을경우 실행
			var ack = NJson.Decode<PlatformAuthGet.Ack>(reply);
			if( ack.uid == 0 || ack.authType == 90 )
			{
				InitDeviceLogin();
			}
			else
			{
				InitDeviceLogin();
			}
		}
		catch (Exception ex)
		{
			OnAuthException(ex);
		}
	}

	protected void InitDeviceLogin()
	{
		var req = new DeviceLogin.Req();
		req.userType = GameManager.Inst.Platform.AuthType;
		req.userId = GameManager.Inst.Platform.UserID;

		ApiTrans.Inst.Push( req, DeviceLoginResp );
	}

	/// <summary>
	/// Builds a user login that targets the uid from a platform auth reply. DeviceLoginResp handles
	/// its reply as it does a device login.
	/// </summary>
	private void ConnectPlatformID( PlatformAuthGet.Ack ack )
	{
		var req = new UserLogin.Req();
		req.target = ack.uid;
		req.authType = GameManager.Inst.Platform.AuthType;
		req.dradevoUserKey = Singleton<Platform.DradevoPlatform>.Inst.GetUserKey();
		req.userInfo = GameManager.Inst.Platform.UserName;
		ApiTrans.Inst.Push( req, DeviceLoginResp );
	}

	protected void DeviceLoginResp( string result, string reply,  ReqBase req )
	{
		try
		{
			ApiTrans.Inst.IfErrorThrowException( result );

			var ack = NJson.Decode<DeviceLogin.Ack>(reply);
			
			// The returned user key is encrypted with Global.Info.UserKeyEnc and written to the
			// user key file before IsAllocMem is set. A write failure goes to OnAuthException and
			// leaves IsAllocMem unchanged.
			string enc = AES128Cipher.Instance.EncryptText( ack.userKey, Global.Info.UserKeyEnc );
			File.WriteAllText( Global.Info.UserKeyFile, enc );

			Global.Info.IsAllocMem = true;			
			if( Global.Info.Branch == "Live" )
			{
				var reqPrestoVerify = new PrestoVerify.Req();
				reqPrestoVerify.prestoVerifyKey = Global.Check_GPresto();
				ApiTrans.Inst.Push(reqPrestoVerify, GPrestoResp);
			}
			else
			{
				ApiTrans.Inst.Push(new AccountGet.Req(), AccountGetResp);
			}
			
		}
		catch (Exception ex)
		{
			OnAuthException(ex);
		}
	}

	protected void GPrestoResp(string result, string reply,  App.Net.ReqBase reqBase)
	{
		try
		{
			ApiTrans.Inst.IfErrorThrowException( result );
			ApiTrans.Inst.Push(new App.Net.AccountGet.Req(), AccountGetResp);
		}
		catch (Exception ex)
		{
			OnAuthException(ex);
		}
	}

	protected void AccountGetResp( string result, string reply, ReqBase reqBase )
	{
		try
		{
			ApiTrans.Inst.IfErrorThrowException( result );

			var ack = NJson.Decode<AccountGet.Ack>(reply);
			Global.Data.User.Init( ack.account );
			
			//tracker
			int worldId = Singleton<Platform.DradevoTrackerPlatform>.Inst.worldID;
			string serverId = "GameServer";
			int level = Global.Data.User.PartyLv;
			string userName =  Singleton<Platform.DradevoPlatform>.Inst.GetUserKey();
			string dradevoId = Singleton<Platform.DradevoPlatform>.Inst.GetUserKey();
			string channelId = Singleton<Platform.DradevoPlatform>.Inst.GetUserKey();

			Singleton<Platform.DradevoTrackerPlatform>.Inst.TrackerEventChangeUserInfo(worldId, serverId, level, userName, dradevoId, channelId);
			Singleton<Platform.DradevoTrackerPlatform>.Inst.TrackerEventGamePlayStart();

			//appsflyer tracker
			Singleton<Platform.AppsFlyerPlatform>.Inst.maxStage = Global.Data.User.MaxLv;

			//Guild Data 담기
			Global.Data.Guild.Season = ack.season;

			ApiTrans.Inst.Push( new InBoxList.Req(), InBoxGetResp );
		}
		catch (Exception ex)
		{
			OnAuthException(ex);
		}
	}

	protected void InBoxGetResp( string result, string reply, ReqBase reqBase )
	{
		ApiTrans.Inst.IfErrorThrowException( result );
		
		var ack = NJson.Decode<InBoxList.Ack>(reply);
		Global.Data.User.SetInBox( ack );

		// Inbox data is refreshed on every reply, but the scene load and everything after it run
		// only for the first reply.
		if( IsLoadedScene ) return;
		IsLoadedScene = true;

		int push = Global.Data.User.Option.Push;
		bool push_result = (push == 1) ? true : false;
		Singleton<Platform.DradevoPlatform>.Inst.SetPushEnable( push_result, null );

		Language.Item item = Table.Manager.Instance.Data.pLanguage.Items[Global.Info.Language];
		// On the first run, when the current language has non-empty terms text, the agreement flag
		// is set and the push key is sent before the scene loads. On every path, a Sleep.state of
		// 1 picks Goodnight and any other value picks Scenario.
		if (Global.Info.Agreement == false && item.Trems1 != string.Empty)
		{
			Global.Info.Agreement = true;

			ApiTrans.Inst.Push( new PushKeySet.Req(Global.Info.PushKey) );

			if( Global.Data.User.Sleep.state == 1 )
			{
				Global.Manager.UI.Panel.LoadScene( "Goodnight" );
			}
			else
			{
				Global.Manager.UI.Panel.LoadScene( "Scenario" );
			}
		}
		else if (Global.Data.User.Sleep.state == 1)
		{
			Global.Manager.UI.Panel.LoadScene("Goodnight");
		}
		else
		{
			Global.Manager.UI.Panel.LoadScene("Scenario");
		}

		//tracker
		Singleton<Platform.DradevoTrackerPlatform>.Inst.FunnelInGame();

		//Online notice enable
		Singleton<Platform.DradevoPlatform>.Inst.trackerPauseEnable = true;
		Singleton<Platform.DradevoPlatform>.Inst.loginState = Platform.DradevoPlatform.DradevoLoginState.DRADEVO_START_GAME;
	}

	protected void OnAuthException( Exception ex )
	{
		// The popup shows the exception message, and its callback quits the app, so a failed auth
		// step ends the session.
		Global.Manager.UI.Panel.ShowPanel( UI_PANEL.POPUP_PANEL, Global.Manager.UI.Util.UIText("UI_ETC_140"), ex.Message, new Action( () => { UnityEngine.Application.Quit(); }), false );
	}
}
