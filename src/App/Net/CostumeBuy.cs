/*
 * Buys the costume at the index passed to the constructor; the response returns the remaining
 * assets and the bought costume.
 */
namespace App.Net
{
	//==================================================================================
	// 코스튬 구입
	//==================================================================================
	public class CostumeBuy
	{
		public partial class Req : ReqBase
		{
			public int idx;
			public Req(int idx)
			{
				api = "_costume_buy";
				this.idx = idx;
			}
		}

		public class Ack : AckBase
		{
			public Asset remain;
			public Costume costume;
		}
	}
}
