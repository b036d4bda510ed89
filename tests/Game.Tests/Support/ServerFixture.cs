using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using App.Net;
using Core.Utils;

namespace Game.Tests.Support
{
	// The game server stand-in on a free loopback port, with the client's settings pointed at it.
	public sealed class ServerFixture : IDisposable
	{
		public readonly GameServer.Server Server;
		// The data copied for this server (WithRow), deleted with it.
		string copy;

		public ServerFixture(string dataDir = null)
		{
			Server = new GameServer.Server(dataDir);
			Server.Start(0);
			// A fresh folder per fixture, so saved user keys never carry over from another
			// fixture.
			UnityEngine.Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
			// The addresses are set after InitCInfo, so they are the ones in use.
			Global.Info.InitCInfo();
			Global.Info.URL = Server.WebSocketUrl;
			Global.Info.S3 = Server.Url;
			Global.Info.CDN = Server.Url;
			Global.Info.Branch = "dev";
			Global.Info.Language = "EN";
			// Requests left queued by an earlier fixture in this process are dropped.
			Singleton<ApiTrans>.Inst.Clear();
		}

		// The server on a copy of the data whose tables have rows replaced: table, row, new row, and so on.
		public static ServerFixture WithRow(params string[] tableRowNewRow)
		{
			string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-data-" + Guid.NewGuid().ToString("N"));
			Table.TableLoadTests.CopyDir(GameServer.Server.FindDataDir(), dataDir);
			// Arguments come in threes; a count that isn't a multiple of three throws on the
			// missing entry.
			for (int i = 0; i < tableRowNewRow.Length; i += 3)
			{
				string file = Path.Combine(dataDir, "tbl", "EN", tableRowNewRow[i] + ".txt");
				// Every occurrence is replaced. A row text not in the file leaves it unchanged,
				// without an error.
				File.WriteAllText(file, File.ReadAllText(file).Replace(tableRowNewRow[i + 1], tableRowNewRow[i + 2]));
			}
			// `copy` set only here, so Dispose deletes only copied data.
			return new ServerFixture(dataDir) { copy = dataDir };
		}

		// Drives what the engine loop drives (ApiTrans.Work, TransQueue.Next) until `done` or 10 s.
		public static bool Pump(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done() && watch.Elapsed < TimeSpan.FromSeconds(10))
			{
				Singleton<ApiTrans>.Inst.Work();
				Singleton<TransQueue>.Inst.Next();
				Thread.Sleep(5);
			}
			// False when 10 s pass first.
			return done();
		}

		// Table.Manager.Load from this server, driven as AppMain drives it, to its end state (END or FAIL).
		public App.Enum.TABLE_LOAD LoadTables()
		{
			var tables = Singleton<global::Table.Manager>.Inst;
			// A manager already used is cleared before loading again.
			if (tables.State != App.Enum.TABLE_LOAD.INIT)
			{
				tables.Clear();
			}
			tables.Load();
			Pump(() =>
			{
				tables.CheckState();
				return tables.State == App.Enum.TABLE_LOAD.END || tables.State == App.Enum.TABLE_LOAD.FAIL;
			});
			return tables.State;
		}

		// Another device's player on this server, through the client's own ApiTrans: its login, then each request in turn
		// (the results, in order).
		public static string[] Play(string device, params ReqBase[] reqs)
		{
			// The process's own device id is swapped for `device` and restored after the requests.
			string machine = UnityEngine.SystemInfo.deviceUniqueIdentifier;
			UnityEngine.SystemInfo.deviceUniqueIdentifier = device;
			var results = new System.Collections.Generic.List<string>();
			Singleton<ApiTrans>.Inst.Begin();
			Singleton<ApiTrans>.Inst.Push(new DeviceLogin.Req(), (result, reply, req) =>
			{
				// As AppMain.DeviceLoginResp keeps it: later requests carry this key.
				File.WriteAllText(Global.Info.UserKeyFile, AES128Cipher.Instance.EncryptText(NJson.Decode<DeviceLogin.Ack>(reply).userKey, Global.Info.UserKeyEnc));
				results.Add(result);
			});
			Pump(() => results.Count == 1);
			// Drops the login's result, so the array holds only the requests' results, in order.
			results.Clear();
			foreach (ReqBase req in reqs)
			{
				Singleton<ApiTrans>.Inst.Push(req, (result, reply, sent) => results.Add(result));
			}
			// After the 10 s limit, fewer results than requests come back.
			Pump(() => results.Count == reqs.Length);
			UnityEngine.SystemInfo.deviceUniqueIdentifier = machine;
			return results.ToArray();
		}

		public void Dispose()
		{
			Singleton<ApiTrans>.Inst.Clear();
			Server.Stop();
			if (copy != null)
			{
				Directory.Delete(copy, true);
			}
		}
	}
}
