/*
 * Sets a costume on a character; the caller fills charIdx and idx after construction, because the
 * constructor sets only the api name.
 */
namespace App.Net
{
	//==================================================================================
	// 코스튬 설정
	//==================================================================================
	public class CostumeSet
	{
		public partial class Req : ReqBase
		{
			public int charIdx;
			public int idx;
			public Req()
			{
				api = "_costume_set";
			}
		}

		public class Ack : AckBase
		{
		}
	}
}
