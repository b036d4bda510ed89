/*
 * Lays out one speech bubble: a character icon, a text label and a background sprite sized to fit
 * the text. Init caches the node references once and measures the horizontal gap between bubble
 * and label. SetData measures the text on a hidden temporary label, caps its width and picks one
 * of four bubble heights. ChangeShowText runs the layout again for new text without measuring the
 * gap again.
 */
using App.Enum;
using System.Collections.Generic;
using UnityEngine;

public class DialogueBoxItem : MonoBehaviour
{
    private UISprite CharIconSprite;
    private UISprite ShowTextBG;
    private UILabel ShowTextLabel;
    private UILabel TempTextLabel;

    private Dictionary<string, App.UI.UnityNode> nodesGrp;

    private int nCharIndex;     // 캐릭터 종류
    private string strShowText; // 표시 텍스트들

    /// <summary>
    /// Doubled in SetData to pad the bubble on both sides of the text.
    /// </summary>
    private float fBGAndTextGap;    // 말풍선과 텍스트 사이의 여백


    // 최대 표시 높이
    private const int ONE_LINE_HEIGHT_MAX_SIZE = 50;
    private const int TWO_LINE_HEIGHT_MAX_SIZE = 85;
    private const int THREE_LINE_HEIGHT_MAX_SIZE = 125;
    private const int FOR_LINE_HEIGHT_MAX_SIZE = 155;

    #region UNITY_FUNC

    #endregion

    /// <summary>
    /// Both arguments are optional, so the panel can call Init() once just to build and measure the
    /// bubble before any text is known.
    /// </summary>
    public void Init(int _nCharIndex = 0, string _showText = "")
    {
        if(null == nodesGrp)
        {
            SetObject();
        }

        nCharIndex = _nCharIndex;
        strShowText = _showText;

        float fBGpos = ShowTextBG.transform.position.x;
        float fTextpos = ShowTextLabel.transform.position.x;

        // Example: bubble at x -200 and label at x -188 give a gap of 12, so the bubble is 24
        // wider than a one-line label.
        fBGAndTextGap = Mathf.Abs(fBGpos) - Mathf.Abs(fTextpos);

        SetData();
    }

    #region SETTING
    void SetObject()
    {
        nodesGrp = Global.Manager.UI.Util.GetAllChild(this.transform);

        CharIconSprite = nodesGrp["SPCharterIcon"].Sprite;
        ShowTextBG = nodesGrp["SPBallon"].Sprite;
        ShowTextLabel = nodesGrp["LBShowText"].Label;

        TempTextLabel = nodesGrp["LBTempText"].Label;
    }

    void SetData()
    {
        if (null != ShowTextLabel)
        {
            TempTextLabel.text = strShowText;
            // Measuring on a separate label keeps the shown label's fixed width from wrapping the
            // text during measurement.
            TempTextLabel.AssumeNaturalSize();

            int nWidth = TempTextLabel.width;

            // Text wider than 460 is capped at 460 on the shown label, so it wraps and grows
            // taller instead.
            if (nWidth > 460)
            {
                nWidth = 460;
            }

            ShowTextLabel.width = nWidth;
            ShowTextLabel.text = strShowText;

            int nDegree = (int)(fBGAndTextGap * 2);

            if (null != ShowTextBG)
            {
                // The label height decides the bubble height: below 50 gives 50, below 85 gives
                // 85, below 125 gives 125, and anything taller gives 155. Multi-line bubbles are 5
                // narrower than the padded width.
                if (ShowTextLabel.height < ONE_LINE_HEIGHT_MAX_SIZE)
                {
                    ShowTextLabel.AssumeNaturalSize();
                    ShowTextBG.height = ONE_LINE_HEIGHT_MAX_SIZE;
                    ShowTextBG.width = ShowTextLabel.width + nDegree;
                }
                else if (ShowTextLabel.height < TWO_LINE_HEIGHT_MAX_SIZE)
                {
                    ShowTextBG.height = TWO_LINE_HEIGHT_MAX_SIZE;
                    ShowTextBG.width = ShowTextLabel.width + nDegree - 5;
                }
                else if (ShowTextLabel.height < THREE_LINE_HEIGHT_MAX_SIZE)
                {
                    ShowTextBG.height = THREE_LINE_HEIGHT_MAX_SIZE;
                    ShowTextBG.width = ShowTextLabel.width + nDegree - 5;
                }
                else
                {
                    ShowTextBG.height = FOR_LINE_HEIGHT_MAX_SIZE;
                    ShowTextBG.width = ShowTextLabel.width + nDegree - 5;
                }
            }
        }

        if( null != CharIconSprite )
        {
            // The icon sprite is picked from the character index.
            CharIconSprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon( nCharIndex );
        }
    }
    #endregion

    #region UI

    #endregion

    #region PACKET
    #endregion

    #region PUBLIC_FUNC
    public void ChangeShowText(int _nCharIndex, string _showText)
    {
        nCharIndex = _nCharIndex;
        strShowText = _showText;

        SetData();
    }
    #endregion
}
