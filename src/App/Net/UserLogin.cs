/*
 * Login request packet for a platform-linked account; the constructor sets the inherited api field
 * to the login endpoint name.
 */
namespace App.Net
{
	//==================================================================================
	// 플랫폼에 연동된 계정으로 로그인
	//==================================================================================
	public class UserLogin
	{
		public class Req : ReqBase
		{
			public long target;
			public int authType;
			public string dradevoUserKey;
			public string userInfo;

			public Req()
			{
				api = "_user_login";
			}
		}
	}
}
