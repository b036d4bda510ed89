/*
 * Builds the raid result screen after a boss fight, then returns to the scenario scene. Init sets
 * up the node map and quit button once, takes the server's end-of-raid reply from data[0] and the
 * raid index from user data. SetData then fills the boss info, damage total and top-three list,
 * rewards and the boss speech bubble. Boss HP and per-character damage are read from the current
 * battle, which must be a raid. A five-second coroutine leaves the screen automatically, the same
 * way the quit button does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using App.Game;


public class RaidResultPanel : TSBasePanel
{
    //< Field
    Dictionary<string, App.UI.UnityNode> nodes = null;

    App.Net.RaidBossEnd.Ack resultData;

    /// <summary>
    /// This raid index is the key into the guild raid table; it is read on each Init and shared by
    /// the boss, reward and bubble setters.
    /// </summary>
    int raidIdx;

    /// <summary>
    /// These pooled rows for the damage ranking are kept across Init calls and reused by position.
    /// </summary>
    List<GameObject> damageRankItems;

    Dictionary<int,Core.BigInt.BigInteger> damageMap;
    Core.BigInt.BigInteger totalDamage;


    #region Init Method

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if ( null == nodes )
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);

            damageRankItems = new List<GameObject>();

            // The quit handler and row list are set up only when the panel is first initialised.
            SetClickEvent();
        }

        // data[0] must be the raid end reply, and its killed flag picks the boss speech.
        resultData = (App.Net.RaidBossEnd.Ack)data[0];

        raidIdx = Global.Data.User.RaidIndex;

        SetData();

        // This starts the automatic exit, and the quit button can still leave earlier.
        StartCoroutine(CRQuit());
    }

    void SetData()
    {
        SetBossInfo();          // 보스 정보
        SetDamageInfo();        // 유저의 데미지 정보
        SetRewardInfo();        // 보상 정보
        SetBubbleInfo();        // 보스 대사
    }

    void SetBossInfo()
    {
        Table.Sheet.Guild_Raid.Item raidItem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuild_Raid.Items[raidIdx];

        nodes["SPCharacterIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(raidItem.Character_BigIcon_Path);
        nodes["SPCharacterIcon"].Sprite.spriteName = raidItem.Character_BigIcon;

        Table.Sheet.Monster.Item bossItem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pMonster.Items[raidItem.Boss_ID];
        nodes["LBBossNameTitle"].Label.text = bossItem.Name + "\n" + Global.Manager.UI.Util.UIText("UI_RAID_19");

        string strRaidName = string.Empty;
        // Raid levels 1 to 3 have their own names, and any other level uses a shared fallback key.
        switch ( raidItem.Raid_Level )
        {
            case 1:
                strRaidName = Global.Manager.UI.Util.UIText("UI_RAID_05");
                break;
            case 2:
                strRaidName = Global.Manager.UI.Util.UIText("UI_RAID_06");
                break;
            case 3:
                strRaidName = Global.Manager.UI.Util.UIText("UI_RAID_07");
                break;
            default:
                strRaidName = Global.Manager.UI.Util.UIText("UI_RAID_08");
                break;
        }
        nodes["LBBossNum"].Label.text = strRaidName;
        nodes["LBRaidLV"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_RAID_29"), raidItem.Raid_Grade.ToString());

        App.Game.Raid raid = (App.Game.Raid) Global.Manager.Battle.Now;

        Core.BigInt.BigInteger bigHpNow = (Core.BigInt.BigInteger)raid.GetBossHp();
        // Full HP is the monster's base HP scaled by the raid's HP rate. For example, base 1000 at
        // rate 2.5 gives 2500, and 500 HP left shows "(20.00%)" with the slider at 0.2.
        double totalHp = (double)bossItem.HP * raidItem.HP_Rate;
        double bossHp = Convert.ToDouble(bigHpNow.ToString(), System.Globalization.CultureInfo.InvariantCulture);

        double dHpRatio = bossHp / totalHp;
        UISlider uiSlider = nodes["GOSliderHp"].GameObject.GetComponent<UISlider>();
        nodes["LBHPNum"].Label.text = bigHpNow.ToDisplay() + " (" + (dHpRatio * 100f).ToString("0.00") + "%)";
        uiSlider.value = (float)dHpRatio;
    }

    void SetDamageInfo()
    {
        totalDamage = new Core.BigInt.BigInteger();
        damageMap = new Dictionary<int,Core.BigInt.BigInteger>();

        App.Game.Raid raid = (App.Game.Raid) Global.Manager.Battle.Now;
        foreach ( KeyValuePair<string,string> eel in raid.GetDamage() )
        {
            // Damage keys are parsed as character indexes. A key that parses to an index already
            // seen is skipped, so only its first value counts toward the total.
            int charIdx = Convert.ToInt32(eel.Key);
            if ( damageMap.ContainsKey(charIdx) )
                continue;

            Core.BigInt.BigInteger charDamage = new Core.BigInt.BigInteger((Core.BigInt.BigInteger)eel.Value);
            damageMap.Add(charIdx, charDamage);

            totalDamage += charDamage;
        }

        nodes["LBDamageNum"].Label.text = totalDamage.ToDisplay();

        SetDamageRankList(totalDamage);     // 캐릭터별 데미지
    }

    void SetDamageRankList(Core.BigInt.BigInteger totalDamage)
    {
        // Entries are copied to a list and sorted by CompareDamage, highest damage first; for
        // example, 500, 900 and 300 become 900, 500, 300.
        List<KeyValuePair<int,Core.BigInt.BigInteger>> order = new List<KeyValuePair<int,Core.BigInt.BigInteger>>(damageMap);
        order.Sort(
            delegate(KeyValuePair<int,Core.BigInt.BigInteger> first, KeyValuePair<int,Core.BigInt.BigInteger> next)
            {
                return CompareDamage(first.Value, next.Value);
            });

        int rank = 0;
        List<KeyValuePair<int,Core.BigInt.BigInteger>>.Enumerator enumerator = order.GetEnumerator();
        while ( enumerator.MoveNext() )
        {
            // Only the top three characters are shown.
            if ( rank >= 3 )
                break;

            // A row is created only when fewer rows exist than the current rank needs; otherwise
            // the row at that position is re-initialised.
            if ( rank >= damageRankItems.Count )
            {
                GameObject itemObj = Global.Manager.Resource.LoadUiResource("UI/Raid/RaidResultDamageItem");
                Global.Manager.UI.Util.SetChild(nodes["GODamageRankGrid"].GameObject, itemObj);

                damageRankItems.Add(itemObj);

                RaidResultDamageItem item = itemObj.GetComponent<RaidResultDamageItem>();
                item.Init(enumerator.Current.Key, rank + 1, enumerator.Current.Value, totalDamage);
            }
            else
            {
                GameObject itemObj = damageRankItems[rank];

                RaidResultDamageItem item = itemObj.GetComponent<RaidResultDamageItem>();
                item.Init(enumerator.Current.Key, rank + 1, enumerator.Current.Value, totalDamage);
            }

            ++rank;
        }

        enumerator.Dispose();

        // The grid is repositioned once all rows are in place.
        nodes["GODamageRankGrid"].GameObject.GetComponent<UIGrid>().Reposition();
    }
    
    /// <summary>
    /// This returns -1 when x is larger, 1 when it is smaller and 0 when they are equal, so
    /// List.Sort orders values in descending order.
    /// </summary>
    public int CompareDamage(Core.BigInt.BigInteger x, Core.BigInt.BigInteger y)
    {
        if ( x == y )
            return 0;
        if ( x <= y )
            return 1;

        return -1;
    }

    void SetRewardInfo()
    {
        // 연습전일 경우
        if ( 1 == Global.Data.User.RaidBegin.practice ) 
        {
            // Practice raids, marked by a practice flag of 1, show a description instead of the
            // reward grid.
            nodes["LBDes"].GameObject.SetActive(true);
            nodes["GOItemGrid"].GameObject.SetActive(false);
        }
        else    // 실제 레이드
        {
            nodes["LBDes"].GameObject.SetActive(false);
            nodes["GOItemGrid"].GameObject.SetActive(true);

            Table.Sheet.Guild_Raid.Item raidItem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuild_Raid.Items[raidIdx];

            nodes["LBPointCnt"].Label.text = raidItem.Battle_Reward_RP.ToString();
            nodes["LBpointIconCnt"].Label.text = "+" + raidItem.Battle_Reward_RP.ToString();
            nodes["LBDiaCnt"].Label.text = "+" + raidItem.Battle_Reward_Gem.ToString();
            nodes["LBSpeedCnt"].Label.text = "+" + raidItem.Battle_Reward_Speedx3.ToString() + Global.Manager.UI.Util.UIText("UI_Character_024");

            Table.Sheet.ArmsBoxDesc.Item rewardItem = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[raidItem.Battle_Reward_Box];

            // These three box sprites place the group two units higher on the y axis than all
            // other sprites.
            switch ( rewardItem.Small_Icon_Sprite )
            {
                case "icon_sbox_a01":
                case "icon_sbox_a02":
                case "icon_sbox_a03":
                    nodes["GOBoxRewardGrp"].transform.localPosition = new Vector3(8f, 11f, 0f);
                    break;
                default:
                    nodes["GOBoxRewardGrp"].transform.localPosition = new Vector3(8f, 9f, 0f);
                    break;
            }

            nodes["GOBoxIcon"].Sprite.spriteName = rewardItem.Small_Icon_Sprite;
            nodes["LBBoxName"].Label.text = rewardItem.Name;
            nodes["LBBoxCnt"].Label.text = "+1";    // 박스는 1개 고정
        }
    }

    void SetBubbleInfo()
    {
        nodes["GOBubbleGrp"].GameObject.SetActive(true);

        Table.Sheet.Guild_Raid.Item raidItem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuild_Raid.Items[raidIdx];

        if ( 0 != resultData.killed ) // 보스가 죽었다
            nodes["LBBossBubble"].Label.text = raidItem.End_Speech2;
        else
            nodes["LBBossBubble"].Label.text = raidItem.End_Speech1;
    }

    void SetClickEvent()
    {
        // Clearing the list first keeps a single close handler on the button.
        nodes["GOQuitBtnGrp"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOQuitBtnGrp"].GameObject.GetComponent<UIButton>().onClick, OnClickCloseBtn);
    }

    void OnClickCloseBtn()
    {
        Global.Manager.UI.Panel.LoadScene("Scenario");
    }

    IEnumerator CRQuit()
    {
        yield return new WaitForSeconds(5);
        OnClickCloseBtn();
    }

    #endregion
}
