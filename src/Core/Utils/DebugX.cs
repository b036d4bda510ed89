/*
 * Static forwarders to UnityEngine.Debug. The Format variants build the message with string.Format
 * first, so a malformed format or too few arguments throws FormatException before anything is
 * logged.
 */
using System;

namespace Core.Utils
{
	/// <summary>
	/// UnityEngine.Debug 대신 쓰는 디버그 로그.
	/// </summary>
	public static class DebugX
	{
		public static void LogFormat(string format, params object[] args)
		{
			UnityEngine.Debug.Log(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			UnityEngine.Debug.LogWarning(string.Format(format, args));
		}

		public static void LogError(object message)
		{
			UnityEngine.Debug.LogError(message);
		}

		public static void LogException(Exception exception)
		{
			UnityEngine.Debug.LogException(exception);
		}
	}
}
