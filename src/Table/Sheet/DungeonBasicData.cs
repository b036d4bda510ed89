using System;

namespace Table.Sheet {
[System.Serializable]
public class DungeonBasicData{
	/// <summary>
	/// Keyed by the auto ID. DungeonID is not indexed, so look it up by scanning Items.
	/// </summary>
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	public DungeonBasicData(string body){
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
			return ID;
		}
	}

	/// <summary>
	/// 일련번호(auto)
	/// </summary>
	public int ID{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// 던전번호 연결키
	/// </summary>
	public int DungeonID{
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// 리스트 좌측상단 1번 부터 숫자가 커질수록 오른쪽 으로 정렬됨.
	/// </summary>
	public int Sorting{
    	// Sort Items by this value for display, since dictionary enumeration order is not
    	// guaranteed.
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// 던전 타이틀 및 던전버튼에 표시되는 이름
	/// </summary>
	public String DungeonName{
    	get{
			// Base64 UTF-8 text, decoded on each read.
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[3]));
    	}
	}//String

	/// <summary>
	/// 하단 우측 표시되는 던전보상 텍스트
	/// </summary>
	public String DungeonRewardText{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[4]));
    	}
	}//String

	/// <summary>
	/// 던전 로딩시 하단에 뜨는 던전 팁 또는 던전 설명
	/// </summary>
	public String DungeonTip{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[5]));
    	}
	}//String

	/// <summary>
	/// 던전버튼에 뜨는 썸네일 코드명
	/// </summary>
	public String DungeonThumbnail{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[6]));
    	}
	}//String

	/// <summary>
	/// 던전에서 도달할 수 있는 최고레벨 해당 던전에서 이 레벨이상은 도전할 수 없다.
	/// 최고레벨, 분류, 보너스를 정하면 레벨셋 시트에서 레벨별 몬스터의 등장비율을 참고해서 자동으로 결정된다.
	/// </summary>
	public int MaxDungeonLevel{
    	get{
			return System.Convert.ToInt32(_items[7]);
    	}
	}//int

	/// <summary>
	/// DungeonCommon레벨셋 중에 어떤 ID를 참고할 것인가에 대한 연결키.
	/// </summary>
	public int DungeonLevelSetID{
    	get{
			return System.Convert.ToInt32(_items[8]);
    	}
	}//int

	/// <summary>
	/// 파티 레벨 N 이상 되어야 해금됨.
	/// </summary>
	public int DungeonOpen_PartyLevel{
    	// DungeonOpen_PartyLevel and DungeonOpen_Reborn are separate columns. They are not
    	// combined in this class.
    	get{
			return System.Convert.ToInt32(_items[9]);
    	}
	}//int

	/// <summary>
	/// 해금조건 N Reborn 도달해야 해금됨.
	/// </summary>
	public int DungeonOpen_Reborn{
    	get{
			return System.Convert.ToInt32(_items[10]);
    	}
	}//int




}//Item
}//DungeonBasicData
}//Namespace
