/*
 * Prices a buff shop entry from its table row and the user's purchase record for the same ID.
 * BuffShopItem looks that record up on every access and returns null when there is none. GetPrice,
 * CoolTime and Level treat a null record as level 0 or no cooldown.
 */
using Core.Utils;
using Table.Sheet;

namespace App.UI
{
    public class BuffShop
    {
        private Shop.Item _info;

        public BuffShop(Shop.Item item)
        {
            this._info = item;
        }

        public Shop.Item Info
        {
            get { return this._info; }
        }

        public int GetPrice()
        {
            var lvl = 0;
            if (this.BuffShopItem != null)
                lvl = this.BuffShopItem.Level;

            // A Max_Level of 0 means there is no cap; at or past a nonzero cap the price is -1.
            if (this.BuffShopItem != null && this.BuffShopItem.Level >= this._info.Max_Level && this._info.Max_Level != 0)
                return -1;

            // Price grows by Price_Inc per level and is clamped to Max_Price: with Price_Init 100,
            // Price_Inc 50 and level 3 it is 250, cut to 200 if Max_Price is 200.
            var holdPrice = _info.Price_Init + (lvl * _info.Price_Inc);
            holdPrice = holdPrice <= _info.Max_Price ? holdPrice : _info.Max_Price;

            return holdPrice;
        }

        public float CoolTime()
        {
            if (this.BuffShopItem == null)
                return 0;

            return (float)this.BuffShopItem.CoolTime;
        }

        public int Level
        {
            get
            {
                if (this.BuffShopItem == null)
                    return 0;

                return this.BuffShopItem.Level;
            }
        }

        public App.Net.Shop BuffShopItem
        {
            get
            {
                App.Net.Shop data = null;
                if (Global.Data.User.Shops.ContainsKey(Info.ID))
                    data = Global.Data.User.Shops[Info.ID];

                return data;
            }
        }
    }
}
