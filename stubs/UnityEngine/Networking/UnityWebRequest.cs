// Stand-in for the Unity engine's UnityEngine.Networking.UnityWebRequest: an HTTP exchange by HttpClient on the thread pool.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		WebTransfer transfer;
		DownloadHandler downloadHandlerValue;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public string url { get; }

		public string method { get; }

		public UploadHandler uploadHandler { get; set; }

		public DownloadHandler downloadHandler
		{
			get { return downloadHandlerValue; }
			set
			{
				downloadHandlerValue = value;
				if (value != null)
					value.request = this;
			}
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
		}

		public void SetRequestHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		// The body received goes to downloadHandler.
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// Each call starts a new transfer, even if the request was sent before. Unity instead
			// throws when a UnityWebRequest that has already been sent is sent again.
			transfer = new WebTransfer(method, url, uploadHandler != null ? uploadHandler.data : null, headers);
			return new UnityWebRequestAsyncOperation(this);
		}

		public bool isDone
		{
			get { return transfer != null && transfer.isDone; }
		}

		public bool isNetworkError
		{
			get { return isDone && transfer.networkError != null; }
		}

		public bool isHttpError
		{
			get { return isDone && transfer.isHttpError; }
		}

		public long responseCode
		{
			get { return isDone ? transfer.responseCode : 0; }
		}

		// null on success; "HTTP/1.1 404 Not Found" for an HTTP error, else the network error.
		public string error
		{
			get
			{
				if (isNetworkError)
					return transfer.networkError;
				return isHttpError ? "HTTP/1.1 " + transfer.responseCode + " " + transfer.reasonPhrase : null;
			}
		}

		internal byte[] receivedData
		{
			get { return isDone ? transfer.data : null; }
		}
	}
}
