/*
 * Request that sends a Presto verification key to the server under the _presto_verify call name.
 */
namespace App.Net
{
	//==================================================================================
	// 보안 모듈(Presto) 검증
	//==================================================================================
	public class PrestoVerify
	{
		public class Req : ReqBase
		{
			/// <summary>
			/// The constructor leaves this unset, so the caller must fill it in before sending.
			/// </summary>
			public string prestoVerifyKey;

			public Req()
			{
				api = "_presto_verify";
			}
		}
	}
}
