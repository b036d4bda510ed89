// Stand-in for the Unity engine's UnityEngine.Debug: messages are written to the console and handed to
// Application.logMessageReceived, as in Unity.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write(message, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
			Application.CallLogMessageReceived(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log)
				Console.WriteLine(text);
			else
				Console.Error.WriteLine(type + ": " + text);
			Application.CallLogMessageReceived(text, string.Empty, type);
		}
	}
}
