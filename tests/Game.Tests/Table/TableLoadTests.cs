using System;
using System.IO;
using App.Enum;
using Core.Utils;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Table
{
	public class TableLoadTests
	{
		[Fact]
		public void EveryShippedTableLoadsFromTheServerAndIsRead()
		{
			using (var fixture = new ServerFixture())
			{
				Assert.Equal(TABLE_LOAD.END, fixture.LoadTables());
			}
			// Data is read after the fixture is disposed because Table.Manager is a Singleton, so
			// its loaded tables outlive the server.
			var data = Singleton<global::Table.Manager>.Inst.Data;

			Assert.Equal("EN", data.pLanguage.Items["EN"].CountryCode);
			Assert.Equal(1001, (int)data.pCONST.Items["Init_Character_ID"].Value);
			Assert.Contains(1, data.pStageData.Items.Keys);
			Assert.False(string.IsNullOrEmpty(data.pCharacter.Items[1001].Name));
			Assert.Equal(data.pCONST.Items["Stage_Max"].Value, TableConst.Inst.Stage_Max);
		}

		[Fact]
		public void AMalformedTableTakesTheLoaderToItsErrorState()
		{
			string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-data-" + Guid.NewGuid().ToString("N"));
			CopyDir(GameServer.Server.FindDataDir(), dataDir);
			File.WriteAllText(Path.Combine(dataDir, "tbl", "EN", "StageData.txt"), "not-a-stage,1");

			using (var fixture = new ServerFixture(dataDir))
			{
				Assert.Equal(TABLE_LOAD.FAIL, fixture.LoadTables());
			}
		}

		internal static void CopyDir(string from, string to)
		{
			// Directories at every depth come first, then the root in case it has none, then the
			// files; each path is mapped by swapping the source prefix.
			foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
				Directory.CreateDirectory(dir.Replace(from, to));
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
				File.Copy(file, file.Replace(from, to));
		}
	}
}
