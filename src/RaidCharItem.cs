/*
 * Displays one raid party member's portrait, either as the main fighter or as a numbered waiting
 * substitute, and changes its look as the battle goes on. Init stores the unit, role and order,
 * fills the icon, grade and order, and then enters the battle or waiting state. DeadPc and
 * BattleEnterPC take a character index and act only when it matches this item's unit. While the
 * item is alive, Update polls the current battle every frame; for the main fighter it fills the
 * rage gauge segments and raises or lowers the portrait as charges appear or run out. The isMain,
 * isCharing and isDead flags decide which of these updates apply.
 */
using App.Enum;
using App.UI;
using Core.Utils;
using static Global;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaidCharItem : MonoBehaviour
{
    private enum TYPE
    {
        BATTEL,
        DEAD,
        SUB_WAIT
    }

    private Dictionary<string, App.UI.UnityNode> nodes;

    private App.UI.Unit unit;

    private int charIdx;

    /// <summary>
    /// True while the raised, gold-background charging look is showing; SetRageInfo keeps it in
    /// step with the rage count.
    /// </summary>
    private bool isCharing;

    /// <summary>
    /// Set by DeadPc and cleared by SetData; while it is set, Update does nothing.
    /// </summary>
    private bool isDead;

    /// <summary>
    /// Order number shown on the substitute labels; -1 when Init gets no subOrder.
    /// </summary>
    private int order;

    /// <summary>
    /// Number of rage gauge segments, read from the table constant on each Init.
    /// </summary>
    private int gageMax;

    /// <summary>
    /// Decides whether rage updates apply and whether the sub-only icon, grade and order nodes are
    /// filled. It becomes true when a substitute enters battle.
    /// </summary>
    private bool isMain = true;

    public void Update()
    {
        if (this.isDead)
        {
            return;
        }
        try
        {
            if (Manager.Battle.Now != null)
            {
                this.SetRageInfo(Manager.Battle.Now.RageCount, Manager.Battle.Now.RageGuage);
            }
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex, false);
        }
    }

    public void Init(App.UI.Unit unit, bool isMain, int subOrder = -1)
    {
        if (this.nodes == null)
        {
            this.nodes = Manager.UI.Util.GetAllChild(base.transform);
            this.SetEvent();
        }
        base.gameObject.SetActive(true);
        this.unit = unit;
        // isMain must be set before SetData, because SetIcon, SetGrade and SetOrder branch on it.
        this.isMain = isMain;
        this.order = subOrder;
        this.gageMax = (int)Singleton<TableConst>.Instance.Raid_Rage_Count;
        this.SetData();
        if (isMain)
        {
            this.SetBattleState();
        }
        else
        {
            this.SetSubWaitState();
        }
    }

    public void SetData()
    {
        this.isDead = false;
        this.SetIcon();
        this.SetGrade();
        this.SetOrder();
    }

    public void DeadPc(int charIdx)
    {
        if (this.unit == null)
        {
            return;
        }
        // Calls for another character index are ignored, so every item can receive the same call
        // and only the matching one reacts.
        if (charIdx != this.unit.Base.Idx)
        {
            return;
        }
        this.isDead = true;
        this.SetDeadState();
    }

    public void BattleEnterPC(int charIdx)
    {
        if (this.unit == null)
        {
            return;
        }
        if (charIdx != this.unit.Base.Idx)
        {
            return;
        }
        this.SetEnterBattle();
    }

    private void SetEvent()
    {
        UIEventListener.Get(this.nodes["GOFaceIconGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.UseRageMode);
    }

    public void SetBattleState()
    {
        this.nodes["GORaidSubChar"].GameObject.SetActive(false);
        this.nodes["GORaidBattle"].GameObject.SetActive(true);
        // Starts in the charging look; the next SetRageInfo call lowers it if the battle has no
        // charges.
        this.SetCharing(true);
        this.nodes["GOBgGrp"].GameObject.SetActive(true);
        this.nodes["GOFaceIconGrp"].TweenPosition.PlayForward();
    }

    private void SetDeadState()
    {
        // Drops the portrait from its current height to y -20, swaps in the dead icon, and hides
        // the background and grade.
        Vector3 localPosition = this.nodes["GOFaceIconGrp"].transform.localPosition;
        this.nodes["GOFaceIconGrp"].TweenPosition.from = new Vector3(0f, localPosition.y, 0f);
        this.nodes["GOFaceIconGrp"].TweenPosition.to = new Vector3(0f, -20f, 0f);
        this.SetDeadIcon();
        this.nodes["GOBgGrp"].GameObject.SetActive(false);
        this.nodes["GOGradeGrp"].GameObject.SetActive(false);
        this.nodes["GOFaceIconGrp"].TweenPosition.PlayForward();
    }

    private void SetSubWaitState()
    {
        this.nodes["GORaidSubChar"].GameObject.SetActive(true);
        this.nodes["GORaidBattle"].GameObject.SetActive(false);
    }

    private void SetCharing(bool isAble)
    {
        // Charging raises the portrait from y 13 to 42 over a 117×179 gold background. Otherwise
        // the tween plays back to 13 over a 117×154 blue-grey background.
        this.nodes["GOFaceIconGrp"].TweenPosition.from = new Vector3(0f, 13f, 0f);
        this.nodes["GOFaceIconGrp"].TweenPosition.to = new Vector3(0f, 42f, 0f);
        if (isAble)
        {
            this.nodes["GOFaceIconGrp"].TweenPosition.PlayForward();
            this.nodes["SPBg"].Sprite.SetDimensions(117, 179);
            this.nodes["SPBg"].Sprite.color = new Color32(246, 205, 0, byte.MaxValue);
            this.isCharing = true;
        }
        else
        {
            this.nodes["GOFaceIconGrp"].TweenPosition.PlayReverse();
            this.nodes["SPBg"].Sprite.SetDimensions(117, 154);
            this.nodes["SPBg"].Sprite.color = new Color32(58, 93, 121, byte.MaxValue);
            this.isCharing = false;
        }
    }

    private void SetEnterBattle()
    {
        this.nodes["GORaidSubChar"].GameObject.SetActive(false);
        this.nodes["GORaidBattle"].GameObject.SetActive(true);
        this.nodes["GOBgGrp"].GameObject.SetActive(true);
        this.nodes["GOGradeGrp"].GameObject.SetActive(true);
        // The tween starts from the substitute portrait's height, so the icon slides up into
        // place. It ends at the charging or normal height depending on isCharing.
        float y = this.nodes["GOSubFaceIconGrp"].GameObject.transform.localPosition.y;
        this.nodes["GOFaceIconGrp"].TweenPosition.from = new Vector3(0f, y, 0f);
        if (this.isCharing)
        {
            this.nodes["GOFaceIconGrp"].TweenPosition.to = new Vector3(0f, 42f, 0f);
            this.nodes["SPBg"].Sprite.SetDimensions(117, 179);
            this.nodes["SPBg"].Sprite.color = new Color32(246, 205, 0, byte.MaxValue);
        }
        else
        {
            this.nodes["GOFaceIconGrp"].TweenPosition.to = new Vector3(0f, 13f, 0f);
            this.nodes["SPBg"].Sprite.SetDimensions(117, 154);
            this.nodes["SPBg"].Sprite.color = new Color32(58, 93, 121, byte.MaxValue);
        }
        this.nodes["GOFaceIconGrp"].TweenPosition.PlayForward();
        // From here the item counts as main, so SetRageInfo starts updating it.
        this.isMain = true;
    }

    private void SetGrade()
    {
        // Grade 0 hides the grade badge. A substitute also shows or hides its own sub badge the
        // same way.
        int grade = this.unit.Grade;
        if (grade == 0)
        {
            this.nodes["GOGradeGrp"].GameObject.SetActive(false);
        }
        else
        {
            this.nodes["GOGradeGrp"].GameObject.SetActive(true);
            this.nodes["LBGrade"].Label.text = grade.ToString();
        }
        if (!this.isMain)
        {
            if (grade == 0)
            {
                this.nodes["GOSubGradeGrp"].GameObject.SetActive(false);
            }
            else
            {
                this.nodes["GOSubGradeGrp"].GameObject.SetActive(true);
                this.nodes["LBSubGrade"].Label.text = grade.ToString();
            }
        }
    }

    private void SetIcon()
    {
        this.nodes["SPIcon"].Sprite.spriteName = Manager.UI.Util.GetCharcterIcon(this.unit.Base.Idx, false);
        if (!this.isMain)
        {
            this.nodes["SPSubIcon"].Sprite.spriteName = Manager.UI.Util.GetCharcterIcon(this.unit.Base.Idx, false);
        }
    }

    private void SetDeadIcon()
    {
        this.nodes["SPIcon"].Sprite.spriteName = Manager.UI.Util.GetCharcterIcon(this.unit.Base.Idx, true);
    }

    private void SetOrder()
    {
        // Main fighters show no order; substitutes show the order number in both labels.
        if (this.isMain)
        {
            this.nodes["GOOrderGrp"].GameObject.SetActive(false);
            this.nodes["GOSubNumberGrp"].GameObject.SetActive(false);
            return;
        }
        this.nodes["GOOrderGrp"].GameObject.SetActive(true);
        this.nodes["GOSubNumberGrp"].GameObject.SetActive(true);
        this.nodes["LBOrder"].Label.text = this.order.ToString();
        this.nodes["LBSubIconOrder"].Label.text = this.order.ToString();
    }

    private void SetRageInfo(int count, float RageGuage)
    {
        try
        {
            // Only the main fighter shows rage.
            if (!this.isMain)
            {
                return;
            }
            if (this.nodes == null)
            {
                return;
            }
            // Segments up to count are full, the next is partial at gauge/100, and the rest are
            // empty. For example, gageMax 3, count 2 and gauge 25 give fills of 1.0, 1.0 and 0.25.
            // Nodes SPCharging_1 up to gageMax must exist.
            for (int i = 1; i <= this.gageMax; i++)
            {
                string key = "SPCharging_" + i;
                if (i <= count)
                {
                    this.nodes[key].Sprite.fillAmount = 1f;
                }
                else
                {
                    this.nodes[key].Sprite.fillAmount = 0f;
                    if (i == count + 1)
                    {
                        this.nodes[key].Sprite.fillAmount = RageGuage / 100f;
                    }
                }
            }
            // The look switches only when the count crosses zero: the first charge raises it and
            // running out lowers it, so the tween is not restarted every frame.
            if (count > 0 && !this.isCharing)
            {
                this.SetCharing(true);
            }
            else
            {
                if (count < 1 && this.isCharing)
                {
                    this.SetCharing(false);
                }
            }
        }
        catch (Exception ex)
        {
            AppLogger.Info(ex.Message, new object[0]);
        }
    }

    private void UseRageMode(GameObject go)
    {
        if (!this.isCharing)
        {
            return;
        }
    }
}
