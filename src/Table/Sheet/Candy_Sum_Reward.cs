using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Table.Sheet {
[System.Serializable]
public class Candy_Sum_Reward{
	protected readonly System.Collections.Generic.Dictionary<int,Item> items
		= new System.Collections.Generic.Dictionary<int,Item>();

	public Candy_Sum_Reward(string body){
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
	protected readonly CArm_ID m_Arm_ID;
	protected readonly CArm_Reward m_Arm_Reward;
	/// <summary>
	/// Unlike the plain columns, both list columns are decoded here. Bad Base64 or JSON in either
	/// therefore fails while the table is being built.
	/// </summary>
	public Item(string row){
		_items = row.Split(',');
		string Arm_IDText = _items[3];
		// NUL characters are stripped first because Convert.FromBase64String rejects them.
		Arm_IDText = Arm_IDText.Replace ("\0", string.Empty);
		byte[] Arm_IDList = System.Convert.FromBase64String (Arm_IDText);
		string Arm_IDJson = Encoding.UTF8.GetString (Arm_IDList);
		// JsonUtility cannot read a bare array, so the JSON is expected as an object whose "obj"
		// field holds the list.
		m_Arm_ID = JsonUtility.FromJson<CArm_ID>(Arm_IDJson);
		string Arm_RewardText = _items[4];
		Arm_RewardText = Arm_RewardText.Replace ("\0", string.Empty);
		byte[] Arm_RewardList = System.Convert.FromBase64String (Arm_RewardText);
		string Arm_RewardJson = Encoding.UTF8.GetString (Arm_RewardList);
		m_Arm_Reward = JsonUtility.FromJson<CArm_Reward>(Arm_RewardJson);
	}

	public int Key{
		get{
			return ID;
		}
	}

	/// <summary>
	/// 보상 ID
	/// </summary>
	public int ID{
    	get{
			return System.Convert.ToInt32(_items[0]);
    	}
	}//int

	/// <summary>
	/// 캔디 종류(1=일반 2=Epic 3=Legend 4=Artifact)
	/// </summary>
	public int Candy_ID{
    	get{
			return System.Convert.ToInt32(_items[1]);
    	}
	}//int

	/// <summary>
	/// 몇개 주울 때 보상 받을 것인지.
	/// </summary>
	public int Candy_Sum{
    	get{
			return System.Convert.ToInt32(_items[2]);
    	}
	}//int

	/// <summary>
	/// 무기 종류
	/// </summary>
	public List<int> Arm_ID{
    	// Returns the stored list itself. Changing it alters the row for every reader.
    	get{
			return m_Arm_ID.obj;
    	}
	}//List

	/// <summary>
	/// 해당 갯수를 획득했을 때 보상으로 줄 무기 갯수
	/// </summary>
	public List<int> Arm_Reward{
    	get{
			return m_Arm_Reward.obj;
    	}
	}//List


	public class CArm_ID {
	public List<int> obj;
	}
	public class CArm_Reward {
	public List<int> obj;
	}


}//Item
}//Candy_Sum_Reward
}//Namespace
