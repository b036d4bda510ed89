/*
 * Shows the rewards earned while offline, read from Global.Data.OffRewards, in a normal layout or
 * a jump layout chosen by data[0]. Init caches both groups' nodes once; SetData hides both groups
 * and fills the one for nowType. Both fill paths total the boxes by box type, list guild candy
 * counts in table order, show the diamond cost of the bonus and wire the bonus button.
 * BonusBtnClick can perform the stage jump, requests the doubled reward and closes the panel;
 * RewardResp later applies the server's diamond balance and rewards. ClosePanel clears the stored
 * offline rewards before ending the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.BigInt;
using Core.Utils;
using App;
using App.UI;
using App.Enum;
using App.Net;
using Table;
using Table.Sheet;

public class OfflineRewardPanel : TSBasePanel
{
    /// <summary>
    /// NOMRAL fills the normal group and JUMP fills the jump group.
    /// </summary>
    public enum TYPE
    {
        NOMRAL,
        JUMP,
    }

    public Transform tfNormalGrp;
    public Transform tfJumpGrp;

    Dictionary<string, UnityNode> normalGrpNode;
    Dictionary<string, UnityNode> jumpGrpNode;

    TYPE nowType;

    /// <summary>
    /// Taken from the normal group only; the jump layout never toggles a candy group here.
    /// </summary>
    GameObject GOCandyGrp;

    //아이템을 받았을시 골드 보너스를 받았을 대 정보표시
    //OffRewards

    override public void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if(normalGrpNode == null)
        {
            normalGrpNode = Global.Manager.UI.Util.GetAllChild(tfNormalGrp);
            jumpGrpNode = Global.Manager.UI.Util.GetAllChild(tfJumpGrp);
            GOCandyGrp = normalGrpNode["GOCandyGrp"].GameObject;
        }

        // data[0] must be a boxed TYPE or its underlying int, or the cast throws.
        nowType = (TYPE)data[0];

        SetData();
    }

    void SetData()
    {
        tfNormalGrp.gameObject.SetActive(false);
        tfJumpGrp.gameObject.SetActive(false);

        if (nowType == TYPE.NOMRAL)
        {
            tfNormalGrp.gameObject.SetActive(true);
            SetNormalData();
        }
        else if (nowType == TYPE.JUMP)
        {
            tfJumpGrp.gameObject.SetActive(true);
            SetJumpData();
        }
    }

    void SetNormalData()
    {
        var offReward = Global.Data.OffRewards;

        normalGrpNode["LBStage"].Label.text = offReward.stage.ToString();
        normalGrpNode["LBGold"].Label.text = offReward.gainGolds.ToDisplay(false);

        // Box keys go through Convert.ToInt32, IDs absent from the ArmBox table are skipped, and
        // each ID counts toward the BoxType of its first table entry. For example, ID 101 with 2
        // and ID 102 with 3, both of type 100, total 5 under key 100.
        var boxDic = offReward.box.GetEnumerator();
        var boxDicClear = new Dictionary<int, int>();

        while(boxDic.MoveNext())
        {
            int key = Convert.ToInt32(boxDic.Current.Key);
            int value = boxDic.Current.Value;

            if(Singleton<Table.Manager>.Inst.GenData.ArmBox.ContainsKey(key) == false)
            {
                continue;
            }
            ArmsBox.Item item = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(key)[0];

            if(boxDicClear.ContainsKey(item.BoxType) == false)
            {
                boxDicClear.Add(item.BoxType, value);
            }
            else
            {
                boxDicClear[item.BoxType] += value;
            }
        }

        // Labels LBBox01 to LBBox05 show box types 100 to 500; a missing type shows "0", so the
        // total of 5 above shows as "+5" on LBBox01. Types outside this range are not shown.
        for (int i = 1; i<= 5; i++)
        {
            var ui = normalGrpNode["LBBox0" + i].Label;
            var type = i * 100;
            if( boxDicClear.ContainsKey (type) == true)
            {
                ui.text = "+" + boxDicClear[type];
            }
            else
            {
                ui.text = "0";
            }
        }

        // Candy labels are numbered LBCandy1 upward in the candy table's enumeration order, one
        // per table row, so the prefab needs a label for every row. A null candy map or missing
        // key shows 0.
        var candyEmr = Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items.GetEnumerator();
        int j = 1;
        while(candyEmr.MoveNext()) {
            var keyVal = candyEmr.Current.Key;
            var candys = offReward.candy;
            float cnt = (candys != null && candys.ContainsKey(keyVal)) ? candys[keyVal] : 0;
            normalGrpNode["LBCandy"+j++].Label.text = new BigInteger(cnt).ToString("n0");
        }
        boxDic.Dispose();

        BigInteger cost = Global.Manager.Battle.Scenario.GetOffDoubleCost();
        normalGrpNode["LBCost"].Label.text = cost.ToDisplay(false);

        // With fewer diamonds than the cost, the bonus button is greyed, its scale effect is
        // turned off and its handler removed.
        if (Global.Data.User.Assets[ASSET.DIAMOND].Value < cost)
        {
            normalGrpNode["SPDisable"].GameObject.SetActive(true);
            normalGrpNode["SPBg"].GameObject.SetActive(false);
            normalGrpNode["GOGoldBonusBtn"].GameObject.GetComponent<UIButtonScale>().enabled = false;
            UIEventListener.Get(normalGrpNode["GOGoldBonusBtn"].GameObject).onClick = null;
        }
        else
        {
            normalGrpNode["SPDisable"].GameObject.SetActive(false);
            normalGrpNode["SPBg"].GameObject.SetActive(true);
            normalGrpNode["GOGoldBonusBtn"].GameObject.GetComponent<UIButtonScale>().enabled = true;
            UIEventListener.Get(normalGrpNode["GOGoldBonusBtn"].GameObject).onClick = BonusBtnClick;
        }
        
        UIEventListener.Get(normalGrpNode["GOConfirmBtn"].GameObject).onClick = ClosePanel;

        normalGrpNode["LBGemCount"].Label.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");

        // Candy rewards show only when the user has a nonzero guild, a non-empty guild UUID and
        // IsMimic is true; the candy asset panel is then refreshed too.
        if (Global.Data.User.Guild != 0 && Global.Data.User.GuildUUID != string.Empty)
        {
            if (Global.Data.User.IsMimic)
            {
                GOCandyGrp.SetActive(true);
                Global.Manager.UI.Panel.UpdateGuildCandyAssetPanel();
            }
            else
            {
                GOCandyGrp.SetActive(false);
            }
        }
        else
        {
            GOCandyGrp.SetActive(false);
        }
    }

    void SetJumpData()
    {
        var offReward = Global.Data.OffRewards;

        // The first row shows the reached stage and the offline gain; the jump row shows the jump
        // target and its distance, e.g. stageNo 120 and doubleJump 150 give "150 (+30)".
        jumpGrpNode["LBStage"].Label.text = offReward.stageNo + " (+" + offReward.stage + ")";
        jumpGrpNode["LBGold"].Label.text = offReward.gainGolds.ToDisplay(false);

        int diffStage = offReward.doubleJump - offReward.stageNo;
        jumpGrpNode["LBJumpStage"].Label.text = offReward.doubleJump + " (+" + diffStage + ")";
        jumpGrpNode["LBJumpGold"].Label.text = offReward.gainGolds.ToDisplay(false);

        var boxDic = offReward.box.GetEnumerator();
        var boxDicClear = new Dictionary<int, int>();

        while (boxDic.MoveNext())
        {
            int key = Convert.ToInt32(boxDic.Current.Key);
            int value = boxDic.Current.Value;

            if (Singleton<Table.Manager>.Inst.GenData.ArmBox.ContainsKey(key) == false)
            {
                continue;
            }
            ArmsBox.Item item = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(key)[0];

            if (boxDicClear.ContainsKey(item.BoxType) == false)
            {
                boxDicClear.Add(item.BoxType, value);
            }
            else
            {
                boxDicClear[item.BoxType] += value;
            }
        }

        for (int i = 1; i <= 5; i++)
        {
            var ui = jumpGrpNode["LBBox0" + i].Label;
            var type = i * 100;
            if (boxDicClear.ContainsKey(type) == true)
            {
                ui.text = "+" + boxDicClear[type];
            }
            else
            {
                ui.text = "0";
            }
        }

        var candyEmr = Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items.GetEnumerator();
        int j = 1;
        while (candyEmr.MoveNext())
        {
            var keyVal = candyEmr.Current.Key;
            var candys = offReward.candy;
            float cnt = (candys != null && candys.ContainsKey(keyVal)) ? candys[keyVal] : 0;
            jumpGrpNode["LBCandy" + j++].Label.text = new BigInteger(cnt).ToString("n0");
        }
        boxDic.Dispose();

        BigInteger cost = Global.Manager.Battle.Scenario.GetOffDoubleCost();
        jumpGrpNode["LBCost"].Label.text = cost.ToDisplay(false);

        // The handler is removed only when diamonds fall short of the cost and the gold gain is 0
        // or less; in every other case the bonus button stays wired.
        if (Global.Data.User.Assets[ASSET.DIAMOND].Value < cost && offReward.gainGolds <= 0)
        {
            UIEventListener.Get(jumpGrpNode["GOBonusBtn"].GameObject).onClick = null;
        }
        else
        {
            UIEventListener.Get(jumpGrpNode["GOBonusBtn"].GameObject).onClick = BonusBtnClick;
        }

        UIEventListener.Get(jumpGrpNode["GOConfirmBtn"].GameObject).onClick = ClosePanel;
    }

    void BonusBtnClick(GameObject go)
    {
        var offReward = Global.Data.OffRewards;

        // The local jump happens only when a jump target is set and lies beyond the current stage,
        // and it runs before the request is sent.
        if(offReward.doubleJump > 0 && offReward.stageNo < offReward.doubleJump)
        {
            Global.Manager.Battle.Scenario.JumpOffReward();
        }

        Singleton<ApiTrans>.Inst.Push(new DoubleOffReward.Req(), RewardResp);
        // Closing clears OffRewards at once, so the response handler works only from the server
        // reply.
        ClosePanel(go);
    }

    //실제 보상을 받는다.
    void RewardResp (string result, string reply, ReqBase reqBase){
        // A reply saying no reward exists is dropped without changes; other failures go to
        // IfErrorThrowException.
        if(result == "__not_existed_reward")
        {
            return;
        }

        Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
		DoubleOffReward.Ack ack = NJson.Decode<DoubleOffReward.Ack>(reply);

        Global.Data.User.Assets[ASSET.DIAMOND].SetCost(ack.remain.value);
        Global.Data.User.ApplyOffReward(ack, false);
    }

    void ClosePanel(GameObject go)
    {
        // Clearing runs before EndPanel, on both the confirm and bonus paths.
        Global.Data.OffRewards.Clear();
        EndPanel();
    }
}
