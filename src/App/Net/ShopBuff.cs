using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 상점 버프 합: 버프 종류 -> 값. 없는 버프는 0.
	//==================================================================================
	public class ShopBuff : Dictionary<App.Enum.SHOP_BUFF, float>
	{
		new public float this[App.Enum.SHOP_BUFF key]
		{
			get
			{
				float value;
				return TryGetValue(key, out value) ? value : 0f;
			}
			set { base[key] = value; }
		}
	}
}
