/*
 * Drives the asset bundle download as a coroutine polled once per frame. It waits for the UI pool
 * object to exist, starts loading all bundles and reports the download start. It then shows
 * progress until loading finishes or an error code appears. On completion it reads a marker file
 * in persistent storage to choose between going straight to the main scene and playing the intro
 * video.
 */
using System;
using System.Collections;
using UnityEngine;
using App;
using static Global;
using Const = App.Const;
using Core.Utils;
using Json = Core.Utils.NJson;
using System.Collections.Generic;
using Platform;

public class Loading : MonoBehaviour
{
	enum LOADING
	{
		LOAD_PATCHDATA,
		LOAD_BUNDLE,
		READY,
		END,
	}

	IEnumerator Start()
	{
		var state = LOADING.LOAD_PATCHDATA;
		var onLoad = true;
		Global.Info.InitCInfo();
		Global.Manager.UI.Util.InitUtil();
        // Only the exact text "true" in this file skips the video; a missing file or any other
        // content plays it.
        string isShowIntroVideoPath = string.Format("{0}{1}.isShowIntroVideo.dat", Application.persistentDataPath, System.IO.Path.DirectorySeparatorChar);

    while (onLoad)
	{
		yield return null;

		if (state == LOADING.LOAD_PATCHDATA)
		{
			// SceneLoader creates __ui_pool when it accepts a scene, so finding it means the panel
			// calls below have somewhere to go.
			var pLoadingObj = GameObject.Find("__ui_pool");
			if (pLoadingObj != null)
			{
				state = LOADING.READY;

				Global.Manager.UI.Panel.ShowLoadingPanel();
				Global.Manager.Resource.assetbundle.LoadAllAssetBundle();
				Singleton<DradevoTrackerPlatform>.Inst.FunnelDownloadStart();
                Singleton<AppsFlyerPlatform>.Inst.AppsFlyerTrackRichEvent("Additional_download_Start", null);
			}
		}
		else if (state == LOADING.READY)
		{
			// A nonzero download error code shows the update failure panel and ends the loop; no
			// further progress is shown.
			if (Global.Manager.Resource.assetbundle.getdownloadErrorCode() != 0)
			{
				Global.Manager.UI.Panel.ShowNeedUpdateFail();
				onLoad = false;
			}
			else
			{
				float Percent = Global.Manager.Resource.assetbundle.GetPercentLoadBundle();
				Global.Manager.UI.Panel.ShowLoadingProcess(Percent);

				// Progress is shown every frame until the bundle check passes, and only then is
				// the end of the download reported.
				if (Global.Manager.Resource.assetbundle.CheckLoadAllAssetBundle() == true)
				{
					state = LOADING.END;
					Singleton<DradevoTrackerPlatform>.Inst.FunnelDownloadEnd();
                    Singleton<AppsFlyerPlatform>.Inst.AppsFlyerTrackRichEvent("Additional_download_Complete", null);
                }
			}
		}
		else if (state == LOADING.END)
		{ 
			if (System.IO.File.Exists(isShowIntroVideoPath))
			{
				string strIntroVideo = System.IO.File.ReadAllText(isShowIntroVideoPath);
                if(strIntroVideo == "true") 
					Global.Manager.UI.Panel.LoadScene("AppMain",false);
                else
                    Global.Manager.UI.Panel.ShowPlayVideo();
            }
			else
			{
                Global.Manager.UI.Panel.ShowPlayVideo();
            }

			onLoad = false;
		}
	}
	}
}
