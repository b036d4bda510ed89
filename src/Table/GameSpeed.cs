/*
 * Builds speed options from the shop rows of the time-scale buff type, keyed by the text form of
 * their Shop_Par.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
		public class GameSpeed : Dictionary<string, GameSpeedItem>
		{
            public GameSpeed(Data data)
            {
                foreach (var i in data.pShop.Items)
                {
                    App.Enum.SHOP_BUFF buffType = (App.Enum.SHOP_BUFF)i.Value.Type;
                    if (buffType != App.Enum.SHOP_BUFF.TIME_SCALE_UP)
                        continue;

                    GameSpeedItem item = new GameSpeedItem();
                    this[i.Value.Shop_Par.ToString()] = item;
                    item.realSpeed = i.Value.Shop_Par;
                    // Tags the option as GameSpeedX2 or GameSpeedX3 when Shop_Par equals the
                    // Game_Speed_ constant for that index. The constant is read from the Manager
                    // singleton's data rather than from the data parameter, and if neither
                    // matches, speed stays 0.
                    if (Core.Utils.Singleton<Manager>.Inst.Data.pCONST.Items["Game_Speed_" + (int)GameSpeedIdx.GameSpeedX2].Value == i.Value.Shop_Par)
                        item.speed = (int)GameSpeedIdx.GameSpeedX2;
                    if (Core.Utils.Singleton<Manager>.Inst.Data.pCONST.Items["Game_Speed_" + (int)GameSpeedIdx.GameSpeedX3].Value == i.Value.Shop_Par)
                        item.speed = (int)GameSpeedIdx.GameSpeedX3;
                }
            }
		}

        public class GameSpeedItem
        {
            /// <summary>
            /// GameSpeedIdx value, or 0 when the shop value matched no speed constant.
            /// </summary>
            public int speed;
            /// <summary>
            /// Raw multiplier copied from Shop_Par.
            /// </summary>
            public float realSpeed;
            public GameSpeedItem()
            {
                speed = 0;
                realSpeed = 0;
            }
        }
	}
}
