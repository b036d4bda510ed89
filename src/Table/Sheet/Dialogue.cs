using System;

namespace Table.Sheet {
[System.Serializable]
public class Dialogue{
	/// <summary>
	/// Keyed by idx. One conversation is every row sharing DialogueID, played in Seq order, and it
	/// must be gathered by scanning and sorting.
	/// </summary>
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	public Dialogue(string body){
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
			return idx;
		}
	}

	/// <summary>
	/// 고유 번호(Auto)
	/// </summary>
	public int idx{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// 대사 묶음
	/// </summary>
	public int DialogueID{
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// 순서
	/// </summary>
	public int Seq{
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// 출력 시간(1/100초)
	/// </summary>
	public int Time{
    	// Hundredths of a second: 250 shows for 2.5 s, so divide by 100f to get seconds.
    	get{
			return System.Convert.ToInt32(_items[3]);
    	}
	}//int

	/// <summary>
	/// 발언 캐릭터
	/// </summary>
	public int CharacterID{
    	get{
			return System.Convert.ToInt32(_items[4]);
    	}
	}//int

	/// <summary>
	/// 0.없음 1.진행 캐릭터 2.마지막 공격 방향
	/// </summary>
	public int ShowDirection{
    	get{
			return System.Convert.ToInt32(_items[5]);
    	}
	}//int

	/// <summary>
	/// 소환 몬스터 ID(몬스터표 ID 참고) 단, CharacterID 가 50 일 경우에만.
	/// </summary>
	public int MonsterID{
    	// Parsed for every row. Read it only after checking CharacterID.
    	get{
			return System.Convert.ToInt32(_items[6]);
    	}
	}//int

	/// <summary>
	/// 소환 몬스터 숫자, CharacterID 가 50 일 경우에만.
	/// </summary>
	public int MonsterNumber{
    	get{
			return System.Convert.ToInt32(_items[7]);
    	}
	}//int

	/// <summary>
	/// 대사
	/// </summary>
	public String Dialogue{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[8]));
    	}
	}//String




}//Item
}//Dialogue
}//Namespace
