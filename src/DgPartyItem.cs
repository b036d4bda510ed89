/*
 * Fills one party slot's icon and grade from a unit index. The first Init resolves the child nodes
 * under the given transform and later calls reuse them. Index 0 hides the slot.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;

public class DgPartyItem {
    private int charIdx;
    private UISprite charIconSprite;
    private UILabel charGradeLabel;
    private App.UI.Unit unit;
    private Dictionary<string, UnityNode> nodesGrp;
    private Transform parentObj;

	public DgPartyItem() {
	}

	public void Init (int charIdx, Transform objectTrans=null) {

        // objectTrans is read only on the first call. Later calls keep the first parent and ignore
        // the argument.
        if(nodesGrp == null) 
        {
            parentObj = objectTrans;
            SetObject(objectTrans);
        }

        if (charIdx == 0)
        {
            parentObj.gameObject.SetActive(false);
            return;
        }

        parentObj.gameObject.SetActive(true);

        this.charIdx = charIdx;
        unit = Global.Manager.UI.Data.Unit[charIdx];
        SetData();
	}

    private void SetObject(Transform objectTrans ) 
    {
        nodesGrp            = Global.Manager.UI.Util.GetAllChild(objectTrans);
        charIconSprite      = nodesGrp["SPCharterIcon"].Sprite;
        charGradeLabel      = nodesGrp["LBGrade"].Label;
    }

    private void SetData()
    {
        // These checks use Unity's object truth test, so a label or sprite missing from the prefab
        // is skipped instead of throwing.
        if(charGradeLabel)charGradeLabel.text = unit.Base.Grade.ToString();
        if (charIconSprite) charIconSprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(unit.Base.Idx, false);
    }
}
