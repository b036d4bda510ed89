using System;

namespace App.Enum
{
    /// <summary>
    /// Same step numbers as TUTORIAL_SHOP_BUY_SPEED, except that step 2 clicks a weapon.
    /// </summary>
    public enum TUTORIAL_SHOP_BUY_WEAPON
    {
        Enter = 1,
        WeaponClick = 2,
        Dialogue = 3,//대화
        ItemClick = 4,//아이템 상세
        ItemBuy = 5,//아이템 구매
        Close = 6,
    }
}
