/*
 * Claims an achievement reward from the server and applies the reply to local user data.
 * GetAchiReward queues the request, shows a connecting panel and keeps the continuation.
 * RewardResp closes that panel, stores the new diamond amount and achievement state, then runs the
 * continuation, while isReq allows one claim in flight.
 */
using Core.Utils;
using System;
using UnityEngine;

namespace App.UI
{
    public class Achievement
    {
        private bool isReq;
        private Action next;

        public void GetAchiReward(int idx, Action next)
        {
            // A second claim while one is pending is dropped, and its callback is never called.
            if (isReq)
                return;

            isReq = true;
            this.next = next;

            Net.AchieveReward.Req msg   = new Net.AchieveReward.Req();
            msg.idx				        = idx;
            Core.Utils.Singleton<Net.ApiTrans>.Inst.Push(msg, RewardResp);
            Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
        }

        void RewardResp(string result, string reply, Net.ReqBase reqBase)
        {
			GameObject pgmObj = Global.Manager.UI.Panel.LoadPanel(Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
            pgmObj.GetComponent<SubBasePanel>().EndPanel();
            // These two results clear the pending state without calling the callback or touching
            // user data.
            if (result == "__achieve_max" || result == "__achieve_value")
            {
                isReq = false;
                next = null;
                return;
            }

            try
            {
                Singleton<Net.ApiTrans>.Inst.IfErrorThrowException(result);

                Net.AchieveReward.Ack msg = Core.Utils.NJson.Decode<Net.AchieveReward.Ack>(reply);

                Global.GLog_AchiReward(msg.achieve.idx, msg.achieve.level, msg.gain.cost);

                Global.Data.User.Assets[Enum.ASSET.DIAMOND].SetCost(msg.gain.value);

                Global.Data.User.Achievements[msg.achieve.idx] = msg.achieve;

                next.Invoke();
                next = null;
            }
            finally
            {
                isReq = false;
            }
        }
    }
}
