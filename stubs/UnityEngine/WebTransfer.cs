// Stand-in helper for the engine's web transfers (WWW, UnityWebRequest): one HTTP exchange by HttpClient on the thread pool.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine
{
	// The fields are written on the pool thread before isDone turns true; the loop only reads them after.
	internal sealed class WebTransfer
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		volatile bool done;
		public long responseCode;
		public string reasonPhrase;
		public byte[] data;
		public string networkError;

		public WebTransfer(string method, string url, byte[] body, List<KeyValuePair<string, string>> headers)
		{
			PlayerLoop.webTransfers.Add(Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
					if (body != null)
						request.Content = new ByteArrayContent(body);
					foreach (KeyValuePair<string, string> header in headers)
					{
						if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
							request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
						else
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
					using (HttpResponseMessage response = await client.SendAsync(request))
					{
						responseCode = (long)response.StatusCode;
						reasonPhrase = response.ReasonPhrase;
						data = await response.Content.ReadAsByteArrayAsync();
					}
				}
				catch (Exception e)
				{
					networkError = e.Message;
				}
				finally
				{
					done = true;
				}
			}));
		}

		public bool isDone
		{
			get { return done; }
		}

		public bool isHttpError
		{
			get { return done && networkError == null && responseCode >= 400; }
		}
	}
}
