using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Table.Sheet {
/// <summary>
/// Character table keyed by ID. A repeated ID keeps the last row, and a blank line makes Key throw.
/// </summary>
[System.Serializable]
public class Character{
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	/// <summary>
	/// Unlike most sheets, each row here is partly decoded during construction, so a bad skill
	/// column fails the whole table load.
	/// </summary>
	public Character(string body){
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


/// <summary>
/// Column 28 is JSON and is decoded once here. Every other column is converted on each read.
/// </summary>
[System.Serializable]
public class Item{
	protected string[] _items;
	public object Tag;
	protected readonly CSkillSeq m_SkillSeq;
	public Item(string row){
		_items = row.Split(',');
		// Fixed index 28. Inserting a column before it shifts this and every later index,
		// including DefaultArmsID at 29.
		string SkillSeqText = _items[28];
		// NUL characters are removed because Convert.FromBase64String rejects them.
		SkillSeqText = SkillSeqText.Replace ("\0", string.Empty);
		byte[] SkillSeqList = System.Convert.FromBase64String (SkillSeqText);
		string SkillSeqJson = Encoding.UTF8.GetString (SkillSeqList);
		// JsonUtility cannot read a bare array, so the text is expected as an object whose "obj"
		// field holds the skill IDs.
		m_SkillSeq = JsonUtility.FromJson<CSkillSeq>(SkillSeqJson);
	}

	public int Key{
		get{
			return ID;
		}
	}

	/// <summary>
	/// 고유 번호(Literal)
	/// </summary>
	public int ID{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// 이름
	/// </summary>
	public String Name{
    	get{
			// Decoded from Base64 UTF-8 on every read. Keep the result when it is needed per
			// frame.
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[1]));
    	}
	}//String

	/// <summary>
	/// Action Type
	/// </summary>
	public int UnitType{
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// 캐릭터 선택 아이콘
	/// </summary>
	public String CharacterIcon{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[3]));
    	}
	}//String

	/// <summary>
	/// 캐릭터 미선택 아이콘
	/// </summary>
	public String CharacterIcon_Close{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[4]));
    	}
	}//String

	/// <summary>
	/// 고른 출격 캐릭터가 가지는 무기(갑옷) 이미지
	/// </summary>
	public String Weapon{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[5]));
    	}
	}//String

	/// <summary>
	/// 무기의 투사체에 걸리는 속성
	/// </summary>
	public int ATK_Attribute{
    	get{
			return System.Convert.ToInt32(_items[6]);
    	}
	}//int

	/// <summary>
	/// 대형 종족 유형
	/// </summary>
	public int Type1{
    	get{
			return System.Convert.ToInt32(_items[7]);
    	}
	}//int

	/// <summary>
	/// 소형 종족 유형
	/// </summary>
	public int Type2{
    	get{
			return System.Convert.ToInt32(_items[8]);
    	}
	}//int

	/// <summary>
	/// 3D 캐릭터 프리팹
	/// </summary>
	public String Prefab{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[9]));
    	}
	}//String

	/// <summary>
	/// 크기 조절
	/// </summary>
	public float Scale{
    	get{
			// The invariant culture keeps "." as the decimal separator regardless of device
			// locale.
			return (float)System.Convert.ToDouble(_items[10], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 미니멈 일렬로 줄 세우기
	/// </summary>
	public int Pos{
    	get{
			return System.Convert.ToInt32(_items[11]);
    	}
	}//int

	/// <summary>
	/// 달릴때 소리 
	/// </summary>
	public String RunSound{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[12]));
    	}
	}//String

	/// <summary>
	/// 기본체력
	/// </summary>
	public float HP{
    	// Per-level growth is kept separately in HP_inc, ATT_inc and DEF_inc. No level scaling is
    	// applied in this class.
    	get{
			return (float)System.Convert.ToDouble(_items[13], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 기본 공격력
	/// </summary>
	public float ATK{
    	get{
			return (float)System.Convert.ToDouble(_items[14], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 기본 방어력
	/// </summary>
	public float DEF{
    	get{
			return (float)System.Convert.ToDouble(_items[15], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 기본 치명타율
	/// </summary>
	public float CRIT{
    	get{
			return (float)System.Convert.ToDouble(_items[16], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 기본 치명타 위력
	/// </summary>
	public float CPOW{
    	get{
			return (float)System.Convert.ToDouble(_items[17], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 기본 명중률
	/// </summary>
	public float HIT{
    	get{
			return (float)System.Convert.ToDouble(_items[18], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 기본 회피율
	/// </summary>
	public float DOD{
    	get{
			return (float)System.Convert.ToDouble(_items[19], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 기본 공격 대기시간
	/// </summary>
	public float ATTDELAY{
    	get{
			return (float)System.Convert.ToDouble(_items[20], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 기본 이동속도
	/// </summary>
	public float MOVSPD{
    	get{
			return (float)System.Convert.ToDouble(_items[21], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 레벨당 체력 증감치
	/// </summary>
	public float HP_inc{
    	get{
			return (float)System.Convert.ToDouble(_items[22], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 레벨당 공격력 증감치
	/// </summary>
	public float ATT_inc{
    	get{
			return (float)System.Convert.ToDouble(_items[23], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 레벨당 방어력 증감치
	/// </summary>
	public float DEF_inc{
    	get{
			return (float)System.Convert.ToDouble(_items[24], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 최대 공격 대기시간
	/// </summary>
	public float Max_ATTDELAY{
    	// Max_ATTDELAY and Max_MOVSPD are plain values. Nothing here clamps ATTDELAY or MOVSPD to
    	// them.
    	get{
			return (float)System.Convert.ToDouble(_items[25], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 최대 이동속도
	/// </summary>
	public float Max_MOVSPD{
    	get{
			return (float)System.Convert.ToDouble(_items[26], System.Globalization.CultureInfo.InvariantCulture);
    	}
	}//float

	/// <summary>
	/// 기본공격 속도에 도달했을 때 공격하는 스킬
	/// </summary>
	public int RageSkill{
    	get{
			return System.Convert.ToInt32(_items[27]);
    	}
	}//int

	/// <summary>
	/// 스킬 Sequence
	/// </summary>
	public List<int> SkillSeq{
    	// Returns the stored list instance. Editing it changes the skill order for every reader of
    	// this row.
    	get{
			return m_SkillSeq.obj;
    	}
	}//List

	/// <summary>
	/// 캐릭터 기본 무기 ID(캐릭터 기본 갑옷)
	/// </summary>
	public int DefaultArmsID{
    	get{
			return System.Convert.ToInt32(_items[29]);
    	}
	}//int

	/// <summary>
	/// 세일 작동 여부
	/// </summary>
	public int isSale{
    	get{
			return System.Convert.ToInt32(_items[30]);
    	}
	}//int

	/// <summary>
	/// 세일 이미지 경로
	/// </summary>
	public String Sale_Img{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[31]));
    	}
	}//String

	/// <summary>
	/// 스테이지 세일 만족 조건
	/// </summary>
	public int SaleCondition_Stage{
    	get{
			return System.Convert.ToInt32(_items[32]);
    	}
	}//int

	/// <summary>
	/// 환생 세일 만족 조건
	/// </summary>
	public int SaleCondition_Reborn{
    	get{
			return System.Convert.ToInt32(_items[33]);
    	}
	}//int

	/// <summary>
	/// 세일 캐쉬 금액
	/// </summary>
	public int Price_Cash{
    	// Price_Cash and Price_Soul are separate columns. Which one applies is not decided in this
    	// class.
    	get{
			return System.Convert.ToInt32(_items[34]);
    	}
	}//int

	/// <summary>
	/// 세일 소울 금액
	/// </summary>
	public int Price_Soul{
    	get{
			return System.Convert.ToInt32(_items[35]);
    	}
	}//int

	/// <summary>
	/// 죽는 소리 
	/// </summary>
	public int Dead_Sound{
    	// Read as an int, unlike RunSound, which is a Base64 string.
    	get{
			return System.Convert.ToInt32(_items[36]);
    	}
	}//int

	/// <summary>
	/// 캐릭터 보유량 마일스톤 대사
	/// </summary>
	public String UI_Dialogue1{
    	// The dialogue columns are text. Any placeholders inside them are not filled in here.
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[37]));
    	}
	}//String

	/// <summary>
	/// 캐릭터 스킬 강화 마일스톤 대사
	/// </summary>
	public String UI_Dialogue2{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[38]));
    	}
	}//String

	/// <summary>
	/// 캐릭터 강화게이지 MAX 대사
	/// </summary>
	public String UI_Dialogue3{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[39]));
    	}
	}//String

	/// <summary>
	/// 캐릭터 세일 달성 조건 대사 
	/// </summary>
	public String UI_SaleCondition{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[40]));
    	}
	}//String

	/// <summary>
	/// 캐릭터 스토리 타이틀 
	/// </summary>
	public String Char_Story{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[41]));
    	}
	}//String

	/// <summary>
	/// 캐릭터 스토리 내용 
	/// </summary>
	public String Char_Concept{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[42]));
    	}
	}//String

	/// <summary>
	/// 스킨 명칭
	/// </summary>
	public String Skin{
    	get{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[43]));
    	}
	}//String


	/// <summary>
	/// A wrapper is needed because JsonUtility only deserializes objects. The field name must stay
	/// "obj" to match the JSON.
	/// </summary>
	public class CSkillSeq {
	public List<int> obj;
	}


}//Item
}//Character
}//Namespace
