using System;

namespace App.Enum
{
    /// <summary>
    /// Same step numbers as TUTORIAL_SHOP_BUY_WEAPON, except that step 2 clicks a buff.
    /// </summary>
    public enum TUTORIAL_SHOP_BUY_SPEED
    {
        Enter = 1,
        BuffClick = 2,//버프 상세 클릭
        Dialogue = 3,//대화
        ItemClick = 4,//아이템 상세
        ItemBuy = 5,//아이템 구매
        Close = 6,
    }
}
