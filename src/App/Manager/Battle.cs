/*
 * Keeps one game-mode object per kind and tracks which mode is current. Whenever SetMode runs, it
 * moves the user's level, grade, skill, weapon-swap and asset event subscriptions to that mode.
 * The constructor builds the scenario and dungeon modes and starts on the scenario, while the PvP,
 * raid and dungeon-join references stay null until set.
 */
using System;

namespace App.Manager
{
	/// <summary>
	/// 게임 메인에서 사용되는 각종 게임모드 및 기본 설정값을 셋팅해 줌
	/// </summary>
	public class Battle
	{
		protected App.Game.Scenario scenario;
		protected App.Game.Dungeon dungeon;
		protected App.Game.PvP pvp;
		protected App.Game.Raid raid;
		protected App.Game.GameMode now;
		protected DungeonJoin dungeonjoin;

		/// <summary>
		/// These fields keep the exact delegates added to the user events so the next SetMode can
		/// remove them; the removal uses whatever they hold at that time.
		/// </summary>
		public Data.User.LevelUpDelegate LevelUp;
		public Data.User.GradeUpDelegate GradeUp;
		public Data.User.SkillUpDelegate SkillUp;
		public Data.User.WeaponSwapDelegate WeaponSwap;
		public Data.User.AssetDelegate AssetEvt;

		public Battle ()
		{
			scenario = new App.Game.Scenario ();
			dungeon = new App.Game.Dungeon ();

			SetMode (scenario);
		}

		public App.Game.GameMode Now {
			get {
				return now;
			}
		}

		public App.Game.Scenario Scenario {
			get {
				return scenario;
			}
		}

		public App.Game.Dungeon Dungeon {
			get {
				return dungeon;
			}
		}

		public App.Game.PvP PvP {
			get {
				return pvp;
			}
		}

		public App.Game.Raid Raid {
			get {
				return raid;
			}
		}



		public DungeonJoin DungeonJoin {
			get {
				return dungeonjoin;
			}
		}

		public void SetMode (App.Game.GameMode mode)
		{
			#region 유저의 이벤트 지우기
			// Skipped on the first call from the constructor, when nothing has been subscribed
			// yet.
			if (now != null) {
				Global.Data.User.LevelUpEvt -= LevelUp;
				Global.Data.User.GradeUpEvt -= GradeUp;
				Global.Data.User.SkillUpEvt -= SkillUp;
				Global.Data.User.WeaponSwapEvt -= WeaponSwap;
				Global.Data.User.AssetEvt -= AssetEvt;
			}
			#endregion
			now = mode;
			// Mode decides which slot is replaced. A mode whose Mode value doesn't match its type
			// fails the cast, and a Mode outside these four only changes the current mode.
			switch (mode.Mode) {
			case Enum.GAME_MODE.SCENARIO:
				scenario = (App.Game.Scenario)mode;
				break;
			case Enum.GAME_MODE.DUNGEON:
				dungeon = (App.Game.Dungeon)mode;
				break;
			case Enum.GAME_MODE.PVP:
				pvp = (App.Game.PvP)mode;
				break;
			case Enum.GAME_MODE.RAID:
				raid = (App.Game.Raid)mode;
				break;
			}
			#region 유저의 이벤트 달아주기

			LevelUp = new Data.User.LevelUpDelegate (now.PCLevelUpEvent);
			GradeUp = new Data.User.GradeUpDelegate (now.PCGradeUpEvent);
			SkillUp = new Data.User.SkillUpDelegate (now.PCSkillUpEvent);
			WeaponSwap = new Data.User.WeaponSwapDelegate (now.PCWeaponSwapEvent);
			AssetEvt = new Data.User.AssetDelegate (now.UserAssetEvnet);

			Global.Data.User.LevelUpEvt += LevelUp;
			Global.Data.User.GradeUpEvt += GradeUp;
			Global.Data.User.SkillUpEvt += SkillUp;
			Global.Data.User.WeaponSwapEvt += WeaponSwap;
			Global.Data.User.AssetEvt += AssetEvt;

			#endregion
		}
	}
}
