/*
 * Builds a request that reports a client exception's message and stack trace to the server.
 */
namespace App.Net
{
	//==================================================================================
	// 클라이언트 예외 보고
	//==================================================================================
	public class GameException
	{
		public class Req : ReqBase
		{
			public string message;
			public string stackTrace;

			public Req(string message, string stackTrace)
			{
				// The api value is the server call name; each request type sets its own in its
				// constructor.
				api = "_game_exception";
				this.message = message;
				this.stackTrace = stackTrace;
			}
		}
	}
}
