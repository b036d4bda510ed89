/*
 * Gets the transcendence list, sending the int reset given to the constructor; the response
 * returns transcendence data and remaining assets.
 */
namespace App.Net
{
	//==================================================================================
	// 트랜스센던스 목록 획득
	//==================================================================================
	public class WeaponTransGet
	{
		public partial class Req : ReqBase
		{
			public int reset;

			public Req(int value)
			{
				api = "_weapon_trans_get";
				reset = value;
			}
		}

		public class Ack : AckBase
		{
			public Transcendence trans;
			public Asset remain;
		}
	}
}
