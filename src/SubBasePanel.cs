/*
 * Sub-window base that, after the base Init, stretches its background sprite and blocking collider
 * to cover the enclosing UIPanel. It deactivates itself when closed, and its close button routes
 * to EndPanel.
 */
using UnityEngine;

/// <summary>
/// 서브윈도우 베이스
/// </summary>
public class SubBasePanel : BasePanel
{
    public UISprite bg;
    public BoxCollider barrier;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (bg != null || barrier != null)
            ConvertBackground();
    }

    /// <summary>
    /// 백그라운드 사이즈 변경
    /// </summary>
    void ConvertBackground()
    {
        // NGUI worldCorners run bottom-left, top-left, top-right, bottom-right. In this
        // transform's local space, corners 0 and 2 give the extent on each side of the origin.
        UIPanel parent = NGUITools.FindInParents<UIPanel>(gameObject);
        Vector3[] vecBgCorners = parent.worldCorners;

        for (int i = 0; i < 4; ++i)
        {
            Vector3 vec = vecBgCorners[i];
            vec = this.transform.InverseTransformPoint(vec);
            vecBgCorners[i] = vec;
        }

        // Example: local corners at (-640,-360) and (640,360) give 1280 by 720, which becomes 1285
        // by 725 after padding.
        int width = System.Convert.ToInt32(UnityEngine.Mathf.Abs(vecBgCorners[0].x)) + System.Convert.ToInt32(UnityEngine.Mathf.Abs(vecBgCorners[2].x));
        int height = System.Convert.ToInt32(UnityEngine.Mathf.Abs(vecBgCorners[0].y)) + System.Convert.ToInt32(UnityEngine.Mathf.Abs(vecBgCorners[2].y));

        //바로 적용시 밑단이 일정시간 품
        width += 5;
        height += 5;

        if (bg != null)
        {
            bg.SetDimensions(width, height);
        }

        if (barrier != null)
        {
            barrier.size = new Vector3(width, height);
        }
    }

    public override void EndPanel()
    {
        base.EndPanel();

        // Deactivation comes after the manager close and the onFinshed callbacks.
        this.transform.gameObject.SetActive(false);
    }

    public override void ClickCloseBtn(GameObject go)
    {
        EndPanel();
    }

}
