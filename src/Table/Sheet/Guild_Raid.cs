/*
 * Loads raid level rows keyed by Index from newline-separated text with 27 comma-separated cells
 * per line. Each Item keeps the raw cells and converts them on demand: integers with
 * Convert.ToInt32, text by decoding Base64 to UTF-8. Column 17 is the exception. The constructor
 * decodes its Base64 JSON once into a wrapper, so a row whose column 17 is missing or malformed
 * throws while the table is being built.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class Guild_Raid
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public Guild_Raid(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
				// Assigning through the indexer lets a later row with the same Index replace an
				// earlier one.
				items[item.Key] = item;
			}
		}

		public Dictionary<int, Item> Items => items;

	    [System.Serializable]
	    public class Item
	    {

	        protected string[] _items;
	        public object Tag;
			/// <summary>
			/// Holds the decoded column 17; Clear_Reward_Rate_Holy returns its obj list.
			/// </summary>
			protected readonly CClear_Reward_Rate_Holy m_Clear_Reward_Rate_Holy;

			public Item(string row)
	        {
	            _items = row.Split(',');

	            // NUL characters are removed first because Convert.FromBase64String would
	            // otherwise throw on them. No other cell is cleaned this way.
	            var SClear_Reward_Rate_Holy = _items[17].Replace("\0", string.Empty);
				byte[] dataClear_Reward_Rate_Holy = System.Convert.FromBase64String( SClear_Reward_Rate_Holy );
				string decodedClear_Reward_Rate_Holy = System.Text.Encoding.UTF8.GetString( dataClear_Reward_Rate_Holy );
			    // The JSON must be an object whose obj key holds integers; for example,
			    // {"obj":[10,20,70]} yields the list [10, 20, 70].
			    m_Clear_Reward_Rate_Holy = JsonUtility.FromJson<CClear_Reward_Rate_Holy>( decodedClear_Reward_Rate_Holy );
			}

			/// <summary>
			/// JsonUtility cannot read a top-level JSON array, so the list sits in an object with
			/// one field named obj.
			/// </summary>
			public class CClear_Reward_Rate_Holy
			{
			    public List<int> obj;
			}


	        public int Key {
				get { return Index; }
			}
	        public int Index => Convert.ToInt32(_items[0]);
	        public int Raid_Grade => Convert.ToInt32(_items[1]);
	        public int Raid_Level => Convert.ToInt32(_items[2]);
	        /// <summary>
	        /// Text cells are Base64, so commas in descriptions or speech cannot split the row.
	        /// Each read decodes the cell again.
	        /// </summary>
	        public string Level_Desc => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3]));
	        public string Level_Desc2 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[4]));
	        public int Boss_ID => Convert.ToInt32(_items[5]);
	        public string Weapon => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[6]));
	        public string Sprite => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[7]));
	        public string Desc_Need_Star => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[8]));
	        public int ATK_Rate => Convert.ToInt32(_items[9]);
	        public int DEF_Rate => Convert.ToInt32(_items[10]);
	        public int HP_Rate => Convert.ToInt32(_items[11]);
	        public int Air_able => Convert.ToInt32(_items[12]);
	        public int Battle_Reward_RP => Convert.ToInt32(_items[13]);
	        public int Battle_Reward_Gem => Convert.ToInt32(_items[14]);
	        public int Battle_Reward_Speedx3 => Convert.ToInt32(_items[15]);
	        public int Battle_Reward_Box => Convert.ToInt32(_items[16]);
	        /// <summary>
	        /// Returns the cached list itself, so a caller that changes it changes what every later
	        /// reader sees.
	        /// </summary>
	        public List<int> Clear_Reward_Rate_Holy => m_Clear_Reward_Rate_Holy.obj;
	        public int Clear_Reward_RP => Convert.ToInt32(_items[18]);
	        public string Character_BigIcon_Path => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[19]));
	        public string Character_BigIcon => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[20]));
	        public string CharacterIcon => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[21]));
	        public string Speech1 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[22]));
	        public string Speech2 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[23]));
	        public string Speech3 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[24]));
	        public string End_Speech1 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[25]));
	        /// <summary>
	        /// End_Speech2 reads index 26, so a row needs all 27 cells for every property to work.
	        /// </summary>
	        public string End_Speech2 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[26]));
	    }// Item
	}
}
