/*
 * Base for UI panels. Init records which panel this is and its arguments, shows the object and
 * reports it to the panel manager; EndPanel reports the close and marks the panel hidden. Most
 * other virtual members are empty hooks for subclasses. SetScreenResolution changes anchors only
 * on an iPhone X.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 베이스 클래스
/// </summary>
public class BasePanel : MonoBehaviour
{
    public App.Enum.UI_PANEL Panel { get { return panel; } }
    App.Enum.UI_PANEL panel;
    /// <summary>
    /// Holds the whole argument array as passed to Init.
    /// </summary>
    public object data;

    [HideInInspector]
    public App.Enum.PANEL_STATE panelState;
    [HideInInspector]
    public App.Enum.PANEL_TYPE panelType;

    /// <summary>
    /// Run by the parameterless EndPanel after closing.
    /// </summary>
    public List<EventDelegate> onFinshed = new List<EventDelegate>();

    public virtual void Init(App.Enum.UI_PANEL panel, params object[] data)
    {
        this.panel = panel;
        this.data = data;

        //상태초기화
        panelState = App.Enum.PANEL_STATE.SHOW;
        this.transform.gameObject.SetActive(true);
        Global.Manager.UI.Panel.SetActivePanel(panel);
    }

    //데이터 구조변경후 갱신시
    public virtual void Reload()
    {

    }

    /// <summary>
    /// Closes through the manager, marks the panel hidden and runs onFinshed. It does not
    /// deactivate the object; subclasses do that.
    /// </summary>
    public virtual void EndPanel()
    {
        Global.Manager.UI.Panel.ClosePanel(panel);
        panelState = App.Enum.PANEL_STATE.HIDE;
        if (onFinshed != null)
            EventDelegate.Execute(onFinshed);
    }

    /// <summary>
    /// Unlike EndPanel(), this overload never runs onFinshed, and it deactivates the object only
    /// when isActive is true.
    /// </summary>
    public virtual void EndPanel(bool isActive)
    {
        if (isActive)
            this.gameObject.SetActive(false);

        Global.Manager.UI.Panel.ClosePanel(panel);
        panelState = App.Enum.PANEL_STATE.HIDE;
    }

    public virtual void EndScene()
    {
    }

    //Event
    public virtual void ClickCloseBtn(GameObject go)
    {

    }

    public virtual void UpdateAsset(App.Enum.ASSET type)
    {
    }

    protected virtual void SetBasePrefab()
    {

    }

    public virtual void UpdateCharInfo(object charIdx, bool _bSort = true)
    {
    }

    #region 공용 UI 함수
    /// <summary>
    /// 아이폰X 기기 UI 처리
    /// </summary>
    /// <param name="AnchorPivotObject">아이폰 SafeArea적용 및 화면 Resoultion 변경할 GameObject</param>
    protected virtual void SetScreenResolution(GameObject AnchorPivotObject)
    {
        if (Global.IsIPhoneX())
        {
            var anchorObject = AnchorPivotObject.GetComponent<UIWidget>();
            // Insets the left and right anchors symmetrically. Example: an offset of 44 gives +44
            // on the left and -44 on the right.
            anchorObject.leftAnchor.absolute = (int)Global.IPhoneXOffset;
            anchorObject.rightAnchor.absolute = -(int)Global.IPhoneXOffset;
        }
    }
    #endregion
}
