/*
 * Refreshes the transcendence list with no parameters; the response returns the transcendence data
 * and remaining assets.
 */
namespace App.Net
{
	//==================================================================================
	// 트랜스센던스 목록 갱신
	//==================================================================================
	public class WeaponTransRefresh
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_weapon_trans_refresh";
			}
		}

		public class Ack : AckBase
		{
			public Transcendence trans;
			public Asset remain;
		}
	}
}
