/*
 * Wraps an existing character icon GameObject (this class is not a component) and fills in its
 * face, grade and order badges. Every Init first hides all badges through SetEmpty, so charIdx 0
 * leaves an empty slot. Otherwise the icon is shown, and the grade comes either from owned unit
 * data or from the caller.
 */
using System.Collections.Generic;
using App.Net;
using App.UI;
using Core.BigInt;
using Core.Utils;
using UnityEngine;

public class CharIconItem
{
	private Dictionary<string, UnityNode> nodes;

	private int charIdx;

	/// <summary>
	/// The number shown in the order badge. The value -1, set by the one-argument constructor,
	/// hides the badge.
	/// </summary>
	private int itemOrder;

	public CharIconItem(GameObject go)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(go.transform);
		}
		this.itemOrder = -1;
	}

	public CharIconItem(GameObject go, int order)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(go.transform);
		}
		this.itemOrder = order;
	}

	public void Init(int charIdx)
	{
		this.charIdx = charIdx;
		this.SetEmpty();
		if (charIdx == 0)
		{
			return;
		}
		this.nodes["GOFaceIconGrp"].GameObject.SetActive(true);
		// This overload picks the icon with GetCharcterIcon and reads the grade from unit data
		// through SetGrade. The two-argument overload uses GetCharacterIconOnly and the grade it
		// is given.
		this.nodes["SPCharterIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(charIdx, false);
		this.SetGrade();
		if (this.itemOrder == -1)
		{
			this.nodes["GOOrderGrp"].GameObject.SetActive(false);
		}
		else
		{
			this.nodes["GOOrderGrp"].GameObject.SetActive(true);
			this.nodes["LBOrder"].Label.text = this.itemOrder.ToString();
		}
		this.nodes["GOSelectAniGrp"].GameObject.SetActive(false);
	}

	public void Init(int charIdx, int charGrade)
	{
		this.charIdx = charIdx;
		this.SetEmpty();
		if (charIdx == 0)
		{
			return;
		}
		this.nodes["GOFaceIconGrp"].GameObject.SetActive(true);
		this.nodes["SPCharterIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharacterIconOnly(charIdx, false);
		// A grade below 1 hides the badge. For example, 0 hides it and 3 shows "3".
		if (charGrade < 1)
		{
			this.nodes["GOGradeGrp"].GameObject.SetActive(false);
		}
		else
		{
			this.nodes["GOGradeGrp"].GameObject.SetActive(true);
			this.nodes["LBGrade"].Label.text = charGrade.ToString();
		}
		if (this.itemOrder == -1)
		{
			this.nodes["GOOrderGrp"].GameObject.SetActive(false);
		}
		else
		{
			this.nodes["GOOrderGrp"].GameObject.SetActive(true);
			this.nodes["LBOrder"].Label.text = this.itemOrder.ToString();
		}
		this.nodes["GOSelectAniGrp"].GameObject.SetActive(false);
	}

	private void SetEmpty()
	{
		this.nodes["GOFaceIconGrp"].GameObject.SetActive(false);
		this.nodes["GOGradeGrp"].GameObject.SetActive(false);
		this.nodes["GOOrderGrp"].GameObject.SetActive(false);
		this.nodes["GOSelectAniGrp"].GameObject.SetActive(false);
	}

	private void SetGrade()
	{
		// The grade badge stays hidden when charIdx is missing from the Unit data or the unit's
		// isHave is false.
		if (!Global.Manager.UI.Data.Unit.ContainsKey(this.charIdx) || !Global.Manager.UI.Data.Unit[this.charIdx].isHave)
		{
			this.nodes["GOGradeGrp"].GameObject.SetActive(false);
			return;
		}
		this.nodes["GOGradeGrp"].GameObject.SetActive(true);
		int grade = Global.Manager.UI.Data.Unit[this.charIdx].Base.Grade;
		if (grade < 1)
		{
			this.nodes["GOGradeGrp"].GameObject.SetActive(false);
		}
		else
		{
			this.nodes["GOGradeGrp"].GameObject.SetActive(true);
			this.nodes["LBGrade"].Label.text = grade.ToString();
		}
	}

	public void RemoveCollider()
	{
		BoxCollider component = this.nodes["GOButtonGrp"].GameObject.GetComponent<BoxCollider>();
		// Unity's object-to-bool conversion skips the disable when no BoxCollider is attached.
		if (component)
		{
			component.enabled = false;
		}
	}
}
