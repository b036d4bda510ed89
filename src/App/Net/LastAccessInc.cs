/*
 * Updates last access, sending the one integer type passed to the constructor; the response has no
 * fields.
 */
namespace App.Net
{
	//==================================================================================
	// 마지막 접속 갱신
	//==================================================================================
	public class LastAccessInc
	{
		public partial class Req : ReqBase
		{
			public int type;
			public Req(int type)
			{
				api = "_last_access_inc";
				this.type = type;
			}
		}

		public partial class Ack : AckBase
		{
		}
	}
}
