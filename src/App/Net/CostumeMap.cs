using System.Collections.Generic;
using Core.Utils;

namespace App.Net
{
	//==================================================================================
	// 가진 코스튬: 코스튬 번호 -> Costume
	//==================================================================================
	public class CostumeMap : StringMap<Costume>
	{
		public void Set(Costume costume)
		{
			this[costume.idx] = costume;
		}

		/// <summary>
		/// 가지고 있고 기간이 남았는지.
		/// </summary>
		public bool IsValiate(int idx)
		{
			return ContainsKey(idx) && this[idx].ttl >= Global.Utils.Secs();
		}

		/// <summary>
		/// 남은 날 수.
		/// </summary>
		public int GetRemainDay(int idx)
		{
			if (!ContainsKey(idx))
			{
				return 0;
			}
			long remain = this[idx].ttl - Global.Utils.Secs();
			return remain > 0 ? (int)(remain / 86400) : 0;
		}

		/// <summary>
		/// 캐릭터가 가진 코스튬 번호들.
		/// </summary>
		public List<int> GetList(int charIdx)
		{
			List<int> list = new List<int>();
			var costumes = Singleton<Table.Manager>.Inst.Data.pCostume.Items;
			foreach (var pair in this)
			{
				if (costumes.ContainsKey(pair.Value.idx) && costumes[pair.Value.idx].Character == charIdx)
				{
					list.Add(pair.Value.idx);
				}
			}
			return list;
		}
	}
}
