/*
 * Loads level rows keyed by the integer LevelID in column 0. Columns 1 and 2 each hold
 * Base64-encoded JSON of the form {"obj":[...]}, which the Item constructor decodes once into
 * wrapper objects. ID and SPAWN therefore return ready lists, while LevelID is parsed again on
 * each read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class LevelDesign
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public LevelDesign(string body)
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
			protected readonly CID m_ID;
			protected readonly CSPAWN m_SPAWN;

			public Item(string row)
	        {
	            _items = row.Split(',');

	            // Without removing NUL characters, Convert.FromBase64String would throw on them. A
	            // bad cell here throws while the table is loading, not on first use.
	            var SID = _items[1].Replace("\0", string.Empty);
				byte[] dataID = System.Convert.FromBase64String( SID );
				string decodedID = System.Text.Encoding.UTF8.GetString( dataID );
			    m_ID = JsonUtility.FromJson<CID>( decodedID );

	            var SSPAWN = _items[2].Replace("\0", string.Empty);
				byte[] dataSPAWN = System.Convert.FromBase64String( SSPAWN );
				string decodedSPAWN = System.Text.Encoding.UTF8.GetString( dataSPAWN );
			    m_SPAWN = JsonUtility.FromJson<CSPAWN>( decodedSPAWN );
			}

			/// <summary>
			/// The wrapper is needed because JsonUtility cannot read a bare JSON array. Its field
			/// name must match the obj key.
			/// </summary>
			public class CID
			{
			    public List<int> obj;
			}

			public class CSPAWN
			{
			    public List<int> obj;
			}


	        public int Key {
				get { return LevelID; }
			}
	        public int LevelID => Convert.ToInt32(_items[0]);
	        public List<int> ID => m_ID.obj;
	        public List<int> SPAWN => m_SPAWN.obj;
	    }// Item
	}
}
