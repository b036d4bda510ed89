using System;

namespace Core.Utils
{
	/// <summary>
	/// 앱 로그. 엔진 로그(UnityEngine.Debug)로 보낸다.
	/// </summary>
	public static class AppLogger
	{
		private static string Format(string format, object[] args)
		{
			if (args == null || args.Length == 0)
			{
				return format;
			}
			return string.Format(format, args);
		}

		public static void Debug(string format, params object[] args)
		{
			UnityEngine.Debug.Log(Format(format, args));
		}

		public static void Info(string format, params object[] args)
		{
			UnityEngine.Debug.Log(Format(format, args));
		}

		public static void Warn(string format, params object[] args)
		{
			UnityEngine.Debug.LogWarning(Format(format, args));
		}

		public static void Error(string format, params object[] args)
		{
			UnityEngine.Debug.LogError(Format(format, args));
		}

		/// <summary>
		/// 예외 기록. report 면 예외 로그로 남겨 서버 보고(GameManager.HandleLog)까지 가고, 아니면 경고로만 남긴다.
		/// </summary>
		public static void OnException(this Exception e, bool report = true)
		{
			if (report)
			{
				UnityEngine.Debug.LogException(e);
			}
			else
			{
				UnityEngine.Debug.LogWarning(e);
			}
		}
	}
}
