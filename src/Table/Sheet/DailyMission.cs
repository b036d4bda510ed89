using System;

namespace Table.Sheet {
[System.Serializable]
public class DailyMission{
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	/// <summary>
	/// Keyed by Index. Duplicate rows overwrite earlier ones, and a blank line throws when Key is
	/// read.
	/// </summary>
	public DailyMission(string body){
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
	/// <summary>
	/// Parsed once in the constructor with radix 10. The other columns are converted on every read.
	/// </summary>
	protected readonly Core.BigInt.BigInteger m_TypeValue;
	public Item(string row){
		_items = row.Split(',');
		m_TypeValue = new Core.BigInt.BigInteger(_items[5], 10);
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
	/// 일일 / 주간 / 월정기
	/// </summary>
	public int MissionClass{
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// MissionClass가 3번 같은 솔로, 파티에 상관이 없는 특정 조건된 미션을 재화랑 보상을 다르게 주기 위해 운영하기 경우를 빼고
	/// 1이면 솔로
	/// 2이면 파티 공통
	/// </summary>
	public int MissionGroup{
    	// The meaning depends on MissionClass, as the note above describes.
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// Type에 의한 서비스중인 MissionType이 정해져있음.
	/// 2017-12-12 현재기획서 Mission_List_save(12) 참조
	/// </summary>
	public int MissionType{
    	get{
			return System.Convert.ToInt32(_items[3]);
    	}
	}//int

	/// <summary>
	/// TypeValue에 의한ChapterClearType == 1의 경우 Max스테이지
	/// 2017-12-12 현재기획서 Mission_List_save(12) 참조
	/// </summary>
	public int TargetValue{
    	get{
			return System.Convert.ToInt32(_items[4]);
    	}
	}//int

	/// <summary>
	/// Type1 = 왕국 챕터 클리어 
	/// Type2 = 왕국 보스 도전 횟수 
	/// Type3 = 특정 결계 HighLevel에서 몬스터가 전투시간 내에 죽을 경우 (특정 조건)
	/// Type4 = 보스 도전 성공시 클리어 기록
	/// TargetValue에 들어갈 값은 해당 Type의 기획서 참조
	/// </summary>
	public Core.BigInt.BigInteger TypeValue{
    	get{
			return m_TypeValue;
    	}
	}//BigInteger

	/// <summary>
	/// 미션리스트에서 가중치 (100 = 10.0, 200 = 20.0 이런식으로 1 = 0.1, 은 불가)
	/// </summary>
	public int Rate{
    	// Stored in tenths: the real weight is Rate / 10, so 100 gives 10.0 and 250 gives 25.0.
    	get{
			return System.Convert.ToInt32(_items[6]);
    	}
	}//int

	/// <summary>
	/// 보상 무기 상자 레어도
	/// </summary>
	public int RewardArmBox{
    	get{
			return System.Convert.ToInt32(_items[7]);
    	}
	}//int

	/// <summary>
	/// 보상 무기 상자 개수
	/// </summary>
	public int RewardArmBoxCnt{
    	get{
			return System.Convert.ToInt32(_items[8]);
    	}
	}//int

	/// <summary>
	/// 미션 타이틀
	/// </summary>
	public String Name{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[9]));
    	}
	}//String

	/// <summary>
	/// 0: off, 1: on
	/// </summary>
	public int MissionSwitch{
    	// 1 enables the mission and 0 disables it. The value is not validated here.
    	get{
			return System.Convert.ToInt32(_items[10]);
    	}
	}//int




}//Item
}//DailyMission
}//Namespace
