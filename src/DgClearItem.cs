/*
 * Drives one reward row in the dungeon clear list. It shows the reward's icon, count and grade
 * frame, and for arms rewards a check mark the player toggles to pick the reward for reroll. Init
 * caches child widgets on first use, stores type, count and value, clears the selection and
 * redraws; because rows are reused, each later Init overwrites these fields. A click runs
 * SelectClearItem, which flips bSelected and reports the pick or unpick to the panel manager.
 * SetSelectItem lets the owner restore the mark without reporting it.
 */
using UnityEngine;
using App.Enum;
using System;
using App.UI;
using System.Collections.Generic;
using Core.BigInt;


public class DgClearItem : MonoBehaviour {

    private UISprite itemIconSprite;
    private UISprite WeaponIconSprite;
    private UISprite gradeIconSprite;
    private UILabel itemCountUp;
    private UILabel itemCountDown;

    /// <summary>
    /// Named child nodes of this item; null until the first Init, which uses the null to look up
    /// widgets only once.
    /// </summary>
    private Dictionary<string, UnityNode> nodesGrp = null;

    /// <summary>
    /// Check mark groups: "on" shows while picked, "off" shows while pickable but not picked, and
    /// both are hidden for rewards that cannot be picked.
    /// </summary>
    private GameObject checkOnGrp;
    private GameObject checkOffGrp;

    /// <summary>
    /// Transform passed to the first Init; the owning panel reads it through GetParentTransform to
    /// destroy the row.
    /// </summary>
    private Transform parentObj;
    /// <summary>
    /// Pick state, meaningful only for ARMS and ARMS_BOX; every Init resets it to false.
    /// </summary>
    private bool bSelected;

    /// <summary>
    /// Reward fields sent back to the panel manager on click; the panel matches picks by nType,
    /// nCount and nValue, and uses nIndex to check the entry in its list.
    /// </summary>
    public int nIndex;
    public int nType;
    public int nCount;
    public int nValue;

    public DgClearItem()
    {
    }


    /// <summary>
    /// Only the first call records objectTrans and caches the widgets; later calls ignore
    /// objectTrans, so the row keeps the transform it was created with. Each call reactivates that
    /// transform, draws the reward and refreshes the check mark, which is unpicked after Init.
    /// </summary>
    public void Init(int nIndex, int nRewardType, int nRewardGrade, string strRewardAtlasName, string strRewardIconName, int nRewardLevel, int nRewardCount, int nRewardValue, Transform objectTrans = null)
    {
        if(nodesGrp == null)
        {
            parentObj = objectTrans;
            SetObject(objectTrans);
        }

        bSelected = false;
        nType = nRewardType;
        nCount = nRewardCount;
        nValue = nRewardValue;

        this.nIndex = nIndex;

        


        parentObj.gameObject.SetActive(true);
        SetRewardData(nRewardType, nRewardGrade, strRewardAtlasName, strRewardIconName, nRewardLevel, nRewardCount);

        SetSelectedInfo();
    }



    /// <summary>
    /// Looks up child nodes under this component's own transform, not under objectTrans; a missing
    /// node name makes the dictionary lookup throw.
    /// </summary>
    private void SetObject(Transform objectTrans)
    {
        nodesGrp = Global.Manager.UI.Util.GetAllChild(transform);

        checkOnGrp = nodesGrp["GOCheckOn"].GameObject;
        checkOffGrp = nodesGrp["GOCheckOff"].GameObject;

        itemIconSprite = nodesGrp["SPItemIcon"].Sprite;
        WeaponIconSprite = nodesGrp["SPWeaponIcon"].Sprite;

        itemCountUp = nodesGrp["LBCountUp"].Label;
        itemCountDown = nodesGrp["LBCountDown"].Label;

        gradeIconSprite = nodesGrp["SPGradeIcon"].Sprite;
    }

    /// <summary>
    /// Puts the icon name and the plain count without an "x" prefix on both labels, then refreshes
    /// the check mark.
    /// </summary>
    private void SetData(string strItemIcon, int nCount)
    {
        if (itemIconSprite)
        {
            itemIconSprite.spriteName = strItemIcon;
        }

        if (itemCountUp)
        {
            itemCountUp.text = nCount.ToString();
        }

        if (itemCountDown)
        {
            itemCountDown.text = nCount.ToString();
        }

        SetSelectedInfo();
    }

    /// <summary>
    /// Only ARMS and ARMS_BOX show a mark, "on" or "off" by bSelected; every other type hides both
    /// groups. Each group is null-checked through Unity's implicit bool, which is false for missing
    /// or destroyed objects.
    /// </summary>
    private void SetSelectedInfo()
    {
        if(nType == (int)REWARD_TYPE.ARMS ||
            nType == (int)REWARD_TYPE.ARMS_BOX)
        {
            if (bSelected == true)
            {
                if (checkOnGrp)
                {
                    checkOnGrp.SetActive(true);
                }

                if (checkOffGrp)
                {
                    checkOffGrp.SetActive(false);
                }
            }
            else
            {
                if (checkOnGrp)
                {
                    checkOnGrp.SetActive(false);
                }

                if (checkOffGrp)
                {
                    checkOffGrp.SetActive(true);
                }
            }
        }
        else
        {
            if (checkOnGrp)
            {
                checkOnGrp.SetActive(false);
            }

            if (checkOffGrp)
            {
                checkOffGrp.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the transform recorded by the first Init, or null before any Init.
    /// </summary>
    public Transform GetParentTransform()
    {
        if (parentObj != null )
        {
            return parentObj;
        }

      return null;
    }

    /// <summary>
    /// Currencies show the item icon and arms types the weapon icon. Stone, gold and karma counts
    /// are formatted through BigInteger.ToDisplay, while diamond and arms counts are plain
    /// integers; all get an "x" prefix. Any other type leaves icons and labels as the previous
    /// reward set them. The grade frame is always shown, so currency rows, whose grade is 0, get
    /// whatever GetGradeIconName returns for 0.
    /// </summary>
    private void SetRewardData(int nRewardType, int nRewardGrade, string strRewardAtlasName, string strRewardIconName, int nRewardLevel, int nRewardCount )
    {
        switch((REWARD_TYPE)nRewardType)
        {
            case REWARD_TYPE.STONE:
                VisibleSprite(false);

                if (itemIconSprite)
                {
                    itemIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewDungeonAtlas");
                    itemIconSprite.spriteName = "Dungeon_Reward_Icon_Stone_Big";
                }

                BigInteger num = (BigInteger)nRewardCount;

                if (itemCountUp)
                {
                    itemCountUp.text = "x" + num.ToDisplay();
                }

                if (itemCountDown)
                {
                    itemCountDown.text = "x" + num.ToDisplay();
                }

                break;
            case REWARD_TYPE.GOLD:
                VisibleSprite(false);

                if (itemIconSprite)
                {
                    itemIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewDungeonAtlas");
                    itemIconSprite.spriteName = "Dungeon_Reward_Icon_Gold_Big";
                }

                BigInteger gold = (BigInteger)nRewardCount;

                if (itemCountUp)
                {
                    itemCountUp.text = "x" + gold.ToDisplay();
                }

                if (itemCountDown)
                {
                    itemCountDown.text = "x" + gold.ToDisplay();
                }

                break;
            case REWARD_TYPE.DIAMOND:
                VisibleSprite(false);

                if (itemIconSprite)
                {
                    itemIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewDungeonAtlas");
                    itemIconSprite.spriteName = "Dungeon_Reward_Icon_Dia_Big";
                }

                if (itemCountUp)
                {
                    itemCountUp.text = "x" + nRewardCount.ToString();
                }

                if (itemCountDown)
                {
                    itemCountDown.text = "x" + nRewardCount.ToString();
                }

                break;
            case REWARD_TYPE.ARMS:
            case REWARD_TYPE.ARMS_BOX:
            case REWARD_TYPE.WEAPON:

                VisibleSprite(true);

                if (WeaponIconSprite)
                {
                    WeaponIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + strRewardAtlasName);
                    WeaponIconSprite.spriteName = strRewardIconName;
                }

                if (itemCountUp)
                {
                    itemCountUp.text = "x" + nRewardCount.ToString();
                }

                if (itemCountDown)
                {
                    itemCountDown.text = "x" + nRewardCount.ToString();
                }

                break;

            case REWARD_TYPE.KARMA:
                VisibleSprite(false);

                if (itemIconSprite)
                {
                    itemIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewDungeonAtlas");
                    itemIconSprite.spriteName = "Dungeon_Reward_Icon_Soul_Big";
                }

                BigInteger Karma = (BigInteger)nRewardCount;

                if (itemCountUp)
                {
                    itemCountUp.text = "x" + Karma.ToDisplay();
                }

                if (itemCountDown)
                {
                    itemCountDown.text = "x" + Karma.ToDisplay();
                }

                break;
        }

        if(gradeIconSprite)
        {
            gradeIconSprite.gameObject.SetActive(true);

            string armIcon = GetGradeIconName(nRewardGrade);
            gradeIconSprite.spriteName = armIcon;
        }
    }

    /// <summary>
    /// Maps each ArmGrade case to a frame sprite name; a grade matching no case returns an empty
    /// string.
    /// </summary>
    private string GetGradeIconName(int nGrade)
    {
        string armIcon = string.Empty;

        switch (nGrade)
        {
            case (int)ArmGrade.NONE:
                armIcon = "05_Weapon_Box006";
                break;

            case (int)ArmGrade.COMMON:
                armIcon = "05_Weapon_Box001";
                break;

            case (int)ArmGrade.RARE:
                armIcon = "05_Weapon_Box002";
                break;

            case (int)ArmGrade.EPIC:
                armIcon = "05_Weapon_Box003";
                break;

            case (int)ArmGrade.UNIQUE:
                armIcon = "05_Weapon_Box004";
                break;

            case (int)ArmGrade.LEGEND:
                armIcon = "05_Weapon_Box005";
                break;
        }

        return armIcon;
    }

    /// <summary>
    /// Called by name through the EventDelegate that the panel adds when it creates the row. Only
    /// ARMS and ARMS_BOX toggle. The flag flips before the panel manager is told, so a pick sends
    /// SelecteDungeonClearItem and an unpick sends UnSelecteDungeonClearItem, each with this row's
    /// four fields.
    /// </summary>
    void SelectClearItem(GameObject go)
    {
        if (nType == (int)REWARD_TYPE.ARMS ||
            nType == (int)REWARD_TYPE.ARMS_BOX)
        {
            if (bSelected == true)
            {
                bSelected = false;
                Global.Manager.UI.Panel.UnSelecteDungeonClearItem(nIndex, nType, nCount, nValue);
            }
            else
            {
                bSelected = true;
                Global.Manager.UI.Panel.SelecteDungeonClearItem(nIndex, nType, nCount, nValue);
            }

            SetSelectedInfo();
        }
    }

    /// <summary>
    /// Shows exactly one of the two icon sprites: the weapon icon when true, the item icon when
    /// false.
    /// </summary>
    private void VisibleSprite(Boolean bIsWeapon)
    {
        itemIconSprite.gameObject.SetActive(!bIsWeapon);
        WeaponIconSprite.gameObject.SetActive(bIsWeapon);
    }

    /// <summary>
    /// Sets the mark without notifying the panel manager; the panel's OnInitializeItem uses it to
    /// restore a pick on a reused row.
    /// </summary>
    public void SetSelectItem(bool bIsSelect)
    {
        bSelected = bIsSelect;
        SetSelectedInfo();
    }
}
