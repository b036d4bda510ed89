/*
 * Shows a loading bar and, optionally, an intro video with a separate localized audio track before
 * loading the AppMain scene. setVideoCamera adds and prepares the VideoPlayer and AudioSource on
 * the object named "Camera". StartPlayVideoCoroutine then waits in PlayVideo for preparation
 * before playing both. Update reveals the skip button after ten seconds of playback and loads
 * AppMain itself if playback has not begun within ten seconds. Skipping, reaching the video's end,
 * or that timeout each write "true" to the isShowIntroVideo file, load AppMain and destroy the
 * player and audio source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.IO;
using UnityEngine.Video;

public class LoadingPanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    public VideoPlayer videoPlayer;
    public AudioSource audioSource;
    public GameObject canvus;
    public GameObject skipButton;
    public GameObject videoCamera;
    /// <summary>
    /// timer counts playback time; videoLoadTimer counts time between StartPlayVideoCoroutine and
    /// the start of playback.
    /// </summary>
    private float timer;
    private float videoLoadTimer;
    /// <summary>
    /// startVideo is true from StartPlayVideoCoroutine until PlayVideo starts playback;
    /// firstPlayVideo stays true once a video was requested.
    /// </summary>
    private bool startVideo;
    private bool firstPlayVideo;
    private bool isVideoEnd;
    public GameObject _TestBG;

    private bool isstop;
    Vector3[] corners;
    int _x;
    int _y;
    private UITexture __Bg;
    private UIPanel mPanel;

    public LoadingPanel()
    {

    }

    // Use this for initialization
    public void Start()
    {
        // Must run before SetLoadingPercent, which reads nodes.
        nodes = Global.Manager.UI.Util.GetAllChild(transform);

        SetLoadingPercent(0f);
        canvus.SetActive(false);
        skipButton.SetActive(false);
        Button btn = skipButton.GetComponent<Button>();
        btn.onClick.AddListener(skip);
    }

    void Update()
    {
        if (videoPlayer != null)
        {
            if (videoPlayer.isPlaying)
            {
                timer += Time.deltaTime;
                // More than 10 s of playback shows the skip canvas and button; the check repeats
                // every frame after that.
                if (timer > 10.0f)
                {
                    canvus.SetActive(true);
                    skipButton.SetActive(true);
                }
            }
            else if (startVideo)
            {
                // Waiting more than 10 s without playback takes the same exit path as skip.
                videoLoadTimer += Time.deltaTime;
                if(videoLoadTimer > 10.0f)
                {
                    string tmpPath = string.Format("{0}{1}.isShowIntroVideo.dat", Application.persistentDataPath, Path.DirectorySeparatorChar);
                    File.WriteAllText(tmpPath, "true");

                    Global.Manager.UI.Panel.LoadScene("AppMain", false);

                    Destroy(videoPlayer);
                    Destroy(audioSource);
                }
            }

        }

        // Runs every frame, so the background follows panel size changes immediately.
        ConvertBg();
    }

    /// <summary>
    /// Must run before StartPlayVideoCoroutine, since PlayVideo reads videoPlayer and audioSource.
    /// The video streams from a URL with its own audio muted; sound comes from audioSource once
    /// PlayVideo assigns a clip.
    /// </summary>
    public void setVideoCamera()
    {
        videoCamera = GameObject.Find("Camera");

        if (videoPlayer == null)
        {
            videoPlayer = videoCamera.AddComponent<VideoPlayer>();
        }
        if (audioSource == null)
        {
            audioSource = videoCamera.AddComponent<AudioSource>();
        }
        videoPlayer.targetCameraAlpha = 0;
        videoPlayer.renderMode = VideoRenderMode.RenderTexture;
        videoPlayer.playOnAwake = false;
        videoPlayer.waitForFirstFrame = true;
        videoPlayer.source = VideoSource.Url;
        videoPlayer.url = "http://video-cdn.example/asset/Video/SaviorSaga_Intro.mp4";
        videoPlayer.loopPointReached += OnMovieFinished;
        // Starts preparation; PlayVideo polls isPrepared each frame.
        videoPlayer.Prepare();
        
        videoPlayer.SetDirectAudioMute(0, true);
        audioSource.playOnAwake = false;
        audioSource.Pause();
    }

    System.Collections.IEnumerator PlayVideo()
    {
        while (true)
        {
            yield return null;
            if (videoPlayer.isPrepared)
            {
                // Language "KO" picks the "kr" clip; every other language uses "eng".
                string nation = Global.Info.Language == "KO" ? "kr" : "eng";
                string full_path = "assets/editor default resources/video/IntroVideo/intromovie_" + nation; 
                audioSource.clip = Global.Manager.Resource.assetbundle.LoadAsset(full_path.ToLower(), "video_bundle") as AudioClip;
                // A missing clip retries on the next frame, so startVideo stays true and Update's
                // 10 s timeout still applies.
                if (audioSource.clip == null)
                {
                    continue;
                }

                videoPlayer.targetCameraAlpha = 1;
                _TestBG.GetComponent<UITexture>().mainTexture =  Resources.Load("Video Render Texture") as Texture;
                // The video renders into the render texture loaded from Resources, which _TestBG's
                // UITexture also displays.
                videoPlayer.targetTexture = _TestBG.GetComponent<UITexture>().mainTexture as RenderTexture;
                videoPlayer.Play();

                audioSource.Play();

                GameObject LoadingBar = GameObject.Find("LoadingBarGrp");
                if (LoadingBar)
                {
                    LoadingBar.SetActive(false);
                }
                
                // Stops Update's load timeout from accruing.
                startVideo = false;

                break;
            }
        }
    }

    public void StartPlayVideoCoroutine()
    {
        StartCoroutine(PlayVideo());
        this.startVideo = true;
        this.firstPlayVideo = true;
    }

    /// <summary>
    /// fPercent runs 0 to 100: the fill is fPercent / 100 and the label rounds to two decimals,
    /// e.g. 45.678 gives fill 0.45678 and "Loading 45.68%".
    /// </summary>
    public void SetLoadingPercent(float fPercent)
    {
        UISprite spBar = nodes["SPBar"].GameObject.GetComponent<UISprite>();
        spBar.fillAmount = fPercent / 100;

        UILabel lbPercent = nodes["LBPercent"].GameObject.GetComponent<UILabel>();
        string str = "Loading ";
        lbPercent.text = str + (Math.Round(fPercent, 2)).ToString() + "%";
    }
    public void skip()
    {
        string tmpPath = string.Format("{0}{1}.isShowIntroVideo.dat", Application.persistentDataPath, Path.DirectorySeparatorChar);
        File.WriteAllText(tmpPath, "true");

        Global.Manager.UI.Panel.LoadScene("AppMain", false);

        Destroy(videoPlayer);
        Destroy(audioSource);
    }

    void OnMovieFinished(VideoPlayer player)
    {    
        this.isVideoEnd = true;

        string tmpPath = string.Format("{0}{1}.isShowIntroVideo.dat", Application.persistentDataPath, Path.DirectorySeparatorChar);
        File.WriteAllText(tmpPath, "true");

        Global.Manager.UI.Panel.LoadScene("AppMain", false);

        Destroy(videoPlayer);
        Destroy(audioSource);    
    }

    /// <summary>
    /// Writes the flag file at most once, guarded by isVideoEnd, without loading a scene or
    /// destroying the player.
    /// </summary>
    void OnMovieFinished_IOS(VideoPlayer player)
    {
        if (!this.isVideoEnd)
        {
            this.isVideoEnd = true;
            string tmpPath = string.Format("{0}{1}.isShowIntroVideo.dat", Application.persistentDataPath, Path.DirectorySeparatorChar);
            File.WriteAllText(tmpPath, "true");
        }
    }
    /// <summary>
    /// True when no video was started; otherwise true only after OnMovieFinished or
    /// OnMovieFinished_IOS has set isVideoEnd.
    /// </summary>
    public bool GetisVideoEnd()
    {
        if (firstPlayVideo)
        {
            return isVideoEnd;
        }
        else
        {
            return true;
        }
    }
    public void DestroyVideo()
    {
        Destroy(videoPlayer);
        Destroy(audioSource);
    }

    /// <summary>
    /// Shows the skip controls at once, and hides the loading bar, only if a video was started.
    /// </summary>
    public void SkipOn()
    {
        if(firstPlayVideo)
        {
            canvus.SetActive(true);
            skipButton.SetActive(true);

            GameObject LoadingBar = GameObject.Find("LoadingBarGrp");
            if (LoadingBar)
            {
                LoadingBar.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fits _TestBG to the panel's height while keeping the texture's aspect ratio. Height is the
    /// summed absolute y of local corners 0 and 2 plus 5, and width is the texture width scaled by
    /// height over texture height. Example: height 725 with a 1920 by 1080 texture gives a factor
    /// of about 0.671 and width 1288.
    /// </summary>
    void ConvertBg()
    {
        if(mPanel == null)
        {
            mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        }

        if (_TestBG==null)
            return;

        if(__Bg==null)
            __Bg = _TestBG.transform.GetComponent<UITexture>();
            

        corners = mPanel.worldCorners;

        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = transform.InverseTransformPoint(v);
            corners[i] = v;
        }


        _x = System.Convert.ToInt32(Mathf.Abs(corners[0].x)) + System.Convert.ToInt32(Mathf.Abs(corners[2].x)) + 5;
        _y = System.Convert.ToInt32(Mathf.Abs(corners[0].y)) + System.Convert.ToInt32(Mathf.Abs(corners[2].y)) + 5;
            
        var per = (float)_y / (float)__Bg.mainTexture.height;
        _x = (int)(__Bg.mainTexture.width * per);

        __Bg.SetDimensions(_x, _y);
    }

}
