/*
 * Shows a paged help screen of up to eight pages, where each page turns on its own content
 * objects, one description object and a highlighted page indicator. Init caches child nodes, binds
 * the close button and opens page 1. After that, swipes read in Update, or a page-button name
 * passed to EventController, change nCurHelpGroupIndex. Every change calls SetHelpPageGroupInfo
 * and then SetPageButton, so content and indicator stay in step. The panel also stretches a
 * background sprite to the enclosing UIPanel and has a coroutine that renders the main camera into
 * a UITexture, and closing it resumes the current battle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using App.UI;
using App.Enum;
using Platform;
using Core.Utils;

public class HelpPanel : TSBasePanel {

    /// <summary>
    /// One page's content: every object in goList is shown when helpGroupIndex equals the current
    /// page and hidden otherwise; several entries may share one index.
    /// </summary>
    [Serializable]
    public class HelpGroupInfo
    {
        public int helpGroupIndex;
        public List<GameObject> goList;
    }

    /// <summary>
    /// Parent whose children are cached in nodesPage; SetPageButton scans them for the GOPage_n
    /// indicators.
    /// </summary>
    public GameObject goPageGroup;

    public UISprite spGameSceneBG;

    private Camera _3DgameCamera;

    private Dictionary<string, UnityNode> nodes;
    private Dictionary<string, UnityNode> nodesPage;

    /// <summary>
    /// Matched against the page by each entry's helpGroupIndex, not by list position.
    /// </summary>
    public List<HelpGroupInfo> goHelpGroupInfoList;
    /// <summary>
    /// Positional: element i is the description for page i + 1.
    /// </summary>
    public List<GameObject> goHelpDescGroupList;

    public GameObject AnchorPivotObject;

    /// <summary>
    /// Current page, 1-based, clamped to 1..MAX_HELP_PAGE by the swipe handlers.
    /// </summary>
    private int nCurHelpGroupIndex;

    private const int MAX_HELP_PAGE = 8;

    public bool nowCapturing { get; private set; }

    #region 좌우 슬라이드관련

    /// <summary>
    /// Per-gesture swipe state: start x on Began, signed and absolute travel on Ended; all three
    /// are zeroed after each release.
    /// </summary>
    private float fTouchStartPosX;
    private float fTouchResultPosX;
    private float fTouchABSPosX;

    #endregion

    public override void Init(UI_PANEL panel, object[] data)
    {
        // load base data
        base.Init(panel, data);

        // Init data
        if (nodes == null)
        {
            // Child lookups and the close-button binding happen only on the first Init, so
            // repeated Inits do not rebuild the dictionaries or rebind.
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            nodesPage = Global.Manager.UI.Util.GetAllChild(goPageGroup.transform);

            SetEvent();
        }

        SetScreenResolution(AnchorPivotObject);
        
        // Each Init reopens the panel on page 1.
        nCurHelpGroupIndex = 1;
        SetHelpPageGroupInfo(nCurHelpGroupIndex);
        SetPageButton(nCurHelpGroupIndex);

        ConvertGameSceneBG();
    }

    private void Update()
    {
        // Positions are converted to world space by the UI camera, so the swipe threshold below is
        // in world units, not pixels.
        foreach (Touch touch in Input.touches)
        {
            HandleTouch(touch.fingerId, Global.Manager.UI.Panel.UICamera.ScreenToWorldPoint(touch.position), touch.phase);
        }
    }

    void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        switch (touchPhase)
        {
            case TouchPhase.Began:
                {
                    fTouchStartPosX = touchPosition.x;
                    break;
                }
            case TouchPhase.Moved:
                {
                    break;
                }
            case TouchPhase.Ended:
                {
                    // Start minus end is positive when the finger moved left. Example: Began at x
                    // 1.0 and Ended at x 0.6 gives 0.4, which passes the 0.2 threshold and
                    // advances one page via TouchSlideRight; a travel of 0.15 is ignored.
                    fTouchResultPosX = fTouchStartPosX - touchPosition.x;
                    fTouchABSPosX = Math.Abs(fTouchResultPosX);

                    if (fTouchABSPosX >= 0.2f)
                    {
                        if (fTouchResultPosX > 0)
                        {
                            TouchSlideRight();
                        }
                        if (fTouchResultPosX < 0)
                        {
                            TouchSlideLeft();
                        }
                    }

                    fTouchStartPosX = 0;
                    fTouchResultPosX = 0;
                    fTouchABSPosX = 0;

                    break;
                }

            default:
                break;
        }
    }

    /// <summary>
    /// Sizes spGameSceneBG to the enclosing UIPanel: its world corners are moved into this
    /// transform's local space, and width and height are the summed absolute x and y of corner 0
    /// and corner 2 (bottom-left and top-right in NGUI's order). Example: local corners (-640,
    /// -360) and (640, 360) give 1280 by 720.
    /// </summary>
    private void ConvertGameSceneBG()
    {
        UIPanel mPanel = NGUITools.FindInParents<UIPanel>(gameObject);

        Vector3[] corners = mPanel.worldCorners;

        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        int _x = System.Convert.ToInt32(Mathf.Abs(corners[0].x)) + System.Convert.ToInt32(Mathf.Abs(corners[2].x));
        int _y = System.Convert.ToInt32(Mathf.Abs(corners[0].y)) + System.Convert.ToInt32(Mathf.Abs(corners[2].y));

        if (spGameSceneBG != null)
        {
            spGameSceneBG.SetDimensions(_x, _y);
        }
    }
    public void CaptureScreen()
    {
    }

    /// <summary>
    /// Waits for the end of the frame, renders the object named "Main Camera" into a temporary
    /// render texture of renderSizeX by renderSizeY, copies that region into a new RGB texture
    /// sized like uitextureForSave, and assigns it as that widget's texture.
    /// </summary>
    System.Collections.IEnumerator RenderToTexture(int renderSizeX, int renderSizeY, UITexture uitextureForSave)
    {
        yield return new WaitForEndOfFrame();

        int targetWidth = uitextureForSave.width;
        int targetHeight = uitextureForSave.height;

        RenderTexture rt = new RenderTexture(renderSizeX, renderSizeY, 24);
        Texture2D screenShot = new Texture2D(targetWidth, targetHeight, TextureFormat.RGB24, false);

        GameObject mainCameraObj = GameObject.Find("Main Camera");

        // The camera is looked up once and kept in _3DgameCamera for later captures.
        if (_3DgameCamera == null)
        {
            _3DgameCamera = mainCameraObj.GetComponent<Camera>();
        }

        _3DgameCamera.targetTexture = rt;
        _3DgameCamera.Render();

        // ReadPixels copies from the active render texture, so rt must be active first; the active
        // texture and camera target are reset before rt is destroyed.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, renderSizeX, renderSizeY), 0, 0);

        screenShot.Apply();
        screenShot.name = "CapturedOnly3D";

        uitextureForSave.mainTexture = screenShot;

        RenderTexture.active = null;
        _3DgameCamera.targetTexture = null;

        Destroy(rt);

        // Marks the capture finished for anything reading nowCapturing.
        this.nowCapturing = false;

        yield return 0;
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }

    public override void ClickCloseBtn(GameObject go)
    {
        base.ClickCloseBtn(go);

        // After the base close logic runs, the current battle is resumed.
        Global.Manager.Battle.Now.Resume();
    }

    /// <summary>
    /// Steps back one page, clamped at page 1, then refreshes content and indicators.
    /// </summary>
    private void TouchSlideLeft()
    {
        nCurHelpGroupIndex--;

        if (nCurHelpGroupIndex <= 0)
        {
            nCurHelpGroupIndex = 1; 
        }

        SetHelpPageGroupInfo(nCurHelpGroupIndex);
        SetPageButton(nCurHelpGroupIndex);
    }

    /// <summary>
    /// Steps forward one page, clamped at MAX_HELP_PAGE (8), then refreshes content and indicators.
    /// </summary>
    private void TouchSlideRight()
    {
        nCurHelpGroupIndex++;

        if (nCurHelpGroupIndex >= MAX_HELP_PAGE)
        {
            nCurHelpGroupIndex = MAX_HELP_PAGE;
        }

        SetHelpPageGroupInfo(nCurHelpGroupIndex);
        SetPageButton(nCurHelpGroupIndex);
    }

    /// <summary>
    /// Maps a button named GOPage_1 to GOPage_8 onto that page; any other name keeps the current
    /// page but still refreshes the view.
    /// </summary>
    void EventController(GameObject go)
    {
        switch (go.name)
        {
            case "GOPage_1":
                nCurHelpGroupIndex = 1;
                break;
            case "GOPage_2":
                nCurHelpGroupIndex = 2;
                break;
            case "GOPage_3":
                nCurHelpGroupIndex = 3;
                break;
            case "GOPage_4":
                nCurHelpGroupIndex = 4;
                break;
            case "GOPage_5":
                nCurHelpGroupIndex = 5;
                break;
            case "GOPage_6":
                nCurHelpGroupIndex = 6;
                break;
            case "GOPage_7":
                nCurHelpGroupIndex = 7;
                break;
            case "GOPage_8":
                nCurHelpGroupIndex = 8;
                break;

            default:
                break;
        }

        SetHelpPageGroupInfo(nCurHelpGroupIndex);
        SetPageButton(nCurHelpGroupIndex);
    }

    /// <summary>
    /// Activates every object of groups whose helpGroupIndex equals nCurPageIndex and deactivates
    /// all others, skipping null entries; an index that matches no group hides all group content.
    /// </summary>
    public void SetHelpPageGroupInfo(int nCurPageIndex)
    {
        for (int i = 0; i < goHelpGroupInfoList.Count; i++)
        {
            HelpGroupInfo tmp = goHelpGroupInfoList[i];
            
            if (tmp.helpGroupIndex == nCurPageIndex)
            {
                for (int j = 0; j < tmp.goList.Count; j++)
                {
                    GameObject tmpGo = tmp.goList[j];
                    if (tmpGo != null)
                    {
                        tmpGo.SetActive(true);
                    }
                }
            }
            else
            {
                for (int j = 0; j < tmp.goList.Count; j++)
                {
                    GameObject tmpGo = tmp.goList[j];
                    if (tmpGo != null)
                    {
                        tmpGo.SetActive(false);
                    }
                }
            }
        }

        for (int i = 0; i < goHelpDescGroupList.Count; i++)
        {
            GameObject goDesc = goHelpDescGroupList[i];
            int nGoDescNumber = i + 1;
            
            if (nGoDescNumber == nCurPageIndex)
            {
                goDesc.SetActive(true);
            }
            else
            {
                goDesc.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Among cached page-group children whose key contains "GOPage", only the exact key "GOPage_"
    /// plus the index shows its SPEnable child and hides SPDisable; every other indicator gets the
    /// reverse. Each such child needs both SPEnable and SPDisable children.
    /// </summary>
    public void SetPageButton(int nCurPageIndex)
    {
        string goPageFindStr = "GOPage_" + nCurPageIndex.ToString();
        Dictionary<string, UnityNode>.Enumerator iter = nodesPage.GetEnumerator();

        while(iter.MoveNext())
        {
            var key = iter.Current.Key;
            UnityNode unityNode = iter.Current.Value;

            if (key.Contains("GOPage"))
            {
                if (key == goPageFindStr)
                {
                    unityNode.GameObject.transform.Find("SPEnable").gameObject.SetActive(true);
                    unityNode.GameObject.transform.Find("SPDisable").gameObject.SetActive(false);
                }
                else
                {
                    unityNode.GameObject.transform.Find("SPEnable").gameObject.SetActive(false);
                    unityNode.GameObject.transform.Find("SPDisable").gameObject.SetActive(true);
                }
            }
        }

        iter.Dispose();
    }
}
