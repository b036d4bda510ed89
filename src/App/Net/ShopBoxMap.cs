using Core.Utils;

namespace App.Net
{
	//==================================================================================
	// 무기 상점 구매 기록: 상품 번호 -> ShopBox
	//==================================================================================
	public class ShopBoxMap : StringMap<ShopBox>
	{
		public void Set(ShopBox box)
		{
			this[box.idx] = box;
		}

		/// <summary>
		/// 지금 가격: 기본 가격에 산 횟수만큼 오르고 (최고 가격까지),
		/// 마지막 구매 뒤 Price_Delay 초가 지나면 기본 가격으로 돌아간다.
		/// </summary>
		public int GetBuyPrice(int idx)
		{
			var item = Singleton<Table.Manager>.Inst.Data.pArmsShop.Items[idx];
			int count = 0;
			if (ContainsKey(idx))
			{
				ShopBox box = this[idx];
				if (item.Price_Delay <= 0 || Global.Utils.Secs() - box.date < item.Price_Delay)
				{
					count = box.cnt;
				}
			}

			int price = item.Price + count * item.Price_Inc;
			if (item.Max_Price > 0 && price > item.Max_Price)
			{
				price = item.Max_Price;
			}
			return price;
		}
	}
}
