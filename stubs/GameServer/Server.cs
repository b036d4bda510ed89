// Stand-in for the game server: one 127.0.0.1 port for the api WebSocket, the maintenance file and the table files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public class Server
	{
		public const string NoMaintenance = "{\"flag\":0,\"langs\":{}}";
		public const string Bundle = "views";
		public const string PatchResultList = "{\"patchResultList\":[{\"bundleName\":\"" + Bundle + "\",\"bundleType\":\"prefab_bundle\",\"hash\":\"1\",\"version\":1,\"crc\":0,\"size\":5}]}";
		public const string NoUrgentNotice = "{\"status\":0,\"error\":{\"code\":-700,\"message\":\"no notice\"}}";

		protected readonly string dataDir;
		protected readonly Tables tables;
		protected readonly Apis apis;
		// Each open socket: one send at a time (its answers and the pushes), and the account key its requests carry.
		protected readonly Dictionary<WebSocket, SemaphoreSlim> gates = new Dictionary<WebSocket, SemaphoreSlim>();
		protected readonly Dictionary<WebSocket, string> keys = new Dictionary<WebSocket, string>();
		protected HttpListener listener;

		/// <summary>
		/// The maintenance file served as {branch}/game.json: data/game.json, else no maintenance. A test may set another.
		/// </summary>
		public string Maintenance { get; set; }

		public int Port { get; protected set; }

		/// <summary>
		/// http://127.0.0.1:PORT (for Global.Info.S3 and CDN).
		/// </summary>
		public string Url
		{
			get { return "http://127.0.0.1:" + Port; }
		}

		/// <summary>
		/// ws://127.0.0.1:PORT/api-event-socket (for Global.Info.URL).
		/// </summary>
		public string WebSocketUrl
		{
			get { return "ws://127.0.0.1:" + Port + "/api-event-socket"; }
		}

		/// <param name="dataDir">The data folder (tbl/, game.json); null: the repo's data/ above the program.</param>
		public Server(string dataDir = null)
		{
			this.dataDir = dataDir ?? FindDataDir();
			string maintenanceFile = Path.Combine(this.dataDir, "game.json");
			Maintenance = File.Exists(maintenanceFile) ? File.ReadAllText(maintenanceFile) : NoMaintenance;
			tables = new Tables(this.dataDir);
			apis = new Apis(tables);
		}

		/// <summary>
		/// The repo's data/ folder: the first folder above the program that holds data/ beside src/.
		/// </summary>
		public static string FindDataDir()
		{
			DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (dir != null)
			{
				if (Directory.Exists(Path.Combine(dir.FullName, "data")) && Directory.Exists(Path.Combine(dir.FullName, "src")))
				{
					return Path.Combine(dir.FullName, "data");
				}
				dir = dir.Parent;
			}
			return Path.GetFullPath("data");
		}

		/// <summary>
		/// Listens on 127.0.0.1:port (0: a free port).
		/// </summary>
		public void Start(int port = 0)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			HttpListener current = listener;
			Task.Run(() => AcceptLoop(current));
		}

		public void Stop()
		{
			if (listener == null)
			{
				return;
			}
			listener.Close();
			listener = null;
			lock (gates)
			{
				foreach (WebSocket socket in gates.Keys)
				{
					socket.Abort();
				}
				gates.Clear();
				keys.Clear();
			}
		}

		protected async Task AcceptLoop(HttpListener current)
		{
			while (current.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await current.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Serve(context));
			}
		}

		protected async Task Serve(HttpListenerContext context)
		{
			try
			{
				if (context.Request.IsWebSocketRequest)
				{
					HttpListenerWebSocketContext ws = await context.AcceptWebSocketAsync(null);
					await Talk(ws.WebSocket);
					return;
				}
				int status = 200;
				string path = context.Request.Url.AbsolutePath;
				string body = Get(path);
				if (body == null)
				{
					status = 404;
					body = "not found";
				}
				Console.WriteLine("[server] GET {0} {1}", path, status);
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.StatusCode = status;
				context.Response.ContentType = path.EndsWith(".tbl") ? "text/plain" : "application/json";
				context.Response.ContentLength64 = bytes.Length;
				await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception ex)
			{
				Console.WriteLine("[server] {0}", ex.Message);
			}
		}

		/// <summary>
		/// The body of a plain GET, or null (404).
		/// </summary>
		protected string Get(string path)
		{
			// The root answers, as the static host does: the client's first call (Logo) checks the network with it.
			if (path == "/")
			{
				return "GameServer";
			}
			if (path.EndsWith("/game.json"))
			{
				return Maintenance;
			}
			if (path.Contains("/rank/pvp/pvp.rank."))
			{
				return apis.PvPRankFile(path);
			}
			if (path == "/urgent-notice/info")
			{
				return NoUrgentNotice;
			}
			// The asset-bundle CDN: /asset/{branch}/{platform}/{version}/PatchResultList.json names one bundle, fetched as
			// /asset/.../{name}_bundle/{version}/{name}; the client's engine stand-in reads its assets from data/views.
			if (path.StartsWith("/asset/") && path.EndsWith("/PatchResultList.json"))
			{
				return PatchResultList;
			}
			if (path.StartsWith("/asset/") && path.EndsWith("/" + Bundle + "_bundle/1/" + Bundle))
			{
				return Bundle;
			}
			// /{branch}/tbl/{Language}/version.{TableVersion}.tbl or /{branch}/tbl/{Language}/{Name}.tbl
			string[] parts = path.Trim('/').Split('/');
			if (parts.Length == 4 && parts[1] == "tbl" && parts[3].EndsWith(".tbl"))
			{
				string name = parts[3].Substring(0, parts[3].Length - ".tbl".Length);
				if (name.StartsWith("version."))
				{
					name = Tables.Version;
				}
				return tables.Encoded(parts[2], name);
			}
			return null;
		}

		// One frame a request, answered in order on this connection; then the pushes it made, to their accounts' sockets.
		protected async Task Talk(WebSocket socket)
		{
			lock (gates)
			{
				gates[socket] = new SemaphoreSlim(1);
			}
			byte[] buffer = new byte[64 * 1024];
			MemoryStream text = new MemoryStream();
			try
			{
				while (socket.State == WebSocketState.Open)
				{
					WebSocketReceiveResult got = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (got.MessageType == WebSocketMessageType.Close)
					{
						await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
						break;
					}
					text.Write(buffer, 0, got.Count);
					if (!got.EndOfMessage)
					{
						continue;
					}
					string frame = Encoding.UTF8.GetString(text.GetBuffer(), 0, (int)text.Length);
					text.SetLength(0);
					string key;
					string reply = apis.Answer(frame, out key);
					lock (gates)
					{
						keys[socket] = key;
					}
					await Send(socket, reply);
					foreach (KeyValuePair<string, string> push in apis.TakePushes())
					{
						List<WebSocket> to = new List<WebSocket>();
						lock (gates)
						{
							foreach (KeyValuePair<WebSocket, string> open in keys)
							{
								if (open.Value == push.Key)
								{
									to.Add(open.Key);
								}
							}
						}
						foreach (WebSocket other in to)
						{
							await Send(other, push.Value);
						}
					}
				}
			}
			catch (Exception)
			{
				// The client went away.
			}
			lock (gates)
			{
				keys.Remove(socket);
				gates.Remove(socket);
			}
			socket.Dispose();
		}

		protected async Task Send(WebSocket socket, string text)
		{
			SemaphoreSlim gate;
			lock (gates)
			{
				if (!gates.TryGetValue(socket, out gate))
				{
					return;
				}
			}
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			await gate.WaitAsync();
			try
			{
				await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
			}
			catch (Exception)
			{
				// That client went away.
			}
			finally
			{
				gate.Release();
			}
		}
	}
}
