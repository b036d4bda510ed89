/*
 * Loads reward rows keyed by column 0 from newline- and comma-separated text. Most cells are
 * converted on each property read. Columns 4 and 5 hold Base64-encoded JSON, which the Item
 * constructor decodes once into small wrapper objects, so a bad cell in either column throws
 * during loading. The list properties return the wrapper's obj field directly.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class GuildCandyReward
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public GuildCandyReward(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
				items[item.Key] = item;
			}
		}

		public Dictionary<int, Item> Items => items;

	    [System.Serializable]
	    public class Item
	    {

	        protected string[] _items;
	        public object Tag;
			protected readonly CCandyID m_CandyID;
			protected readonly CRewardRatio m_RewardRatio;

			public Item(string row)
	        {
	            _items = row.Split(',');

	            // Without removing NUL characters, Convert.FromBase64String would throw on them.
	            // The decoded text must be JSON with an obj array; for example, {"obj":[3,7]}
	            // gives CandyID [3, 7].
	            var SCandyID = _items[4].Replace("\0", string.Empty);
				byte[] dataCandyID = System.Convert.FromBase64String( SCandyID );
				string decodedCandyID = System.Text.Encoding.UTF8.GetString( dataCandyID );
			    m_CandyID = JsonUtility.FromJson<CCandyID>( decodedCandyID );

	            var SRewardRatio = _items[5].Replace("\0", string.Empty);
				byte[] dataRewardRatio = System.Convert.FromBase64String( SRewardRatio );
				string decodedRewardRatio = System.Text.Encoding.UTF8.GetString( dataRewardRatio );
			    m_RewardRatio = JsonUtility.FromJson<CRewardRatio>( decodedRewardRatio );
			}

			/// <summary>
			/// JsonUtility cannot deserialize a bare JSON array, so the list is wrapped in an
			/// object. The field name obj must match the JSON key.
			/// </summary>
			public class CCandyID
			{
			    public List<int> obj;
			}

			public class CRewardRatio
			{
			    public List<int> obj;
			}


	        public int Key {
				get { return ID; }
			}
	        public int ID => Convert.ToInt32(_items[0]);
	        public int StageMin => Convert.ToInt32(_items[1]);
	        public int StageMax => Convert.ToInt32(_items[2]);
	        public int Every_n_Stage => Convert.ToInt32(_items[3]);
	        /// <summary>
	        /// Returns the deserialized list itself, so any change a caller makes is seen by every
	        /// later reader.
	        /// </summary>
	        public List<int> CandyID => m_CandyID.obj;
	        public List<int> RewardRatio => m_RewardRatio.obj;
	    }// Item
	}
}
