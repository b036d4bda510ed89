// Stand-in for the game's table CDN: data/tbl/{Language}/{Name}.txt served encoded as Table.Manager decodes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Core.Utils;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Tables
	{
		/// <summary>
		/// Name of the version file (version.{TableVersion}.tbl) among the encoded files.
		/// </summary>
		public const string Version = "version";

		// "{Language}/{Name}" -> rows as the Table.Sheet parsers read them.
		protected readonly Dictionary<string, string> texts = new Dictionary<string, string>();
		// "{Language}/{Name}" -> body as served.
		protected readonly Dictionary<string, string> encoded = new Dictionary<string, string>();

		/// <summary>
		/// Reads and encodes every table that data/tbl/{Language}/version.txt names (one name a line).
		/// </summary>
		public Tables(string dataDir)
		{
			string tblDir = Path.Combine(dataDir, "tbl");
			if (!Directory.Exists(tblDir))
			{
				return;
			}
			foreach (string langDir in Directory.GetDirectories(tblDir))
			{
				string language = Path.GetFileName(langDir);
				string list = Path.Combine(langDir, "version.txt");
				if (!File.Exists(list))
				{
					continue;
				}
				// The version file: {"AccountLv":{"Name":"AccountLv","Length":N},...} (Table.Manager.ItemMap).
				JObject version = new JObject();
				foreach (string line in File.ReadAllLines(list))
				{
					string name = line.Trim();
					if (name.Length == 0)
					{
						continue;
					}
					// The sheets split rows on '\n' and parse each one: no '\r', no empty last row.
					string text = File.ReadAllText(Path.Combine(langDir, name + ".txt")).Replace("\r\n", "\n").TrimEnd('\n');
					string body = Encode(text);
					texts[language + "/" + name] = text;
					encoded[language + "/" + name] = body;
					version[name] = new JObject { ["Name"] = name, ["Length"] = Encoding.UTF8.GetByteCount(body) };
				}
				encoded[language + "/" + Version] = Encode(version.ToString(Newtonsoft.Json.Formatting.None));
			}
		}

		/// <summary>
		/// As Table.Manager.parseFromText reads it: Zlib.UnZip(AES128Cipher.DecryptText(body, "")).
		/// </summary>
		public static string Encode(string text)
		{
			return AES128Cipher.Instance.EncryptText(Zlib.Zip(text), string.Empty);
		}

		/// <summary>
		/// The served body of a table (or of the version file), or null.
		/// </summary>
		public string Encoded(string language, string name)
		{
			string body;
			return encoded.TryGetValue(language + "/" + name, out body) ? body : null;
		}

		/// <summary>
		/// The rows of a table, each split on ',' (EN, else any language; none if the table is missing).
		/// </summary>
		public List<string[]> Rows(string name)
		{
			List<string[]> rows = new List<string[]>();
			string text;
			if (!texts.TryGetValue("EN/" + name, out text))
			{
				foreach (KeyValuePair<string, string> pair in texts)
				{
					if (pair.Key.EndsWith("/" + name))
					{
						text = pair.Value;
						break;
					}
				}
			}
			if (text == null)
			{
				return rows;
			}
			foreach (string row in text.Split('\n'))
			{
				if (row.Length > 0)
				{
					rows.Add(row.Split(','));
				}
			}
			return rows;
		}

		/// <summary>
		/// A CONST row's value (Const is base64), or the fallback.
		/// </summary>
		public float Const(string name, float fallback)
		{
			foreach (string[] row in Rows("CONST"))
			{
				if (Encoding.UTF8.GetString(Convert.FromBase64String(row[0])) == name)
				{
					return float.Parse(row[1], System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			return fallback;
		}
	}
}
