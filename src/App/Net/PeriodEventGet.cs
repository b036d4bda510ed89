/*
 * Requests event types with nothing beyond its api name; the response holds a PeriodEventMap in
 * periodEvent.
 */
namespace App.Net
{
	//==================================================================================
	// 이벤트 타입 획득
	//==================================================================================
	public class PeriodEventGet
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_get_period_event";
			}
		}

		public class Ack : AckBase
		{
			public PeriodEventMap periodEvent;
		}
	}
}
