using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 상점 버프 합: 버프 종류 -> 값. 없는 버프는 0, 게임 속도(TIME_SCALE_UP)만 보통 속도 1.
	//==================================================================================
	public class ShopBuff : Dictionary<App.Enum.SHOP_BUFF, float>
	{
		new public float this[App.Enum.SHOP_BUFF key]
		{
			get
			{
				float value;
				if (TryGetValue(key, out value))
					return value;
				return key == App.Enum.SHOP_BUFF.TIME_SCALE_UP ? 1f : 0f;
			}
			set { base[key] = value; }
		}
	}
}
