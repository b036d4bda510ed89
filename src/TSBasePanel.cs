/*
 * Panel base that opens with a scale tween on mainPanel and closes with the reverse tween,
 * deactivating itself only when the reverse finishes. Without a TweenScale it closes like
 * BasePanel. Init also stretches bg and barrier to cover the enclosing UIPanel, using the same
 * corner math as SubBasePanel.
 */
using System;
using UnityEngine;
using App.Enum;

/// <summary>
/// Tween Scale이 적용된 베이스 윈도우
/// </summary>
public class TSBasePanel : BasePanel
{
    public GameObject mainPanel;
    public UISprite bg;
    public BoxCollider barrier;

    System.Action action;
    TweenScale ts;

    void Awake()
    {
        panelType = PANEL_TYPE.SUB_PAGE;

        if(mainPanel)
        {
            // The TweenScale is looked up only here, so it must already be on mainPanel when Awake
            // runs.
            ts = mainPanel.GetComponent<TweenScale>();
        }
    }

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (ts != null)
        {
            AniTweenClear();
            OpenTweenAni();
        }

        if (bg != null || barrier != null)
            ConvertBackground();
    }

    /// <summary>
    /// With a tween, the manager close and onFinshed run at once, and the object is deactivated
    /// only after the reverse tween ends.
    /// </summary>
    public override void EndPanel()
    {
        if (ts != null)
        {
            CloseTweenAni();
        }
        else
            base.EndPanel();
    }

    /// <summary>
    /// 백그라운드 사이즈 변경
    /// </summary>
    void ConvertBackground()
    {
        UIPanel parent = NGUITools.FindInParents<UIPanel>(gameObject);
        Vector3[] vecBgCorners = parent.worldCorners;

        for(int i = 0; i < 4; ++i)
        {
            Vector3 vec = vecBgCorners[i];
            vec = this.transform.InverseTransformPoint(vec);
            vecBgCorners[i] = vec;
        }

        // Sum of the left and right local extents, e.g. corners at x -640 and 640 give 1280, then
        // 1285 after padding.
        int width = Convert.ToInt32(Mathf.Abs(vecBgCorners[0].x)) + Convert.ToInt32(Mathf.Abs(vecBgCorners[2].x));
        int height = Convert.ToInt32(Mathf.Abs(vecBgCorners[0].y)) + Convert.ToInt32(Mathf.Abs(vecBgCorners[2].y));

        //바로 적용시 밑단이 일정시간 품
        width += 5;
        height += 5;

        if (bg != null)
        {
            bg.SetDimensions(width, height);
        }

        if(barrier != null)
        {
            barrier.size = new Vector3(width, height);
        }
    }

    public override void ClickCloseBtn(GameObject go)
    {
        EndPanel();
    }


    #region Tween

    void AniTweenClear()
    {
        // Drops any finish action set earlier, so AddAniTweenFinishEvent takes effect only when
        // called after Init.
        action = null;
        ts.onFinished.Clear();
    }

    void OpenTweenAni()
    {
        AniTweenClear();

        ts.onFinished.Add(new EventDelegate(() => { OpenAniEndEvent(); }));
        ts.PlayForward();
    }

    public virtual void OpenAniEndEvent()
    {

    }

    void CloseTweenAni()
    {
        base.EndPanel();

        // Handlers from the open tween are removed so that OpenAniEndEvent does not fire on close.
        ts.onFinished.Clear();

        ts.onFinished.Add(new EventDelegate(() =>
        {
            // The registered action runs before the object is deactivated.
            if (action != null)
                action();

            this.transform.gameObject.SetActive(false);

        }));
        ts.PlayReverse();
    }

    public void AddAniTweenFinishEvent(System.Action endEvt)
    {
        action = endEvt;
    }

    #endregion
}
