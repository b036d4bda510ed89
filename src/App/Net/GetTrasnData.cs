/*
 * Requests transcendence data with no parameters; the response carries a single Transcendence
 * object in trans.
 */
namespace App.Net
{
	//==================================================================================
	// 트랜센던스 데이터 획득
	//==================================================================================
	public class GetTrasnData
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_get_trans_data";
			}
		}

		public class Ack : AckBase
		{
			public Transcendence trans;
		}
	}
}
