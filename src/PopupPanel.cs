using System;
using System.Collections;
using System.Collections.Generic;
using Table;
using UnityEngine;
using App.Enum;
using App.UI;

/// <summary>
///  @ 제목 : 폭업 패널 
///  @ 구성 : 혹업 내용 ( 3 가지 타입 )
///  @ 기능 : OK 버튼을 클릭시 닫기 단, 혹업 클릭시 특정 동작 실행 
/// </summary>
public class PopupPanel : TSBasePanel
{
	Dictionary<string, UnityNode> nodes;

    Action	action;                       // 특정 동작은 action
    bool    autoAction;                   // 시간 대기후 자동 액션

    public GameObject Hider_bg;

    #region 초기화

    /// <summary>
    /// 초기화 [ 버튼 이벤트 등록, 값 대입 ]
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="data"></param>
	public override void Init(UI_PANEL panel, object[] data)
	{
		// The panel is reused, so the child lookup runs only on the first Init and the same map
		// serves every later popup.
		if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
        }

        base.Init(panel, data);

		SetTitle((string) data[0]);
		SetMsg((string) data[1]);

        // Reset before reading data so a reused popup does not keep the previous popup's action or
        // auto flag when fewer arguments are passed.
        action = null;
        autoAction = false;

        //--- 3 번째 인자가 액션 값일 경우 액션 대입
        if (3 <= data.Length)
        {
            // data[0] and data[1] must be strings, and data[2] must be an Action or null, or the
            // casts throw.
            action = (Action)data[2];
        }   
        //--- 4 번째 인자가 있을 경우 자동 액션 활성화
        if (4 <= data.Length)
        {
            autoAction = (bool)data[3];
        }

		// Must run after action is set, because the OK button's handler is chosen by whether
		// action is null.
		SetEvent();

        if (autoAction)
        {
            // The coroutine calls action directly after 60 seconds, so data[3] = true requires a
            // non-null data[2].
            StartCoroutine(CRAutoAction());
        }

        ReSize();
	}

    /// <summary>
    /// 뒷배경 사이즈 조절
    /// </summary>
    public void ReSize()
    {        
        UIPanel parentpanel = NGUITools.FindInParents<UIPanel>(this.gameObject);

        if (parentpanel == null)
            return;

        Vector3[] corners = parentpanel.worldCorners;
        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        // Corners 0 and 2 are opposite corners, so the absolute x values add up to the full width,
        // plus a 5-unit margin. For example, x = -640 and 640 give 1285.
        int                  fWidth = Convert.ToInt32(Mathf.Abs(corners[0].x)) + Convert.ToInt32(Mathf.Abs(corners[2].x)) + 5;
        int                  fHeight = Convert.ToInt32(Mathf.Abs(corners[0].y)) + Convert.ToInt32(Mathf.Abs(corners[2].y)) + 5;

        if (Hider_bg == null)
        {
            return;
        }

        UIWidget[]           children = Hider_bg.transform.GetComponentsInChildren<UIWidget>(true);
        // Hider_bg must hold at least one UIWidget, on itself or a child, or indexing [0] throws.
        if (children[0] != null)
        {
            // Centers the rect on the origin, e.g. a width of 1285 starts at x = -642.5.
            children[0].SetRect(-(fWidth * 0.5f), -(fHeight * 0.5f), fWidth, fHeight);
        }
    }

	void SetEvent()
	{
        //--- 확인 버튼
        if (action == null)
        {
            UIEventListener.Get(nodes["GOAlertBtn"].GameObject).onClick = ClickCloseBtn;   
        }
        //--- 액션이 있을 경우 액션 버튼
        else
        {
            UIEventListener.Get(nodes["GOAlertBtn"].GameObject).onClick = ClickEvent;   
        }
	}

	void SetTitle(string title)
	{
		nodes["LBTitle"].Label.text = title;
	}

	void SetMsg(string msg)
	{
		nodes["LBMsg"].Label.text = msg;
	}

    #endregion

    #region 이밴트

    /// <summary>
    /// 특정 버튼 이밴트 [ 보유중인 특정 동작 ]
    /// </summary>
    /// <param name="go"></param>
    void ClickEvent(GameObject go)
	{
        action();
	}

    /// <summary>
    /// 자동 액션
    /// </summary>
    /// <returns></returns>
    IEnumerator CRAutoAction()
    {
        yield return new WaitForSeconds(60f);
        action();
    }

    #endregion
}
