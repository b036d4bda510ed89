/*
 * Turns each funnel and session event of the tracker into one debug log line. Every public method
 * builds an event name, adding its arguments where it takes any, and passes it to Track, which
 * writes it through AppLogger. Nothing is sent or stored, so the calls need no order and may
 * repeat.
 */
using Core.Utils;

namespace Platform
{
	/// <summary>
	/// Dradevo 트래커 (퍼널, 접속 기록). 이 빌드는 기록을 보내지 않고 로그 한 줄만 남긴다.
	/// </summary>
	public class DradevoTrackerPlatform : Singleton<DradevoTrackerPlatform>
	{
		/// <summary>
		/// 트래커에 알리는 월드 번호.
		/// </summary>
		public int worldID;

		/// <summary>
		/// Every event here goes out through this one method, so changing how events are delivered
		/// means changing only this method.
		/// </summary>
		private void Track(string eventName)
		{
			AppLogger.Debug("Tracker: {0}", eventName);
		}

		public void Initialize(string version)
		{
			Track("Initialize " + version);
		}

		public void FunnelInstallGame()
		{
			Track("FunnelInstallGame");
		}

		public void FunnelInitializeStart()
		{
			Track("FunnelInitializeStart");
		}

		public void FunnelInitializeEnd()
		{
			Track("FunnelInitializeEnd");
		}

		public void FunnelDownloadStart()
		{
			Track("FunnelDownloadStart");
		}

		public void FunnelDownloadEnd()
		{
			Track("FunnelDownloadEnd");
		}

		public void FunnelPolicyStart()
		{
			Track("FunnelPolicyStart");
		}

		public void FunnelPolicyEnd()
		{
			Track("FunnelPolicyEnd");
		}

		public void FunnelAuthStart()
		{
			Track("FunnelAuthStart");
		}

		public void FunnelAuthEnd()
		{
			Track("FunnelAuthEnd");
		}

		public void FunnelInGame()
		{
			Track("FunnelInGame");
		}

		public void FunnelTutorialStart()
		{
			Track("FunnelTutorialStart");
		}

		public void FunnelTutorialEnd()
		{
			Track("FunnelTutorialEnd");
		}

		/// <summary>
		/// The id and name are joined with spaces, so (3, "Tutorial") logs "FunnelKpi 3 Tutorial".
		/// </summary>
		public void FunnelKpi(int eventID, string eventName)
		{
			Track("FunnelKpi " + eventID + " " + eventName);
		}

		/// <summary>
		/// The line carries the world, server, level and auth user key, e.g. "ChangeUserInfo
		/// world:1 server:a level:5 user:k".
		/// </summary>
		public void TrackerEventChangeUserInfo(int worldID, string gameServerID, int gameUserLevel, string authUserKey, string gameUserKey, string gameSubUserKey)
		{
			Track("ChangeUserInfo world:" + worldID + " server:" + gameServerID + " level:" + gameUserLevel + " user:" + authUserKey);
		}

		public void TrackerEventGamePlayStart()
		{
			Track("GamePlayStart");
		}

		public void TrackerEventGamePlayEnd()
		{
			Track("GamePlayEnd");
		}

		public void TrackerEventLogout()
		{
			Track("Logout");
		}
	}
}
