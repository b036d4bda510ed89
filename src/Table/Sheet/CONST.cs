/*
 * Builds a lookup of named float values from text: the body splits into rows on newlines, each row
 * into comma fields, and each row is stored under its Base64-decoded first field.
 */
using System;

namespace Table.Sheet {
[System.Serializable]
public class CONST{
	protected readonly System.Collections.Generic.Dictionary<string,Item> items
		= new System.Collections.Generic.Dictionary<string,Item>();

	public CONST(string body){
		var rows = body.Split('\n');
		foreach(var row in rows){
			Item item = new Item(row);
			// A later row with the same key replaces an earlier one, because the indexer assigns
			// instead of adding.
			items[item.Key] = item;
		}
	}

	public System.Collections.Generic.Dictionary<string,Item> Items{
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

	public string Key{
		get{
			return Const;
		}
	}

	/// <summary>
	/// 상수
	/// </summary>
	public String Const{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[0]));
    	}
	}//String

	/// <summary>
	/// 꾸미기용으로 내리는 망고 증가량(%)
	/// </summary>
	public float Value{
    	get{
			return (float)System.Convert.ToDouble(_items[1], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float




}//Item
}//CONST
}//Namespace
