namespace Table.Sheet {
[System.Serializable]
public class Costume_Ability{
	/// <summary>
	/// Keyed by Index, so one costume can have several ability rows. Find them by scanning for
	/// Costume_ID.
	/// </summary>
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	public Costume_Ability(string body){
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
	/// Index 번호
	/// </summary>
	public int Index{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// 구매 ID
	/// </summary>
	public int Costume_ID{
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// 타입(1. 공격력 / 2. 체력 / 3. 치명타 / 4. 치명타위력 / 5. 특수)
	/// </summary>
	public int Type{
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// 40번 캐릭터
	/// </summary>
	public int Target{
    	get{
			return System.Convert.ToInt32(_items[3]);
    	}
	}//int

	/// <summary>
	/// 40 : 보스고스트 10 마일스톤 해금된 코스튬
	/// </summary>
	public float Parameter{
    	get{
			// Parsed with the invariant culture. Its meaning depends on Type and Target.
			return (float)System.Convert.ToDouble(_items[4], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float




}//Item
}//Costume_Ability
}//Namespace
