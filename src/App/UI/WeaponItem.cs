/*
 * Wraps a weapon's Arms table row, and Base looks up the user's owned copy by the row's ID on each
 * access, returning null when the weapon is not owned. levelUp checks the stone cost and the
 * number of owned copies needed for the next level, then sends a level-up request. OnWeaponLvUp
 * applies the server's reply to Base and to the stone asset, then runs the stored follow-up action
 * once. The cost, count and cap helpers read per-grade level-up tables indexed by the weapon's
 * level and transcendence grade, so they need an owned weapon.
 */
using UnityEngine;
using Core.Utils;
using Core.BigInt;
using App.Enum;

namespace App.UI
{
    public class WeaponItem
    {
        public Table.Sheet.Arms.Item Desc;

        public WeaponItem(App.Net.WeaponItem item)
        {
            this.Desc = Table.Manager.Inst.Data.pArms.Items[item.Idx];
        }

        public App.Net.WeaponItem Base
        {
            get
            {
                if(Global.Data.User.WeaponInven.ContainsKey(this.Desc.ID))
                    return Global.Data.User.WeaponInven[this.Desc.ID];
                return null;
            }
        }

        System.Action nextLvlUp;

        public bool levelUp(int idx, System.Action nextLvlUpAction)
        {
            int nextLevelUpCost = GetLevelUpCost();
            int reqItemCount = GetLevelUpItemCount() ;

            // 재화 충분한지 체크
            if(Global.Data.User.Assets[ASSET.STONE].Value < nextLevelUpCost || nextLevelUpCost == 0)
                return false;

            // The owned copy count must cover the copies consumed. A required count of 0,
            // including the fallback from GetLevelUpItemCount, refuses the level-up.
            if (Base.Count < reqItemCount || reqItemCount == 0)
                return false;

            // Kept until the reply arrives; a later call replaces a follow-up that has not yet
            // run.
            this.nextLvlUp = nextLvlUpAction;
            Singleton<Net.ApiTrans>.Inst.PushSync(new Net.WeaponLevelUp.Req(idx, Base.Level, nextLevelUpCost.ToString(), reqItemCount), OnWeaponLvUp);
            return true;
        }

        protected void OnWeaponLvUp(string result, string reply, Net.ReqBase reqBase)
        {
            try
            {
                // A non-success result is turned into an exception so it reaches the same logger
                // as decode failures, leaving Base and the follow-up action untouched.
                if (result != "success")
                    throw new System.Exception( result );

                Net.WeaponLevelUp.Ack param = NJson.Decode<Net.WeaponLevelUp.Ack>(reply);
                // The logged cost is the absolute value of the server's stone cost, and the
                // previous level is taken as one below the new level.
                Global.GLog_UpgradeWeapon(param.weapon.Idx, param.weapon.Level-1, param.weapon.Level, Mathf.Abs(int.Parse(param.stone.cost)));
                Base.SetLevel(param.weapon.Level);
                Base.SetCount(param.weapon.Count);


                // The stone balance is set to the server's value rather than reduced locally.
                Global.Data.User.Assets[ASSET.STONE].SetCost(param.stone.value);
                if (nextLvlUp != null)
                {
                    nextLvlUp();
                    nextLvlUp = null;
                }


            }
            catch (System.Exception e)
            {
                AppLogger.OnException(e);
            }
        }

        // 현재 무기의 등급/레벨에 따른 레벨업 필요 재화
        public int GetLevelUpCost()
        {
            int grade = GetGrade();
            // Cost tables are indexed by level - 1, so a level 1 weapon reads index 0.
            return Table.Manager.Inst.Data.pArmsLvUp.Items[grade].StoneCost[Base.Level - 1];
        }

        // 현재 무기의 등급
        public int GetGrade()
        {
            return Table.Manager.Inst.Data.pArms.Items[Base.Idx].Grade;
        }

        public int GetLevelUpItemCount()
        {
            // Any failure here, such as a level past the table's end, yields 0, which levelUp
            // reads as not possible.
            try
            {
                int grade = GetGrade();
                return Table.Manager.Inst.Data.pArmsLvUp.Items[grade].ArmsCost[Base.Level - 1];
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        // 해당 무기가 최대 레벨인지 체크
        public bool isMaxLv()
        {
            return isMaxLv(this.Base.Level);
        }

        public bool isMaxLv(int level)
        {
            int Grade = GetGrade(); // 현재 전설 등급(Grade)
            int nowTransGrade = Base.Grade; // 현재 초월 등급(Level)

            // Each transcendence grade has its own level cap, and the weapon is at max once its
            // level reaches it: with a cap of 30, level 29 is not max and 30 is.
            int maxLevel = Table.Manager.Inst.Data.pArmsLvUp.Items[Grade].Lv_Cap[nowTransGrade];
            
            if (maxLevel > level)
            {
                return false;
            }

            return true;
        }

        public bool isMaxTransGrade()
        {
            int Grade = GetGrade(); // 현재 전설 등급(Grade)
            int nowTransGrade = Base.Grade; // 현재 초월 등급(Level)

            // The number of Type entries in the grade's transcendence row is used as the highest
            // transcendence grade.
            int maxTransGrade = Table.Manager.Inst.Data.pArmsTranscendence.Items[Grade].Type.Count;

            if (maxTransGrade <= nowTransGrade)
            {
                return true;
            }

            return false;
        }
    }
}
