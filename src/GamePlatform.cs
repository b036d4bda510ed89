using UnityEngine;
using Core.Utils;
using Platform;
using Welmeza.Tracker;

/// <summary>
/// 게임의 로그인 플랫폼 (Dradevo). AppMain 이 초기화를 시작시키고, 초기화와 로그인 상태를 여기서 읽는다.
/// </summary>
public class GamePlatform : MonoBehaviour
{
	protected bool isLoaded;

	/// <summary>
	/// Dradevo 플랫폼 초기화를 시작한다. Logo 에서 이미 시작했으면 그 결과를 쓴다.
	/// </summary>
	public void Ready()
	{
		DradevoPlatform dradevo = Singleton<DradevoPlatform>.Inst;
		if (dradevo.loginState == DradevoPlatform.DradevoLoginState.DRADEVO_INIT)
		{
			dradevo.DradevoInitialize();
		}
	}

	/// <summary>
	/// 플랫폼 초기화가 끝났는지 (초기화에 실패해도 더 기다리지 않으려면 true 로 둔다).
	/// </summary>
	public bool IsLoaded
	{
		get { return isLoaded || Singleton<DradevoPlatform>.Inst.loginState != DradevoPlatform.DradevoLoginState.DRADEVO_INIT; }
		set { isLoaded = value; }
	}

	/// <summary>
	/// Dradevo 계정으로 로그인했는지.
	/// </summary>
	public bool IsLogin
	{
		get
		{
			DradevoPlatform.DradevoLoginState state = Singleton<DradevoPlatform>.Inst.loginState;
			return state == DradevoPlatform.DradevoLoginState.DRADEVO_LOGIN_SUCCESS || state == DradevoPlatform.DradevoLoginState.DRADEVO_START_GAME;
		}
	}

	/// <summary>
	/// 게임 서버에 알리는 로그인 방식: Dradevo 계정.
	/// </summary>
	public int AuthType
	{
		get { return (int)DRADEVO_TRACKER_AUTH_TYPE.DRADEVO; }
	}

	/// <summary>
	/// 로그인한 Dradevo 사용자 키.
	/// </summary>
	public string UserID
	{
		get { return Singleton<DradevoPlatform>.Inst.GetUserKey(); }
	}

	/// <summary>
	/// Dradevo 는 이름을 주지 않으므로 사용자 키를 이름으로 쓴다.
	/// </summary>
	public string UserName
	{
		get { return Singleton<DradevoPlatform>.Inst.GetUserKey(); }
	}
}
