/*
 * Base for top panels. ConvertTopBg stretches the top background sprite to the enclosing UIPanel's
 * width while keeping its current height, and subclasses call it themselves.
 */
using System;
using UnityEngine;

public class TopMainBasePanel : BasePanel
{
    public UISprite topBg;


    /// <summary>
    /// 상단 백그라운드 사이즈 변경
    /// </summary>
    protected void ConvertTopBg()
    {
        UIPanel parent = NGUITools.FindInParents<UIPanel>(gameObject);
        Vector3[] vecBgCorners = parent.worldCorners;

        for (int i = 0; i < 4; ++i)
        {
            Vector3 vec = vecBgCorners[i];
            vec = this.transform.InverseTransformPoint(vec);
            vecBgCorners[i] = vec;
        }

        // Width is the sum of the left and right local extents plus 5, as in the other panel
        // bases; the height is left unchanged.
        int width = System.Convert.ToInt32(Mathf.Abs(vecBgCorners[0].x)) + System.Convert.ToInt32(Mathf.Abs(vecBgCorners[2].x));
        float height = topBg.localSize.y;

        //바로 적용시 밑단이 일정시간 품
        width += 5;

        if (topBg != null)
        {
            topBg.SetDimensions(width, (int)height);
        }
    }
}
