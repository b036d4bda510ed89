/*
 * Loads animation rows keyed by the integer ID in column 0. The Item constructor decodes columns 1
 * and 2 from Base64 into JSON wrappers, one holding a string list and one an integer list, so both
 * are ready before the row is stored. The ID is parsed again on each read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class MimicBoxAni
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public MimicBoxAni(string body)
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
			protected readonly CKeyName m_KeyName;
			protected readonly CKeyTime m_KeyTime;

			public Item(string row)
	        {
	            _items = row.Split(',');

	            // Removing NUL characters first keeps Convert.FromBase64String from throwing on
	            // them. The decoded text must look like {"obj":["a","b"]}.
	            var SKeyName = _items[1].Replace("\0", string.Empty);
				byte[] dataKeyName = System.Convert.FromBase64String( SKeyName );
				string decodedKeyName = System.Text.Encoding.UTF8.GetString( dataKeyName );
			    m_KeyName = JsonUtility.FromJson<CKeyName>( decodedKeyName );

	            var SKeyTime = _items[2].Replace("\0", string.Empty);
				byte[] dataKeyTime = System.Convert.FromBase64String( SKeyTime );
				string decodedKeyTime = System.Text.Encoding.UTF8.GetString( dataKeyTime );
			    m_KeyTime = JsonUtility.FromJson<CKeyTime>( decodedKeyTime );
			}

			/// <summary>
			/// JsonUtility needs an object at the top level, so the list sits in a field whose name
			/// must be obj.
			/// </summary>
			public class CKeyName
			{
			    public List<string> obj;
			}

			public class CKeyTime
			{
			    public List<int> obj;
			}


	        public int Key {
				get { return ID; }
			}
	        public int ID => Convert.ToInt32(_items[0]);
	        public List<string> KeyName => m_KeyName.obj;
	        public List<int> KeyTime => m_KeyTime.obj;
	    }// Item
	}
}
