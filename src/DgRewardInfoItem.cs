/*
 * Wraps one reward row object: it binds the row's icon, name and percent widgets on first use,
 * then shows the row and sets its sprite atlas, sprite, name and percent text on each Init.
 */
using UnityEngine;
using Core;
using App;
using App.UI;
using Table;
using System.Collections.Generic;

public class DgRewardInfoItem
{

    UILabel itemNameLabel;
    UILabel itemPercentLabel;
    UISprite gradeIconSprite;

    Dictionary<string, UnityNode> nodesGrp;

    Transform parentObj;

    /// <summary>
    /// Only the first call captures objectTrans; later calls reuse the first transform and ignore
    /// the argument. A first call without a transform would leave parentObj null.
    /// </summary>
    public void Init(string strGradeIconName, string strAtlasPath, string strRewardName, string strPercent, Transform objectTrans = null)
    {
        if (nodesGrp == null)
        {
            parentObj = objectTrans;

            SetObject(objectTrans);
        }

        // The row is switched on before its data is set, so a row hidden earlier becomes visible
        // again.
        parentObj.gameObject.SetActive(true);
        
        SetData(strGradeIconName, strAtlasPath, strRewardName, strPercent);
    }

    private void SetObject(Transform objectTrans)
    {
        nodesGrp = Global.Manager.UI.Util.GetAllChild(objectTrans);

        gradeIconSprite = nodesGrp["SPIcon"].Sprite;
        itemNameLabel = nodesGrp["LBRewardName"].Label;
        itemPercentLabel = nodesGrp["LBPercent"].Label;
    }

    void SetData(string strGradeIconName, string strAtlasPath, string strRewardName, string strPercent)
    {
        // Each widget is updated only if it was found, so rows missing a child still show the
        // rest.
        if (itemNameLabel != null)
        {
            itemNameLabel.text = strRewardName;
        }

        if (itemPercentLabel != null)
        {
            itemPercentLabel.text = strPercent;
        }

        if (gradeIconSprite != null)
        {
            // The atlas is set before the sprite name so that the name resolves in the requested
            // atlas.
            gradeIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(strAtlasPath);
            gradeIconSprite.spriteName = strGradeIconName;
        }

    }

    /// <summary>
    /// Returns null until the first Init has stored a transform.
    /// </summary>
    public Transform GetParentTransform()
    {
        if (parentObj != null)
        {
            return parentObj;
        }

        return null;
    }
}
