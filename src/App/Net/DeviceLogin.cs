namespace App.Net
{
	//==================================================================================
	// 기기 로그인: 기기(와 연동 플랫폼)의 계정으로 들어가 사용자 키를 받는다
	//==================================================================================
	public class DeviceLogin
	{
		public class Req : ReqBase
		{
			public string deviceId;
			public int userType;
			public string userId;

			public Req()
			{
				api = "_device_login";
				deviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
			}
		}

		public class Ack : AckBase
		{
			/// <summary>
			/// 사용자 키 (Global.Info.UserKeyFile 에 저장되어 이후 요청마다 나간다).
			/// </summary>
			public string userKey;
		}
	}
}
