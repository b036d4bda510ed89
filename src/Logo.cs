/*
 * Runs the startup sequence as a state machine advanced once per frame. It waits for the UI pool,
 * shows the logo and checks connectivity, then initialises the platform and tracking singletons
 * and requests storage permission. Next it loads patch result data and, after a two-second delay,
 * checks whether all bundles are cached. If they are, they are loaded and the AppMain scene
 * follows; otherwise, or on a download error, an update panel is shown and the loop ends.
 */
using System;
using System.Collections;
using UnityEngine;

using App;
using static Global;
using Const = App.Const;
using Json = Core.Utils.NJson;

using Core.Utils;
using System.Collections.Generic;

using Platform;
using App.Net;

public class Logo : MonoBehaviour
{
	enum LOGO
	{
		LOAD,
		DRADEVO_INIT,
		CHECK_VERSION,
		CHECK_CACHE,
		LOAD_BUNDLE_END,
		END,
	}

	/// <summary>
	/// Not assigned before the loop, so it starts at LOAD, the first enum member.
	/// </summary>
	LOGO state;
	private string clientVersion;

	IEnumerator Start()
	{
        Singleton<DradevoPlatform>.Inst.trackerPauseEnable = false;
		Global.Manager.Resource.LoadPreLoadPatchJsonFile();

        float timer = 0f;

		var openLogo = false;
		var onLoad = true;

		var isCachedAll = false;
        
		Global.Info.InitCInfo();
		Global.Manager.UI.Util.InitUtil();
		Global.Manager.Resource.InitFont();

        // Once set, the wait loop after the connectivity check keeps yielding, so the sequence
        // halts there with the network error panel showing.
        bool networkErr = false;


        while (onLoad)
		{
			yield return null;

            switch (state)
            {
                case LOGO.LOAD:
                    var uiPool = GameObject.Find("__ui_pool");
                    if (uiPool != null)
                        state = LOGO.DRADEVO_INIT;
                    break;

                case LOGO.DRADEVO_INIT:
                    // The coroutine suspends inside this case across frames, and openLogo keeps
                    // its one-time steps from running again while the state is still DRADEVO_INIT.
                    if (!openLogo)
                    {
                        openLogo = true;
                        Global.Manager.UI.Panel.ShowLogo();

                        if (Application.internetReachability == NetworkReachability.NotReachable)
                        {
                            Global.Manager.UI.Panel.ShowNetworkErr();
                            networkErr = true;
                        }
                        else
                        {
                            // www 테스트
                            WWW wwwTest = new WWW(Global.Info.S3);
                            // Requesting the address in Info.S3 checks that the content host
                            // actually answers, not just that a network exists; any error is
                            // treated like no connection.
                            yield return wwwTest;

                            if (wwwTest.error != null)
                            {
                                Global.Manager.UI.Panel.ShowNetworkErr();
                                networkErr = true;
                            }
                        }
                        
                        while(true)
                        {
                            yield return null;
                            if (networkErr)
                                continue;
                            else
                                break;
                        };

                        // Joins the three constants with dots, so Version 1, Bundle 2 and Build 3
                        // give "1.2.3".
                        string version = string.Format("{0}.{1}.{2}", Const.Version, Const.Bundle, Const.Build);

                        Singleton<DradevoPlatform>.Inst.DradevoInitialize();
                        Singleton<DradevoTrackerPlatform>.Inst.Initialize(version);
                        Singleton<DradevoTrackerPlatform>.Inst.FunnelInstallGame();
                        Singleton<DradevoTrackerPlatform>.Inst.FunnelInitializeStart();
                        Singleton<AppsFlyerPlatform>.Inst.AppsFlyerTrackRichEvent("App_Open", null);


                        string strPermission = "WRITE_EXTERNAL_STORAGE";
                        // The request is issued once, when the state is None, and the state is
                        // then marked Exec; the loop ends only when the state becomes Success.
                        if(!Singleton<DradevoPlatform>.Inst.IsPermissionGranted(strPermission))
                        {
                            while(true)
                            {
                                if(Singleton<DradevoPlatform>.Inst.permissionState == DradevoPermissions.AlertDialogState.Exec)
                                    yield return null;

                                if (Singleton<DradevoPlatform>.Inst.permissionState == DradevoPermissions.AlertDialogState.None)
                                {
                                    Singleton<DradevoPlatform>.Inst.ShowPermissionSnackBarAndRequest(strPermission, false);
                                    Singleton<DradevoPlatform>.Inst.permissionState = DradevoPermissions.AlertDialogState.Exec;
                                }

                                if (Singleton<DradevoPlatform>.Inst.permissionState == DradevoPermissions.AlertDialogState.Success)
                                    break;
                            }
                        }

                        state = LOGO.CHECK_VERSION;
                    }

                    break;

                case LOGO.CHECK_VERSION:
                    // The state moves on before the patch data request, so the request is issued
                    // once; CHECK_CACHE then polls for it to complete.
                    state = LOGO.CHECK_CACHE;

                    Global.Manager.Resource.assetbundle.LoadPatchResultData();

                    break;

                case LOGO.CHECK_CACHE:
                    // timer grows only in this state, so cache checks begin two seconds after
                    // entering it and then run on every frame.
                    timer += Time.deltaTime;
                    if (timer > 2.0f)
                    {
                        // Until the patch file has loaded, only a nonzero download error ends the
                        // loop; otherwise the state keeps polling.
                        if (Global.Manager.Resource.assetbundle.getIsLoadComepetePatchFile())
                        {
                            isCachedAll = Global.Manager.Resource.assetbundle.CheckCacheAllAssetBundle();
                            if (isCachedAll == true)
                            {
                                Global.Manager.Resource.assetbundle.LoadAllAssetBundle();
                                state = LOGO.LOAD_BUNDLE_END;
                            }
                            else
                            {
                                // Missing bundles lead to END, which shows the update-needed panel
                                // instead of downloading them here.
                                state = LOGO.END;
                            }
                        }
                        else
                        {
                            if (Global.Manager.Resource.assetbundle.getdownloadErrorCode() != 0)
                            {
                                Global.Manager.UI.Panel.ShowNeedUpdateFail();
                                onLoad = false;
                            }
                        }
                    }
                    break;

                case LOGO.LOAD_BUNDLE_END:
                    // The error check comes first, so an error still shows the failure panel even
                    // if loading has also finished.
                    if (Global.Manager.Resource.assetbundle.getdownloadErrorCode() != 0)
                    {
                        Global.Manager.UI.Panel.ShowNeedUpdateFail();
                        onLoad = false;
                    }
                    else if (Global.Manager.Resource.assetbundle.CheckLoadAllAssetBundle() == true)
                    {
                        Global.Manager.UI.Panel.LoadScene("AppMain");
                        onLoad = false;
                    }
                    break;

                case LOGO.END:
                    Global.Manager.UI.Panel.ShowNeedUpdate();
                    onLoad = false;
                    break;
            }
        }
	}
}
