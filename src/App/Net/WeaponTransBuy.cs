/*
 * Buys the transcendence entry at the index passed to the constructor; the response returns the
 * transcendence data, the weapon and the remaining assets.
 */
namespace App.Net
{
	//==================================================================================
	// 트랜스센던스 구매
	//==================================================================================
	public class WeaponTransBuy
	{
		public partial class Req : ReqBase
		{
			public int idx;

			public Req(int value)
			{
				api = "_weapon_trans_buy";
				idx = value;
			}
		}

		public class Ack : AckBase
		{
			public Transcendence trans;
			public WeaponItem weapon;
			public Asset remain;
		}
	}
}
