// Stand-in for the Unity engine's UnityEngine.WWW: a GET by HttpClient; yielded, the coroutine waits until isDone.
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		readonly WebTransfer transfer;

		public WWW(string url)
		{
			this.url = url;
			transfer = new WebTransfer("GET", url, null, new List<KeyValuePair<string, string>>());
		}

		public string url { get; }

		public bool isDone
		{
			get { return transfer.isDone; }
		}

		public override bool keepWaiting
		{
			get { return !transfer.isDone; }
		}

		public byte[] bytes
		{
			get { return transfer.isDone && transfer.data != null ? transfer.data : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// null on success; "404 Not Found" for an HTTP error, else the network error.
		public string error
		{
			get
			{
				if (!transfer.isDone)
					return null;
				if (transfer.networkError != null)
					return transfer.networkError;
				return transfer.isHttpError ? transfer.responseCode + " " + transfer.reasonPhrase : null;
			}
		}

		// Form encoding: a space becomes '+'.
		public static string EscapeURL(string s)
		{
			return HttpUtility.UrlEncode(s, Encoding.UTF8);
		}
	}
}
