// Stand-in for the Unity engine's UnityEngine.Application (the engine can't be had here; see README).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string dataPathValue;
		static string persistentDataPathValue;

		// Debug's messages go to these handlers (CallLogMessageReceived).
		public static event LogCallback logMessageReceived;

		// The repo's data folder: the nearest "data" folder above the program, unless set.
		public static string dataPath
		{
			get
			{
				if (dataPathValue == null)
				{
					for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null && dataPathValue == null; dir = dir.Parent)
					{
						if (Directory.Exists(Path.Combine(dir.FullName, "data")))
							dataPathValue = Path.Combine(dir.FullName, "data");
					}
					if (dataPathValue == null)
						dataPathValue = Path.Combine(AppContext.BaseDirectory, "data");
				}
				return dataPathValue;
			}
			set { dataPathValue = value; }
		}

		// Where the game keeps its files (and PlayerPrefs); created on first use.
		public static string persistentDataPath
		{
			get
			{
				if (persistentDataPathValue == null)
				{
					string appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					persistentDataPathValue = Path.Combine(appData.Length > 0 ? appData : Path.GetTempPath(), identifier);
				}
				Directory.CreateDirectory(persistentDataPathValue);
				return persistentDataPathValue;
			}
			set { persistentDataPathValue = value; }
		}

		public static string temporaryCachePath
		{
			get { return Path.Combine(Path.GetTempPath(), identifier); }
		}

		public static string identifier { get; set; } = "com.welmeza.gazua";

		public static RuntimePlatform platform { get; set; } =
			RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
			RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static bool isEditor
		{
			get { return false; }
		}

		public static int targetFrameRate { get; set; } = -1;

		// The language of the user's culture (English when it has none).
		public static SystemLanguage systemLanguage { get; set; } = LanguageOf(CultureInfo.CurrentUICulture);

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// Nothing opens here: the address is logged.
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		// Behaviours get OnApplicationQuit; PlayerLoop.Run stops.
		public static void Quit()
		{
			PlayerLoop.Broadcast("OnApplicationQuit");
			PlayerLoop.hasQuit = true;
		}

		internal static void CallLogMessageReceived(string condition, string stackTrace, LogType type)
		{
			LogCallback handlers = logMessageReceived;
			if (handlers != null)
				handlers(condition, stackTrace, type);
		}

		static SystemLanguage LanguageOf(CultureInfo culture)
		{
			SystemLanguage language;
			CultureInfo neutral = culture.IsNeutralCulture ? culture : culture.Parent;
			return Enum.TryParse(neutral.EnglishName, out language) ? language : SystemLanguage.English;
		}
	}
}
