using System;
using App.Net;
using Core.Utils;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Net
{
	public class ApiTransTests : IDisposable
	{
		readonly ServerFixture fixture = new ServerFixture();

		public void Dispose()
		{
			fixture.Dispose();
		}

		static string Login(string device)
		{
			UnityEngine.SystemInfo.deviceUniqueIdentifier = device;
			string key = null;
			Singleton<ApiTrans>.Inst.Begin();
			Singleton<ApiTrans>.Inst.Push(new DeviceLogin.Req(), (result, reply, req) =>
			{
				Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
				key = NJson.Decode<DeviceLogin.Ack>(reply).userKey;
				// As AppMain.DeviceLoginResp keeps it: later requests carry this key.
				System.IO.File.WriteAllText(Global.Info.UserKeyFile, AES128Cipher.Instance.EncryptText(key, Global.Info.UserKeyEnc));
			});
			// The key is only set inside the callback, so the test pumps until the login reply has
			// been handled.
			Assert.True(ServerFixture.Pump(() => key != null));
			return key;
		}

		[Fact]
		public void DeviceLoginReachesTheServerAndItsAckIsReadInTheCallback()
		{
			Assert.False(string.IsNullOrEmpty(Login("device-a")));
		}

		static string SetNick(string nick)
		{
			string got = null;
			Singleton<ApiTrans>.Inst.Push(new NickUpdate.Req(nick), (result, reply, req) =>
			{
				// The callback catches the error and turns it into a string. SetNick therefore
				// returns either the result or "thrown:" followed by the message, and the pump
				// condition is met either way.
				try
				{
					Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
					got = result;
				}
				catch (Exception e)
				{
					got = "thrown:" + e.Message;
				}
			});
			Assert.True(ServerFixture.Pump(() => got != null));
			return got;
		}

		[Fact]
		public void AnErrorResultReachesIfErrorThrowException()
		{
			Login("device-b");
			Assert.Equal("success", SetNick("Hero"));

			Login("device-c");
			// device-c is a second account asking for the nickname device-b already took. The
			// server's result code comes back as the exception's message.
			Assert.Equal("thrown:__nick_already_existed", SetNick("Hero"));
		}

		[Fact]
		public void EachReplyIsMatchedToItsRequestWhenTwoAreInFlight()
		{
			var trans = Singleton<ApiTrans>.Inst;
			string key = Login("device-d");
			var first = new DeviceLogin.Req();
			var second = new NickUpdate.Req("Second");
			ReqBase gotFirst = null, gotSecond = null;
			string firstReply = null, secondResult = null;
			// Both requests are pushed before any pumping. Each callback must receive the exact
			// request object it was pushed with, and the login reply must still carry the key from
			// the earlier login.
			trans.Push(first, (result, reply, req) => { gotFirst = req; firstReply = reply; });
			trans.Push(second, (result, reply, req) => { gotSecond = req; secondResult = result; });

			Assert.True(ServerFixture.Pump(() => gotFirst != null && gotSecond != null));
			Assert.Same(first, gotFirst);
			Assert.Same(second, gotSecond);
			Assert.Equal(key, NJson.Decode<DeviceLogin.Ack>(firstReply).userKey);
			Assert.Equal("success", secondResult);
		}
	}
}
