/*
 * The Facebook post request sends no fields; the response returns the gained assets and a post
 * entry of type Account.JoinItem.
 */
namespace App.Net
{
	//==================================================================================
	// 페이스북 포스트
	//==================================================================================
	public class FacebookPost
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_facebook_post";
			}
		}

		public class Ack : AckBase
		{
			public Asset gain;
			public Account.JoinItem post;
		}
	}
}
