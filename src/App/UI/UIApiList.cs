/*
 * Sends a shop box purchase and handles its reply. Req stores the caller's callback and pushes the
 * request synchronously through the shared transport. Resp decodes the reply, stores any refreshed
 * shop box in the user data, then passes the ack to the callback. On an exception it shows the
 * error panel and passes null.
 */
using System;
using UnityEngine;
using Core;
using Core.Utils;

namespace App.UI
{
	/// <summary>
	/// UI에서 Req & Resp를 처리하는 기능
	/// </summary>
    public class UIApiList
    {
        public delegate void ShopBuyBoxDelegate(Net.ShopBuyBox.Ack ack);

        public class ShopBuyBox
        {
            /// <summary>
            /// Holds only the latest callback, so a second Req before the reply replaces the first
            /// one.
            /// </summary>
            private ShopBuyBoxDelegate next;

            public void Req(Net.ShopBuyBox.Req req, ShopBuyBoxDelegate next)
            {
                this.next = next;
                Net.ApiTrans.Inst.PushSync(req, Resp);
            }

            public void Resp(string result, string reply, Net.ReqBase req)
            {
                try
                {
                    Net.ApiTrans.Inst.IfErrorThrowException(result);
                    var ack = NJson.Decode<Net.ShopBuyBox.Ack>(reply);
                    if (ack == null || result != "success") return;
                    
                    // 새로 갱신된 가챠정보..
                    if(ack.shopBox != null)
                        Global.Data.User.ShopBoxMap.Set(ack.shopBox);

                    next(ack);
                }

                catch (Exception e)
                {
                    Global.Manager.UI.Panel.ShowErrorPanel(e);
                    next(null);
                }

                return;
            }
        }
    }
}
