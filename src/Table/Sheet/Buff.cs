using System;

namespace Table.Sheet {
/// <summary>
/// Lookup table built from newline-separated rows of comma-separated fields, keyed by each row's
/// SeqNo.
/// </summary>
[System.Serializable]
public class Buff{
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	/// <summary>
	/// A row whose key repeats replaces the earlier one. An empty line, such as one left by a
	/// trailing newline, makes reading Key throw because an empty first field is not a number.
	/// </summary>
	public Buff(string body){
		var rows = body.Split('\n');
		foreach(var row in rows){
			Item item = new Item(row);
			items[item.Key] = item;
		}
	}

	/// <summary>
	/// Returns the live dictionary, so changes made by a caller are seen by every other reader.
	/// </summary>
	public System.Collections.Generic.Dictionary<int,Item> Items{
		get{
			return this.items;
		}
	}


/// <summary>
/// Keeps the raw split fields and converts them on each property read, so a malformed or missing
/// column only throws when that property is used.
/// </summary>
[System.Serializable]
public class Item{
	protected string[] _items;
	public object Tag;
	public Item(string row){
		_items = row.Split(',');
	}

	/// <summary>
	/// Alias of SeqNo, used as the dictionary key.
	/// </summary>
	public int Key{
		get{
			return SeqNo;
		}
	}

	/// <summary>
	/// 버프 번호
	/// </summary>
	public int SeqNo{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// 버프 분류 번호
	/// </summary>
	public int Index{
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// 버프 타입
	/// </summary>
	public int Type{
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// 발동 시점
	/// </summary>
	public int When{
    	get{
			return System.Convert.ToInt32(_items[3]);
    	}
	}//int

	/// <summary>
	/// 버프 대상
	/// </summary>
	public int Target{
    	get{
			return System.Convert.ToInt32(_items[4]);
    	}
	}//int

	/// <summary>
	/// 버프 스텟 타입(버프의 종류에 따라 대상 스텟이 서로 다를경우)
	/// </summary>
	public int Stat_Type{
    	get{
			return System.Convert.ToInt32(_items[5]);
    	}
	}//int

	/// <summary>
	/// 적용 계산방식(line3전용)
	/// </summary>
	public int Apply_Calc{
    	get{
			return System.Convert.ToInt32(_items[6]);
    	}
	}//int

	/// <summary>
	/// 적용 수치
	/// </summary>
	public float Apply_Value{
    	get{
			// Floats parse with the invariant culture so "1.5" reads as 1.5 whatever the device
			// locale. Ints use Convert.ToInt32 without a culture.
			return (float)System.Convert.ToDouble(_items[7], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 적용 시간(초단위)
	/// </summary>
	public float Apply_Time{
    	get{
			return (float)System.Convert.ToDouble(_items[8], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 적용 레벨
	/// </summary>
	public float Apply_Level{
    	get{
			return (float)System.Convert.ToDouble(_items[9], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 수행 주기(line2전용)
	/// </summary>
	public float Period{
    	get{
			return (float)System.Convert.ToDouble(_items[10], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 버프 연관 그룹(하나의 키값에 다수의 버프가 소속)
	/// </summary>
	public int Buff_Group{
    	get{
			return System.Convert.ToInt32(_items[11]);
    	}
	}//int

	/// <summary>
	/// 발동조건(literal7, line8, before13 전용)
	/// </summary>
	public int Trigger{
    	get{
			return System.Convert.ToInt32(_items[12]);
    	}
	}//int

	/// <summary>
	/// 발동 조건값(literal7, line8, before13 전용)
	/// </summary>
	public int Trigger_Value{
    	get{
			return System.Convert.ToInt32(_items[13]);
    	}
	}//int

	/// <summary>
	/// 중첩 가능 여부
	/// </summary>
	public int Overlap{
    	get{
			return System.Convert.ToInt32(_items[14]);
    	}
	}//int

	/// <summary>
	/// 버프 채색
	/// </summary>
	public String Fill_Color{
    	get{
			// Text columns are Base64 of UTF-8, which keeps commas and newlines inside the text
			// from breaking the row and column split.
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[15]));
    	}
	}//String

	/// <summary>
	/// 버프 색상 투명도
	/// </summary>
	public float Fill_Alpha{
    	get{
			return (float)System.Convert.ToDouble(_items[16], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 시전 효과
	/// </summary>
	public int Effect{
    	get{
			return System.Convert.ToInt32(_items[17]);
    	}
	}//int

	/// <summary>
	/// 버프 아이콘
	/// </summary>
	public String Icon{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[18]));
    	}
	}//String




}//Item
}//Buff
}//Namespace
