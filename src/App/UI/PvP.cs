using System.Collections.Generic;
using Core.Utils;

namespace App.UI
{
	/// <summary>
	/// PvP 화면 데이터: 편성 중인 팀과 입장권 가격.
	/// </summary>
	public class PvP
	{
		public List<int> SaveTeam = new List<int>();

		// 팀에 넣기. 이미 있거나 자리가 없으면 false
		public bool AddTeam(int charIdx)
		{
			if (SaveTeam.Contains(charIdx))
				return false;

			if (SaveTeam.Count >= (int)Singleton<TableConst>.Instance.PvP_CharCount)
				return false;

			SaveTeam.Add(charIdx);
			return true;
		}

		// 팀에서 빼기. 없으면 false
		public bool RemoveTeam(int charIdx)
		{
			return SaveTeam.Remove(charIdx);
		}

		public void ClearTeam()
		{
			SaveTeam.Clear();
		}

		// 다음 입장권 가격 (ContentPrice 2번 = PvP, 오늘 산 횟수만큼 오르고 최대값에서 멈춤)
		public int ticketCost
		{
			get
			{
				int buyCount = Global.Data.User.PvPTicket.BuyCount;
				var pContentPrice_Item = Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[2];
				int nNextPrice = pContentPrice_Item.Price + (pContentPrice_Item.Price_Inc * buyCount);
				nNextPrice = nNextPrice < pContentPrice_Item.Price_Max ? nNextPrice : pContentPrice_Item.Price_Max;

				return nNextPrice;
			}
		}
	}
}
