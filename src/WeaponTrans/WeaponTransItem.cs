/*
 * Drives one weapon slot in the transcendence list. Init binds the slot to a weapon index and
 * redraws the icon, grade frame, level-up progress, equipped marker and grade pips from
 * Global.Manager.UI.Data.Weapon.items and the pArms table. Child nodes are looked up by name once
 * and cached, so the prefab must contain every named node. A separate effect group holds UITweener
 * animations: PlayEff shows and runs them, AddEffFinished hooks a completion callback onto the
 * first tween, and ResetEff removes that callback and hides the group again.
 */
using UnityEngine;
using static Global;
using App.Net;
using App.UI;
using App.Enum;
using Table;
using Core;
using System.Collections.Generic;

namespace WeaponTrans
{
    public class WeaponTransItem : MonoBehaviour
    {
        private int weaponIdx = 0;
        /// <summary>
        /// Set from weaponIdx in Init and used as the CharacterInven key when deciding whether to
        /// show the equip marker.
        /// </summary>
        private int charIdx = 0;

        UIAtlas weaponAtlas = null;

        private UISprite weaponIcon = null;
        private UISprite weaponGradeIcon = null;
        private UISprite weaponGradeBg = null;
        private GameObject weaponGuildFlag = null;
        private GameObject weaponUp = null;
        private UISprite weaponProgress = null;

        private UILabel weaponLv = null;
        private GameObject weaponLvGrp = null;
        private UILabel weaponProgressLabel = null;
        private UILabel weaponMaxLv = null;
        private UILabel weaponEquipLable = null;
        private GameObject weaponEquip = null;

        private GameObject effGrp = null;
        private Dictionary<string, UnityNode> nodesGrp = null;
        /// <summary>
        /// Filled lazily from effGrp's children by whichever of ResetEff, PlayEff or AddEffFinished
        /// runs first.
        /// </summary>
        private UITweener[] mTweens = null;

        /// <summary>
        /// The last delegate passed to AddEffFinished, kept so ResetEff can remove it from the
        /// tweens.
        /// </summary>
        private EventDelegate eventDel = null;

        public WeaponTransItem()
        {
        }

        public void Init(int weaponIdx)
        {
            // nodesGrp doubles as the set-up flag, so node lookup runs only on the first Init,
            // even when the item is reused for another weapon.
            if (null == nodesGrp)
            {
                SetObject();
            }

            this.weaponIdx = weaponIdx;
            // Integer division drops the last three digits: weaponIdx 3005 gives 3 + 1000 = 1003.
            charIdx = weaponIdx / 1000 + 1000;

            SetWeaponIcon();
            SetMarkEquip();
            SetTransGrade();
            // ResetEff runs last, so a recycled item shows no leftover effect and keeps no earlier
            // finish callback.
            ResetEff();
        }

        private void SetObject()
        {
            // Indexing with a name that is not in the hierarchy throws KeyNotFoundException, so
            // each name below must exist under this transform.
            nodesGrp = Global.Manager.UI.Util.GetAllChild(transform);

            weaponIcon = nodesGrp["SPWeaponIcon"].Sprite;
            weaponGradeIcon = nodesGrp["SPGradeIcon"].Sprite;
            weaponGradeBg = nodesGrp["SPGradeBg"].Sprite;
            weaponGuildFlag = nodesGrp["GOGuildFlagGrp"].GameObject;
            weaponUp = nodesGrp["GOUpIcon"].GameObject;
            weaponProgress = nodesGrp["SPFront"].Sprite;
            weaponLv = nodesGrp["LBLevel"].Label;
            weaponLvGrp = nodesGrp["GOLevelLabelGrp"].GameObject;
            weaponProgressLabel = nodesGrp["LBProgress"].Label;
            weaponMaxLv = nodesGrp["LBMax"].Label;
            weaponEquipLable = nodesGrp["LBEquip"].Label;
            weaponEquip = nodesGrp["GOEquipGrp"].GameObject;

            effGrp = nodesGrp["GOEffGrp"].GameObject;
        }

        public void ResetEff()
        {
            if (null == mTweens)
            {
                mTweens = effGrp.GetComponentsInChildren<UITweener>();
            }
            int total = mTweens.Length;
            for (int i = 0; i < total; i++)
            {
                mTweens[i].RemoveOnFinished(eventDel);
            }
            effGrp.SetActive(false);
        }
        private void SetWeaponIcon()
        {
            gameObject.SetActive(true);

            var transWeaponItem = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base;
            var weaponRow = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx];
            var weaponUiData = Global.Manager.UI.Data.Weapon.items[weaponIdx];

            string atlasName = "Big " + Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx].Atlas_Name;

            if (weaponIcon)
            {
                // A pooled atlas is fetched only when none is held or the held one's name differs.
                // Consecutive weapons that share an atlas therefore reuse it.
                if (null == weaponAtlas ||
                    (null != weaponAtlas && weaponAtlas.name != atlasName))
                {
                    weaponAtlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + atlasName);
                }
                weaponIcon.atlas = weaponAtlas;
                weaponIcon.spriteName = "w" + weaponRow.Arm_Icon;
            }

            if (weaponGuildFlag)
            {
                weaponGuildFlag.SetActive(weaponRow.Guild == 1 ? true : false);
            }

            if (weaponGradeBg)
            {
                weaponGradeBg.spriteName = "05_Weapon_Box00" + weaponRow.Grade;
            }

            int levelUpCount;
            string total_str;

            // At max level levelUpCount is 0 and the label shows "-" instead of a target count.
            if (weaponUiData.isMaxLv())
            {
                levelUpCount = 0;
                total_str = "-";
            }
            else
            {
                levelUpCount = weaponUiData.GetLevelUpItemCount();
                total_str = "" + levelUpCount;
            }

            // This is the ratio of owned copies to copies needed, clamped to 1: 3 of 5 gives 0.6
            // and 7 of 5 gives 1. At max level the divisor is 0, so a positive Count yields
            // infinity, which is clamped to 1. A Count of 0 yields NaN, which is forced to 1, so
            // the bar shows full.
            float progressValue = (float)transWeaponItem.Count / (float)(levelUpCount);
            progressValue = (progressValue) > 1.0f ? 1.0f : progressValue;
            if (float.IsNaN(progressValue))
            {
                progressValue = 1;
            }

            if (weaponProgress)
            {
                // Only the x scale carries the ratio, so the front sprite shrinks horizontally.
                weaponProgress.transform.localScale = new Vector3(progressValue, 1.0f, 0f);
            }

            if (weaponProgressLabel)
            {
                weaponProgressLabel.text = transWeaponItem.Count + "/" + total_str;
            }

            if (weaponLv)
            {
                weaponLv.text = transWeaponItem.Level.ToString();
            }

            // There are three display states. Max level hides the up arrow and the level group and
            // shows the max label. Enough copies shows the up arrow with the level. Otherwise only
            // the level is shown.
            if (weaponUiData.isMaxLv())
            {
                if (weaponUp)
                {
                    weaponUp.gameObject.SetActive(false);
                }
                if (weaponMaxLv)
                {
                    weaponMaxLv.gameObject.SetActive(true);
                }
                if (weaponLvGrp)
                {
                    weaponLvGrp.SetActive(false);
                }
            }
            else
            {
                if (transWeaponItem.Count >= levelUpCount)
                {
                    if (weaponUp)
                    {
                        weaponUp.gameObject.SetActive(true);
                    }
                    if (weaponMaxLv)
                    {
                        weaponMaxLv.gameObject.SetActive(false);
                    }
                    if (weaponLvGrp)
                    {
                        weaponLvGrp.SetActive(true);
                    }
                }
                else
                {
                    if (weaponUp)
                    {
                        weaponUp.gameObject.SetActive(false);
                    }
                    if (weaponMaxLv)
                    {
                        weaponMaxLv.gameObject.SetActive(false);
                    }
                    if (weaponLvGrp)
                    {
                        weaponLvGrp.SetActive(true);
                    }
                }
            }


        }

        private void SetMarkEquip()
        {
            // When the character is absent from the inventory, the marker is hidden and the equip
            // label text is left as it was.
            if (Global.Data.User.CharacterInven.ContainsKey(charIdx) == false)
            {
                if (weaponEquip)
                {
                    weaponEquip.SetActive(false);
                }
                return;
            }

            if (weaponEquipLable)
            {
                weaponEquipLable.text = Global.Manager.UI.Util.UIText("UI_Arm_11");
            }

            if (weaponEquip)
            {
                // The marker shows only when that character's equipped weapon is this exact weapon
                // index.
                if (Global.Data.User.CharacterInven[charIdx].weapon == weaponIdx)
                {
                    weaponEquip.SetActive(true);
                }
                else
                {
                    weaponEquip.SetActive(false);
                }
            }
        }

        private void SetTransGrade()
        {
            Transform content = transform.Find("BasicItem");
            Transform tGrade = content.Find("GradeGrp");
            int total = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;
            // Hiding the group and every pip first clears any pips left from a previous weapon
            // before the new count is applied.
            tGrade.gameObject.SetActive(false);
            for (int i = 0; i < tGrade.childCount; i++)
            {
                tGrade.GetChild(i).gameObject.SetActive(false);
            }
            if (total != 0)
            {
                GameObject go = null;
                tGrade.gameObject.SetActive(true);

                // Pips are named from Grade_0, so Grade 3 lights Grade_0, Grade_1 and Grade_2.
                for (int i = 0; i < total; i++)
                {
                    go = tGrade.transform.Find("Grade_" + i).gameObject;
                    if (go == null)
                    {
                        continue;
                    }
                    go.SetActive(true);
                }
            }
        }

        public void PlayEff()
        {
            if (null == mTweens)
            {
                mTweens = effGrp.GetComponentsInChildren<UITweener>();
            }

            // The group is made visible before the tweens start. Each tween is then enabled,
            // played forward and rewound to its start values in that order.
            effGrp.SetActive(true);

            int total = mTweens.Length;
            for (int i = 0; i < total; i++)
            {
                mTweens[i].enabled = true;

                mTweens[i].PlayForward();

                mTweens[i].ResetToBeginning();

            }
        }
        public void AddEffFinished(EventDelegate del)
        {
            // The delegate is stored so that ResetEff can later remove it.
            eventDel = del;
            if (null == mTweens)
            {
                mTweens = effGrp.GetComponentsInChildren<UITweener>();
            }
            int total = mTweens.Length;
            bool isFirst = true;
            // isFirst lets only index 0 receive the delegate, so the callback is tied to the first
            // tween's finish. With no tweens, nothing is attached.
            for (int i = 0; i < total; i++)
            {
                if (isFirst)
                {
                    isFirst = false;
                    mTweens[i].AddOnFinished(del);
                }
            }

        }
    }
}
