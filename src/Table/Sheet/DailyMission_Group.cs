namespace Table.Sheet {
[System.Serializable]
public class DailyMission_Group{
	/// <summary>
	/// Keyed by Index. MissionGroup is not indexed, so finding a group's row means scanning Items.
	/// </summary>
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	public DailyMission_Group(string body){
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

	public int Index{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// 최소 파티인원
	/// </summary>
	public int Partymin{
    	// Partymin and Partymax are raw sheet values. Nothing here enforces Partymin <= Partymax.
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// 최대 파티인원
	/// </summary>
	public int Partymax{
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// 그룹번호는 있는게 더 좋았다.
	/// 1. 인원이 정확히 딱 2명일 경우 "커플" , "베프 " 요런 식으로 캐릭터 대사가 달라지면 재미있을 것 같다.
	/// 2. 파티 보너스 기획에 있는 인원 수에 따라 보유 중인 무기의 공격력 추가 인원수가 정해져있다.
	/// </summary>
	public int MissionGroup{
    	get{
			return System.Convert.ToInt32(_items[3]);
    	}
	}//int




}//Item
}//DailyMission_Group
}//Namespace
