using System;

namespace Table.Sheet {
/// <summary>
/// Costume table keyed by Costume_ID. A repeated ID keeps the last row, and a blank line throws
/// when Key is read.
/// </summary>
[System.Serializable]
public class Costume{
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	public Costume(string body){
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
		// Every text column here is Base64 UTF-8, decoded anew on each read.
		_items = row.Split(',');
	}

	public int Key{
		get{
			return Costume_ID;
		}
	}

	/// <summary>
	/// 고유 번호
	/// </summary>
	public int Costume_ID{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// 고유(일부) 번호
	/// </summary>
	public int Costume_GID{
    	// Not indexed. Grouping by it needs a scan of Items.
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// 소속된 캐릭터 번호
	/// </summary>
	public int Character{
    	// Costumes for one character are found by scanning Items for this value. Their order
    	// within the character comes from Costume_Index.
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// 캐릭터 내에서의 등록 순서.
	/// </summary>
	public int Costume_Index{
    	get{
			return System.Convert.ToInt32(_items[3]);
    	}
	}//int

	/// <summary>
	/// 꾸미기 명칭
	/// </summary>
	public String Name{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[4]));
    	}
	}//String

	/// <summary>
	/// 꾸미기 설명
	/// </summary>
	public String Desc{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[5]));
    	}
	}//String

	/// <summary>
	/// 꾸미기 3D 프리팹
	/// </summary>
	public String Prefab{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[6]));
    	}
	}//String

	/// <summary>
	/// 구매 가격 종류(골드, 큐브, 캔디) (1 = 망고, 2 = 럭던 캔디)
	/// </summary>
	public int Price_Type{
    	// The value is passed through unchecked against the codes listed above.
    	get{
			return System.Convert.ToInt32(_items[7]);
    	}
	}//int

	/// <summary>
	/// 구매 가격
	/// </summary>
	public int Price{
    	get{
			return System.Convert.ToInt32(_items[8]);
    	}
	}//int

	/// <summary>
	/// 캐릭터 선택 아이콘
	/// </summary>
	public String CharacterIcon{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[9]));
    	}
	}//String

	/// <summary>
	/// 캐릭터 미선택 아이콘
	/// </summary>
	public String CharacterIcon_Close{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[10]));
    	}
	}//String

	/// <summary>
	/// 잠금 탭의 스킨 이름
	/// </summary>
	public String Skin_Name{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[11]));
    	}
	}//String

	/// <summary>
	/// 캐릭터 BigIcon 경로
	/// </summary>
	public String Character_BigIcon_Path{
    	get{
			// Path and image name are separate columns, each decoded on its own.
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[12]));
    	}
	}//String

	/// <summary>
	/// 캐릭터 BigIcon 이미지
	/// </summary>
	public String Character_BigIcon{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[13]));
    	}
	}//String

	/// <summary>
	/// 세일 이미지 경로
	/// </summary>
	public String Sale_Img_Path{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[14]));
    	}
	}//String

	/// <summary>
	/// 세일 이미지
	/// </summary>
	public String Sale_Img{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[15]));
    	}
	}//String

	/// <summary>
	/// 임대형 리스트 내 세일 이미지 경로
	/// </summary>
	public String Shop_Sale_Img_Path{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[16]));
    	}
	}//String

	/// <summary>
	/// 임대형 리스트 내 세일 이미지
	/// </summary>
	public String Shop_Sale_Img{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[17]));
    	}
	}//String

	/// <summary>
	/// 아이템 기간 타입
	/// </summary>
	public int Sale_Type{
    	get{
			return System.Convert.ToInt32(_items[18]);
    	}
	}//int

	/// <summary>
	/// 세일  기간
	/// </summary>
	public int Sale_period{
    	get{
			return System.Convert.ToInt32(_items[19]);
    	}
	}//int

	/// <summary>
	/// 세일 시작일
	/// </summary>
	public String Sale_Start{
    	// Sale_Start and Sale_End stay as decoded text. No date parsing or range check happens
    	// here, so callers choose how to read the format.
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[20]));
    	}
	}//String

	/// <summary>
	/// 세일 종료일
	/// </summary>
	public String Sale_End{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[21]));
    	}
	}//String

	/// <summary>
	/// 중고레전드 기간 타입
	/// </summary>
	public int Use_period_Type{
    	get{
			return System.Convert.ToInt32(_items[22]);
    	}
	}//int

	/// <summary>
	/// 중고 레전드 기간 만료일
	/// </summary>
	public String Use_period_Opt{
    	// This is also decoded text. Interpret it together with Use_period_Type.
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[23]));
    	}
	}//String

	/// <summary>
	/// 영수증 유효성 체크용 소모성 상품 제품 번호
	/// </summary>
	public int Billing_ID{
    	get{
			return System.Convert.ToInt32(_items[24]);
    	}
	}//int




}//Item
}//Costume
}//Namespace
