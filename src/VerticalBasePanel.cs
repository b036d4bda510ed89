/*
 * Base panel that, after the base Init, stretches its bg sprite vertically to the enclosing
 * UIPanel's height while keeping its width.
 */
using UnityEngine;

/// <summary>
/// VerticalBasePanel
/// </summary>
public class VerticalBasePanel : BasePanel
{
    public UISprite bg;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (bg != null)
            ConvertBackground();
    }

    /// <summary>
    /// 좌우사이즈 변경
    /// </summary>
    protected void ConvertBackground()
    {
        UIPanel parent = NGUITools.FindInParents<UIPanel>(gameObject);
        Vector3[] vecBgCorners = parent.worldCorners;

        for (int i = 0; i < 4; ++i)
        {
            Vector3 vec = vecBgCorners[i];
            vec = this.transform.InverseTransformPoint(vec);
            vecBgCorners[i] = vec;
        }

        float width = bg.localSize.x;
        // Example: local corners at y -360 and 360 give 720, then 725 after padding; the width
        // stays at the sprite's current size.
        int height = System.Convert.ToInt32(UnityEngine.Mathf.Abs(vecBgCorners[0].y)) + System.Convert.ToInt32(UnityEngine.Mathf.Abs(vecBgCorners[2].y));

        //바로 적용시 밑단이 일정시간 품
        height += 5;

        if (bg != null)
        {
            bg.SetDimensions((int)width, height);
        }
    }
}
