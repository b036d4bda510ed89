using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Core.Utils;

namespace App.Net
{
	//==================================================================================
	// 게임 서버 통신 (WebSocket, Global.Info.URL).
	//
	// 주고받는 프레임 (한 요청에 텍스트 프레임 하나, 한 응답에 하나, UTF-8 JSON):
	//   요청: {"seq": 12, "api": "_account_get", "key": "<user key>", "req": {<Req 의 공개 필드, api 포함>}}
	//   응답: {"seq": 12, "result": "success", "reply": "<Ack 의 JSON 문자열>"}
	// - seq : 이 ApiTrans 가 1 부터 매기는 번호 (재접속해도 이어진다). 응답은 같은 번호로 요청을 찾는다.
	// - key : Global.Info.UserKey (DeviceLogin 이 준 사용자 키, 받기 전에는 ""). 서버는 이 키로 계정을 찾는다.
	// - result : "success" 또는 오류 코드 ("__nick_already_existed" 등). 오류일 때 reply 는 "" 이어도 된다.
	// - reply : Ack 를 JSON 으로 쓴 문자열 (NJson.Decode<X.Ack>(reply) 로 읽는다).
	// 서버는 받은 순서대로 답한다. 번호를 모르는 응답(시간이 지나 버린 요청)은 버린다.
	//   푸시 (요청 없이 서버가 보내는 것): {"seq": 0, "api": "GuildChatNotify", "result": "success", "reply": "<Ack 의 JSON>"}
	//   api 는 Notify 클래스의 이름 (GuildChatNotify, GuildMemNotify). Work() 가 그 처리기에 넘긴다 (OnPush).
	// 서버에 닿지 못한 요청에는 이쪽에서 만든 result 를 준다: TIMEOUT, INVALID_REQUEST.
	//
	// 콜백은 엔진 루프의 스레드에서만 부른다: 받은 응답은 큐에 쌓이고,
	// GameManager 의 코루틴이 매 프레임 부르는 Work() 가 꺼내서 콜백을 부른다.
	// 요청도 Work() 에서 나간다 (접속 전에 넣은 요청은 접속된 뒤에).
	//==================================================================================
	public class ApiTrans : Singleton<ApiTrans>
	{
		public const string SUCCESS = "success";
		public const string CONNECTION_FAILED = "__connection_failed";
		public const string CONNECTION_CLOSED = "__connection_closed";
		public const string TIMEOUT = "__timeout";
		public const string INVALID_REQUEST = "__invalid_request";

		// 응답을 기다리는 시간 (ms).
		protected const long REPLY_TIMEOUT = 30000;
		// 접속이 끊겼을 때 다시 보내는 횟수.
		protected const int MAX_RETRY = 3;

		protected enum STATE { NONE, CONNECTING, OPEN, CLOSED }

		public class RequestFrame
		{
			public long seq;
			public string api;
			public string key;
			public ReqBase req;
		}

		public class ReplyFrame
		{
			public long seq;
			// 푸시일 때 그 이름 (요청의 응답이면 null).
			public string api;
			public string result;
			public string reply;
			// 서버 시각 (초). Global.Utils.Secs() 가 이것을 따른다.
			public long time;
		}

		protected readonly object sync = new object();
		/// <summary>
		/// Written by the connect and receive tasks and read by Work on the engine loop, so it is
		/// volatile.
		/// </summary>
		protected volatile STATE state = STATE.NONE;
		protected bool begun;
		protected ClientWebSocket socket;
		protected Channel<string> outbox;
		protected long lastSeq;
		protected string lastError;

		// 아직 보내지 않은 요청 (보낼 순서대로).
		protected List<WaitMsg> queue = new List<WaitMsg>();
		// 보내고 응답을 기다리는 요청.
		protected Dictionary<long, WaitMsg> waiting = new Dictionary<long, WaitMsg>();
		// 받은 응답 (수신 스레드가 넣고 Work 가 꺼낸다).
		protected ConcurrentQueue<ReplyFrame> replies = new ConcurrentQueue<ReplyFrame>();

		public ApiTrans()
		{
		}

		public static long Now { get { return Environment.TickCount64; } }

		public bool IsReady { get { return state == STATE.OPEN; } }

		public bool IsTerminated { get { return state == STATE.CLOSED; } }

		public string LastError { get { return lastError; } }

		/// <summary>
		/// 접속 시작. 여러 번 불러도 한 번만 접속한다.
		/// </summary>
		public void Begin()
		{
			// Set even when already connected, so that after Clear the next Work connects again.
			begun = true;
			if (state == STATE.NONE)
			{
				Connect();
			}
		}

		/// <summary>
		/// 지금 접속을 닫고 다시 접속한다. 응답을 받지 못한 요청은 다시 보낸다.
		/// </summary>
		public void Reconnect()
		{
			begun = true;
			// Close clears socket first, so OnClosed from the old socket's loops sees a different
			// socket and leaves state alone.
			Close();
			lock (sync)
			{
				// Unanswered requests go back to the front of the queue and are sent once the new
				// socket is OPEN.
				RequeueWaiting();
			}
			Connect();
		}

		/// <summary>
		/// 보낼 요청과 기다리는 요청을 모두 버리고 접속을 닫는다. 다음 Work 에서 다시 접속한다.
		/// </summary>
		public void Clear()
		{
			Close();
			lock (sync)
			{
				foreach (var msg in queue)
				{
					Global.Pool.WaitMsg.ReleaseObject(msg);
				}
				foreach (var msg in waiting.Values)
				{
					Global.Pool.WaitMsg.ReleaseObject(msg);
				}
				queue.Clear();
				waiting.Clear();
			}
			// Drops replies and pushes that are still queued from the closed socket.
			while (replies.TryDequeue(out _))
			{
			}
			// NONE, not CLOSED, so that Work reconnects if Begin or Reconnect was ever called.
			state = STATE.NONE;
		}

		public void Push(ReqBase req, OnNetRecv recv = null)
		{
			Enqueue(req, recv);
		}

		/// <summary>
		/// Push 와 같다: 요청은 한 소켓으로 순서대로 나가고 순서대로 답을 받으므로,
		/// 응답은 앞서 보낸 요청을 모두 반영한 뒤의 것이다.
		/// </summary>
		public void PushSync(ReqBase req, OnNetRecv recv = null)
		{
			Enqueue(req, recv);
		}

		/// <summary>
		/// 큐에 넣는다: 다음 Work 에서 (접속 전이면 접속된 뒤) 보낸다.
		/// </summary>
		public void AddWaitQueue(ReqBase req, OnNetRecv recv = null)
		{
			Enqueue(req, recv);
		}

		public void IfErrorThrowException(string result)
		{
			if (result != SUCCESS)
			{
				throw new Exception(result);
			}
		}

		/// <summary>
		/// 접속 자체의 오류면 세션을 끝낸다.
		/// </summary>
		public void CheckCriticalResult(string result)
		{
			if (result == CONNECTION_FAILED || result == CONNECTION_CLOSED || result == TIMEOUT)
			{
				QuitByServer("CheckCriticalResult", new Exception(result));
			}
		}

		/// <summary>
		/// 서버와 더 이어갈 수 없을 때: 기록하고 네트워크 오류 화면을 띄운다.
		/// </summary>
		public void QuitByServer(string where, Exception ex)
		{
			AppLogger.Error("ApiTrans.QuitByServer. {0}: {1}", where, ex.Message);
			lastError = ex.Message;
			Close();
			// Set after Close, because Close does not change state. CLOSED stops Work from
			// reconnecting until Reconnect is called.
			state = STATE.CLOSED;
			Global.Manager.UI.Panel.ShowNetworkErr();
		}

		/// <summary>
		/// 엔진 루프에서 매 프레임: 접속, 보내기, 받은 응답의 콜백, 시간 초과.
		/// </summary>
		public void Work()
		{
			if (begun && state == STATE.NONE)
			{
				Connect();
			}

			// done[i] and results[i] always stay paired. Callbacks run after the lock is released.
			List<WaitMsg> done = new List<WaitMsg>();
			List<ReplyFrame> results = new List<ReplyFrame>();
			List<ReplyFrame> pushes = new List<ReplyFrame>();
			lock (sync)
			{
				ReplyFrame frame;
				while (replies.TryDequeue(out frame))
				{
					WaitMsg msg;
					// A seq that is not in waiting, such as a reply that arrives after its
					// TIMEOUT, is dropped unless it carries a push name.
					if (waiting.TryGetValue(frame.seq, out msg))
					{
						waiting.Remove(frame.seq);
						done.Add(msg);
						results.Add(frame);
					}
					else if (frame.api != null)
					{
						pushes.Add(frame);
					}
				}

				long now = Now;
				List<long> expired = new List<long>();
				foreach (var pair in waiting)
				{
					// ttl is set in SendQueued, so only requests that were sent can expire.
					if (pair.Value.ttl < now)
					{
						expired.Add(pair.Key);
					}
				}
				foreach (long seq in expired)
				{
					done.Add(waiting[seq]);
					results.Add(new ReplyFrame { seq = seq, result = TIMEOUT, reply = string.Empty });
					waiting.Remove(seq);
				}

				// Until the socket is OPEN, queued requests stay in queue.
				if (state == STATE.OPEN && outbox != null)
				{
					SendQueued();
				}
			}

			for (int i = 0; i < done.Count; i++)
			{
				WaitMsg msg = done[i];
				msg.__t2 = Now;
				AppLogger.Debug("ApiTrans. {0} {1} {2}ms", msg.req.api, results[i].result, msg.__t2 - msg.__t1);
				try
				{
					// Every reply, including a locally made one, overwrites ServerTime with its
					// time field.
					Global.Utils.ServerTime = results[i].time;
					if (msg.recv != null)
					{
						msg.recv(results[i].result, results[i].reply, msg.req);
					}
				}
				catch (Exception ex)
				{
					AppLogger.OnException(ex);
				}
				// The WaitMsg returns to the pool after its callback, so a callback must not keep
				// it. The lock is needed because Enqueue takes from the same pool.
				lock (sync)
				{
					Global.Pool.WaitMsg.ReleaseObject(msg);
				}
			}

			foreach (ReplyFrame push in pushes)
			{
				try
				{
					OnPush(push);
				}
				catch (Exception ex)
				{
					AppLogger.OnException(ex);
				}
			}
		}

		/// <summary>
		/// 서버 푸시를 그 처리기에 넘긴다: 길드 채팅 (새 메세지를 받아온다), 가입 승인/추방 알림.
		/// </summary>
		protected void OnPush(ReplyFrame push)
		{
			AppLogger.Debug("ApiTrans. push {0}", push.api);
			if (push.api == nameof(GuildChatNotify))
			{
				Global.Data.Guild.GetChatList();
			}
			else if (push.api == nameof(GuildMemNotify))
			{
				Global.Data.Guild.OnMemNotify(NJson.Decode<GuildMemNotify.Ack>(push.reply));
			}
		}

		protected void Enqueue(ReqBase req, OnNetRecv recv)
		{
			lock (sync)
			{
				WaitMsg msg = Global.Pool.WaitMsg.GetObject();
				msg.req = req;
				msg.recv = recv;
				msg.__t1 = Now;
				queue.Add(msg);
			}
		}

		// 큐의 요청을 순서대로 보낸다. JSON 으로 쓸 수 없는 요청은 INVALID_REQUEST 로 답한다. (sync 잠금 안에서)
		protected void SendQueued()
		{
			foreach (WaitMsg msg in queue)
			{
				// The seq is taken before encoding, so a failed encode still uses up a number.
				long seq = ++lastSeq;
				// For example, a request sent at tick 1,000 expires once Now passes 31,000.
				msg.ttl = Now + REPLY_TIMEOUT;
				waiting[seq] = msg;
				var frame = new RequestFrame { seq = seq, api = msg.req.api, key = Global.Info.UserKey, req = msg.req };
				string text;
				try
				{
					text = NJson.Encode(frame);
				}
				catch (Exception ex)
				{
					AppLogger.OnException(ex, false);
					// This goes through replies like a server answer, so its callback runs on the
					// next Work.
					replies.Enqueue(new ReplyFrame { seq = seq, result = INVALID_REQUEST, reply = string.Empty });
					continue;
				}
				// The channel is unbounded, so a write fails only after Close completes it.
				outbox.Writer.TryWrite(text);
			}
			// Every queued message is now in waiting, or has a reply queued.
			queue.Clear();
		}

		// 응답을 받지 못한 요청을 큐 앞으로 되돌린다. ignoreQueue 요청과 재시도를 다 쓴 요청은 버린다. (sync 잠금 안에서)
		protected void RequeueWaiting()
		{
			List<long> seqs = new List<long>(waiting.Keys);
			// Sorting by seq resends requests in their original order.
			seqs.Sort();
			List<WaitMsg> again = new List<WaitMsg>();
			foreach (long seq in seqs)
			{
				WaitMsg msg = waiting[seq];
				// These are released to the pool and their recv is never called.
				if (msg.req.ignoreQueue || msg.retry >= MAX_RETRY)
				{
					Global.Pool.WaitMsg.ReleaseObject(msg);
					continue;
				}
				msg.retry++;
				again.Add(msg);
			}
			waiting.Clear();
			// Inserted ahead of requests queued while disconnected.
			queue.InsertRange(0, again);
		}

		protected void Connect()
		{
			// Every attempt gets its own socket and channel. The socket == ws checks let a
			// replaced attempt end without touching state.
			var ws = new ClientWebSocket();
			var box = Channel.CreateUnbounded<string>();
			socket = ws;
			outbox = box;
			state = STATE.CONNECTING;
			string url = Global.Info.URL;
			AppLogger.Debug("ApiTrans.Connect. {0}", url);

			// ConnectAsync and both loops run off the engine loop.
			Task.Run(async () =>
			{
				try
				{
					await ws.ConnectAsync(new Uri(url), CancellationToken.None);
				}
				catch (Exception ex)
				{
					AppLogger.Warn("ApiTrans.Connect. {0}: {1}", url, ex.Message);
					if (socket == ws)
					{
						lastError = CONNECTION_FAILED;
						state = STATE.CLOSED;
					}
					return;
				}
				if (socket != ws)
				{
					return;
				}
				state = STATE.OPEN;
				// Not awaited. SendLoop is the only sender, so frames leave one at a time in
				// channel order.
				_ = SendLoop(ws, box);
				await ReceiveLoop(ws);
			});
		}

		/// <summary>
		/// Does not change state. Callers set it.
		/// </summary>
		protected void Close()
		{
			ClientWebSocket ws = socket;
			socket = null;
			if (outbox != null)
			{
				// Completing the channel ends SendLoop's wait.
				outbox.Writer.TryComplete();
				outbox = null;
			}
			if (ws != null)
			{
				// Abort makes pending ReceiveAsync and SendAsync calls throw. OnClosed then
				// ignores them because socket is already null.
				ws.Abort();
				ws.Dispose();
			}
		}

		protected async Task SendLoop(ClientWebSocket ws, Channel<string> box)
		{
			try
			{
				while (await box.Reader.WaitToReadAsync())
				{
					string text;
					while (box.Reader.TryRead(out text))
					{
						byte[] bytes = Encoding.UTF8.GetBytes(text);
						await ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
					}
				}
			}
			catch (Exception ex)
			{
				OnClosed(ws, ex.Message);
			}
		}

		protected async Task ReceiveLoop(ClientWebSocket ws)
		{
			// A message larger than 64 KiB arrives in several reads and builds up in message until
			// EndOfMessage.
			byte[] buffer = new byte[64 * 1024];
			var message = new System.IO.MemoryStream();
			try
			{
				while (ws.State == WebSocketState.Open)
				{
					WebSocketReceiveResult got = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (got.MessageType == WebSocketMessageType.Close)
					{
						break;
					}
					message.Write(buffer, 0, got.Count);
					if (!got.EndOfMessage)
					{
						continue;
					}
					// GetBuffer can be longer than the data, so only Length bytes are decoded.
					string json = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
					message.SetLength(0);
					// If a frame fails to decode, the exception ends the loop through OnClosed.
					replies.Enqueue(NJson.Decode<ReplyFrame>(json));
				}
				OnClosed(ws, "closed by server");
			}
			catch (Exception ex)
			{
				OnClosed(ws, ex.Message);
			}
		}

		// 쓰던 소켓이 끊기면: 다시 접속(Reconnect)할 때까지 닫힌 상태.
		protected void OnClosed(ClientWebSocket ws, string why)
		{
			if (socket != ws)
			{
				return;
			}
			AppLogger.Warn("ApiTrans. connection closed: {0}", why);
			lastError = CONNECTION_CLOSED;
			state = STATE.CLOSED;
		}
	}
}
