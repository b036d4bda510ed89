/*
 * Resets karma for the entry at the idx given to the constructor; the response returns karma and
 * remaining assets with the affected character and helper.
 */
namespace App.Net
{
	//==================================================================================
	// 카르마 초기화
	//==================================================================================
	public class KarmaInit
	{
		public partial class Req : ReqBase
		{
			public int idx;
			public Req(int idx)
			{
				api = "_karma_init";
				this.idx = idx;
			}
		}

		public partial class Ack : AckBase
		{
			public Asset karma;
			public Asset remain;

			public Character character;
			public Helper helper;
		}
	}
}
