/*
 * Starts sleep, sending bImmediate as an int flag that defaults to 0; the response returns the
 * Sleep state and remaining assets.
 */
namespace App.Net
{
	//==================================================================================
	// 수면 시작
	//==================================================================================
	public class SleepBegin
	{
		public partial class Req : ReqBase
		{
			public int bImmediate;
			public Req(int immediate = 0)
			{
				api = "_sleep_begin";
				bImmediate = immediate;
			}
		}

		public partial class Ack : AckBase
		{
			public Sleep sleep;
			public Asset remain;
		}
	}
}
