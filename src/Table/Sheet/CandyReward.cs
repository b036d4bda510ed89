namespace Table.Sheet {
[System.Serializable]
public class CandyReward{
	/// <summary>
	/// Keyed by Index. A repeated Index keeps only the last row, and a blank line throws when Key
	/// is read.
	/// </summary>
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	public CandyReward(string body){
		var rows = body.Split('\n');
		foreach(var row in rows){
			Item item = new Item(row);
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
			return Index;
		}
	}

	/// <summary>
	/// 순서 번호
	/// </summary>
	public int Index{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// Epic Grade가 드랍될 확률(만분율)
	/// </summary>
	public int Epic{
    	// Per ten-thousand scale: 150 means 1.5%. Legendry and Artifact state no scale of their
    	// own.
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// Legendry Grade가 드랍될 확률
	/// </summary>
	public int Legendry{
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// Artifact Grade가 드랍될 확률
	/// </summary>
	public int Artifact{
    	get{
			return System.Convert.ToInt32(_items[3]);
    	}
	}//int




}//Item
}//CandyReward
}//Namespace
