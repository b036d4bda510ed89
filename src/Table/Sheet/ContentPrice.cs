namespace Table.Sheet {
[System.Serializable]
public class ContentPrice{
	/// <summary>
	/// Keyed by Index. Per its own note, a content holds one entry at a time, and a duplicate Index
	/// row overwrites the earlier one.
	/// </summary>
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	public ContentPrice(string body){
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
	/// 컨텐츠의 일련 번호. 상품 번호들과 비슷한 의미이나 동시에 여러개 갖을 수 없음.
	/// </summary>
	public int Index{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// 최대 구매 가능 횟수 제한. 0은 무제한 구매 가능.
	/// </summary>
	public int Max{
    	// 0 means no limit, so check for 0 before comparing a purchase count against Max.
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// 회복 간격
	/// </summary>
	public int Recover_Time{
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// 1 = 캐시 , 2 = 소울, 3 = 꾸미기 
	/// </summary>
	public int Price_Type{
    	get{
			return System.Convert.ToInt32(_items[3]);
    	}
	}//int

	/// <summary>
	/// 시작 가격, 비정형기준 minRate
	/// </summary>
	public int Price{
    	// Price, Price_Inc and Price_Max are raw ints. No increase or cap is computed in this
    	// class.
    	get{
			return System.Convert.ToInt32(_items[4]);
    	}
	}//int

	/// <summary>
	/// 가격 증가율, 비정형기준 rateRate
	/// </summary>
	public int Price_Inc{
    	get{
			return System.Convert.ToInt32(_items[5]);
    	}
	}//int

	/// <summary>
	/// 최대 가격, 비정형기준 maxRate
	/// </summary>
	public int Price_Max{
    	get{
			return System.Convert.ToInt32(_items[6]);
    	}
	}//int

	/// <summary>
	/// 꾸미기의 최대 구매 제한
	/// </summary>
	public int Buy_Max{
    	get{
			return System.Convert.ToInt32(_items[7]);
    	}
	}//int




}//Item
}//ContentPrice
}//Namespace
