// Stand-in for the Unity engine's UnityEngine.PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		// Key -> "i:<int>" or "s:<text>"; read again when persistentDataPath changes.
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (values == null || loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value;
			int result;
			if (Values.TryGetValue(key, out value) && value.StartsWith("i:") && int.TryParse(value.Substring(2), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				return result;
			return defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = "s:" + value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			if (Values.TryGetValue(key, out value) && value.StartsWith("s:"))
				return value.Substring(2);
			return defaultValue;
		}

		public static void Save()
		{
			// Only Save writes the file. Unity also writes PlayerPrefs when the application quits,
			// but here values set without a Save are not kept.
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
		}
	}
}
