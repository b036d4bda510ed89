namespace App.Net
{
	//==================================================================================
	// 플랫폼 계정에 연동된 게임 계정 조회
	//==================================================================================
	public class PlatformAuthGet
	{
		public class Req : ReqBase
		{
			public int authType;
			public string dradevoUserKey;

			public Req()
			{
				api = "_platform_auth_get";
			}
		}

		public class Ack : AckBase
		{
			/// <summary>
			/// 연동된 계정 (없으면 0).
			/// </summary>
			public long uid;
			public int authType;
		}
	}
}
