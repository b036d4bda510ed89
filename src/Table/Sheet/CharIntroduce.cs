/*
 * Loads per-character introduction rows from comma-separated text into a dictionary keyed by the
 * first integer field; each Item keeps its raw fields and converts one on every property read,
 * decoding text fields from Base64 as UTF-8.
 */
using System;

namespace Table.Sheet {
[System.Serializable]
public class CharIntroduceInfo{
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	public CharIntroduceInfo(string body){
		var rows = body.Split('\n');
		foreach(var row in rows){
			Item item = new Item(row);
			// Duplicate IDs overwrite, so the last row wins.
			items[item.Key] = item;
		}
	}

	public System.Collections.Generic.Dictionary<int,Item> Items{
		get{
			return this.items;
		}
	}


[System.Serializable]
public class Item{
	protected string[] _items;
	public object Tag;
	public Item(string row){
		_items = row.Split(',');
	}

	public int Key{
		get{
			return ID;
		}
	}

	/// <summary>
	/// ID(Literal)
	/// </summary>
	public int ID{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// ID(Literal)
	/// </summary>
	public int CharID{
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// 명칭
	/// </summary>
	public String Title{
    	get{
			// Decoding runs on each access, so repeated reads of Title repeat the work; malformed
			// Base64 throws FormatException here rather than at load.
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[2]));
    	}
	}//String

	/// <summary>
	/// 본문
	/// </summary>
	public String Content{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[3]));
    	}
	}//String

	/// <summary>
	/// 지속성 표시
	/// </summary>
	public int Sustain{
    	get{
			return System.Convert.ToInt32(_items[4]);
    	}
	}//int

	/// <summary>
	/// 클릭가능한 페이지
	/// </summary>
	public int Clickable{
    	get{
			return System.Convert.ToInt32(_items[5]);
    	}
	}//int




}//Item
}//CharIntroduceInfo
}//Namespace
