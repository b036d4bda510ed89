/*
 * Drives one character slot of the in-battle PvP display. Init caches the child nodes by name and
 * binds the face-icon click, then SetData shows icon, grade and the raised battle pose. Each
 * frame, Update copies the current battle's rage count and gauge into three charge sprites and
 * switches the charging look on or off. DeadPc stops those updates, swaps in the dead icon and
 * drops the face icon.
 */
using Core.Utils;
using System;
using UnityEngine;
using System.Collections.Generic;

using App.Data;
using App.UI;

public class PvPCharItem : MonoBehaviour {
	enum TYPE {BATTEL, DEAD, STAY};
	
	/// <summary>
	/// Child UI nodes keyed by object name, filled once by Init; every setter indexes this
	/// dictionary, so none of them may run before Init.
	/// </summary>
	Dictionary<string, UnityNode> nodes;
	App.UI.Unit unit;
	
	int charIdx;
	bool isCharing;
	bool isDead;

    public PvPCharItem()
	{}

    public void Update()
    {
        // After DeadPc the charge sprites stay frozen until SetData clears the flag again.
        if (isDead)
            return;

        try
        {
            if (Global.Manager.Battle.Now != null)
            {
                SetRageInfo(Global.Manager.Battle.Now.RageCount, Global.Manager.Battle.Now.RageGuage);
            }
        }
        catch (Exception ex)
        {
            // Logged rather than rethrown, so later frames keep refreshing the display.
            AppLogger.OnException(ex, false);
        }
    }

    public void Init(App.UI.Unit unit)
    {
        if (nodes == null)
        {
            // The node lookup and the click binding are done only on the first Init, so a reused
            // item keeps its cached nodes.
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
            SetEvent();
        }

        this.unit = unit;

        SetData();
    }

    public void SetData()
    {
        isDead = false;

        SetIcon();
        SetGrade();
        SetBattleState();
    }

    public void DeadPc()
    {
        isDead = true;

        SetDeadState();
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOFaceIconGrp"].GameObject).onClick = UseRageMode;
    }

    #region Public Method

    public void SetBattleState()
    {
        SetGrade();
        SetIcon();
        SetCharing(true);
        nodes["GOBgGrp"].GameObject.SetActive(true);
        nodes["GOFaceIconGrp"].TweenPosition.PlayForward();
    }

    #endregion

    void SetDeadState()
    {
        Vector3 localPos = nodes["GOFaceIconGrp"].transform.localPosition;
        // The drop starts from the icon's current height rather than a fixed point, so it
        // continues from wherever the battle tween left it.
        nodes["GOFaceIconGrp"].TweenPosition.from = new Vector3(0, localPos.y, 0);
        nodes["GOFaceIconGrp"].TweenPosition.to = new Vector3(0, -20f, 0);
        SetDeadIcon();

        nodes["GOBgGrp"].GameObject.SetActive(false);
        nodes["GOGradeGrp"].GameObject.SetActive(false);
        nodes["GOFaceIconGrp"].TweenPosition.PlayForward();
    }

	void SetGrade()
	{
		int grade = unit.Grade;
		
		// A grade of 0 hides the grade badge, and any other value shows its number.
		if (grade == 0)
		{
			nodes["GOGradeGrp"].GameObject.SetActive(false);
		}
		else
		{
			nodes["GOGradeGrp"].GameObject.SetActive(true);
			nodes["LBGrade"].Label.text = grade.ToString();
		}
	}
	
	void SetCharing(bool isAble)
	{
        // Both states share the 13 to 42 tween: charging plays it up with the taller gold
        // background, and not charging plays it back down with the shorter blue one.
        nodes["GOFaceIconGrp"].TweenPosition.from = new Vector3(0, 13, 0);
        nodes["GOFaceIconGrp"].TweenPosition.to = new Vector3(0, 42, 0);

		if (isAble)
		{
            nodes["GOFaceIconGrp"].TweenPosition.PlayForward();
			nodes["SPBg"].Sprite.SetDimensions(117, 179);
			nodes["SPBg"].Sprite.color = new Color32(246, 205, 0, 255);
            
			isCharing = true;
		}
		else
		{
            nodes["GOFaceIconGrp"].TweenPosition.PlayReverse();
			nodes["SPBg"].Sprite.SetDimensions(117, 154);
			nodes["SPBg"].Sprite.color = new Color32(58, 93, 121, 255);
			isCharing = false;
		}
	}

    void SetIcon()
    {
        nodes["SPIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(unit.Base.Idx, false);
    }

    void SetDeadIcon()
    {
        nodes["SPIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(unit.Base.Idx, true);
    }

    void SetRageInfo(int count, float RageGuage)
    {
        try
        {
            // Slots up to count are full, the next slot shows the gauge as a fraction of 100, and
            // the rest are empty; for example, count 1 with gauge 40 gives 1, 0.4 and 0.
            for (int i = 1; i <= 3; i++)
            {
                string nodeName = "SPCharging_" + i;

                if (i <= count)
                    nodes[nodeName].Sprite.fillAmount = 1f;
                else
                {
                    nodes[nodeName].Sprite.fillAmount = 0f;

                    if (i == count + 1)
                    {
                        nodes[nodeName].Sprite.fillAmount = (float)RageGuage / 100f;
                    }
                }
            }

            // SetCharing runs only when the state changes, so the tween is not restarted every
            // frame.
            if (count > 0 && isCharing == false)
            {
                SetCharing(true);
            }
            else if (count < 1 && isCharing == true)
            {
                SetCharing(false);
            }
        }
        catch (Exception ex)
        {
            AppLogger.Info(ex.Message);
        }
    }

    void UseRageMode(GameObject go)
    {
        if (isCharing == false)
            return;
    }
}
