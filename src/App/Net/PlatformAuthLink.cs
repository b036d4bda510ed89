namespace App.Net
{
	//==================================================================================
	// 플랫폼 계정 연동
	//==================================================================================
	public class PlatformAuthLink
	{
		public class Req : ReqBase
		{
			public int authType;

			/// <summary>
			/// 99: 연동할 계정을 고르지 않음.
			/// </summary>
			public int job;

			/// <summary>
			/// 1: 이미 연동된 계정으로 바꾼다 (확인 뒤 다시 보냄).
			/// </summary>
			public int apply;

			public Req()
			{
				api = "_platform_auth_link";
			}
		}

		public class Ack : AckBase
		{
			/// <summary>
			/// 그 플랫폼 계정에 이미 연동된 계정 (없으면 0).
			/// </summary>
			public long uid;
		}
	}
}
