/*
 * Builds the login screen: binds the login buttons, sets the localized login label, prefills the
 * user id field and decides which login buttons to show. Which buttons are visible depends on the
 * build branch and on whether the platform layer already holds an access token. Each click handler
 * passes the login to that platform layer in a different mode.
 */
using System.Collections.Generic;
using System.IO;
using Core.Utils;
using Platform;
using UnityEngine;
using UnityEngine.UI;
using App.Enum;
using App.UI;

public class LogInPanel : TSBasePanel
{
    public GameObject goAccountBtn;
    public GameObject goTabStartBtn;
    public GameObject goGuestLoginBtn;
    public GameObject goEditorLoginBtn;
    public GameObject goEditorInputBtn;
    private Dictionary<string, UnityNode> nodes;


    public override void Init(UI_PANEL panel, object[] data)
    {
        // load base data
        base.Init(panel, data);

        // Init data
        if (nodes == null)
        {
            // Children are cached once, while binding, text and visibility are redone on every
            // Init; assigning onClick replaces any earlier handler instead of adding one.
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }

        SetEvent();
        SetText();
        SetData();
    }

    private void SetEvent()
    {
        UIEventListener.Get(goAccountBtn).onClick = ClickAccountBtn;
        UIEventListener.Get(goTabStartBtn).onClick = ClickTabStartBtn;
        UIEventListener.Get(goGuestLoginBtn).onClick = ClickGuestLoginBtn;
        UIEventListener.Get(goEditorLoginBtn).onClick = ClickEditorLoginBtn;
    }

    private void SetText()
    {
        // Picks the AccountLogin string by language code KO, JP, CS or CT, and falls back to
        // English for any other code.
        if (Global.Info.Language == "KO")
        {
            nodes["LBLogIn"].Label.text =  Global.Manager.Resource.PreLoadStringDic["AccountLogin"].ko_string;
        }
        else if (Global.Info.Language == "JP")
        {
            nodes["LBLogIn"].Label.text =  Global.Manager.Resource.PreLoadStringDic["AccountLogin"].jp_string;
        }
        else if (Global.Info.Language == "CS")
        {
            nodes["LBLogIn"].Label.text = Global.Manager.Resource.PreLoadStringDic["AccountLogin"].cs_string;
        }
        else if (Global.Info.Language == "CT")
        {
            nodes["LBLogIn"].Label.text = Global.Manager.Resource.PreLoadStringDic["AccountLogin"].ct_string;
        }
        else
        {
            nodes["LBLogIn"].Label.text =  Global.Manager.Resource.PreLoadStringDic["AccountLogin"].en_string;
        }

        // The input box shows the saved userId.dat contents, or "Test001" when that file is
        // absent.
        string tmpPath = string.Format("{0}{1}.userId.dat", Application.persistentDataPath, Path.DirectorySeparatorChar);
        if (!File.Exists(tmpPath))
        {
            nodes["GOInputBox"].transform.GetComponent<UIInput>().value = "Test001";
        }
        else
        {
            nodes["GOInputBox"].transform.GetComponent<UIInput>().value =  File.ReadAllText(tmpPath);
        }
    }

    private void SetData()
    {
        // All four buttons start hidden; goTabStartBtn is left as it is.
        goAccountBtn.gameObject.SetActive(false);
        goGuestLoginBtn.gameObject.SetActive(false);
        goEditorLoginBtn.gameObject.SetActive(false);
        goEditorInputBtn.gameObject.SetActive(false);

        // Guest login appears only on the dev_test, test, dev or qa branches, and only without an
        // access token.
        if (Global.Info.Branch == "dev_test"
            || Global.Info.Branch == "test"
            || Global.Info.Branch == "dev"
            || Global.Info.Branch == "qa")
        {
            if (!DradevoPlatform.Inst.HasAccessToken())
            {
                goGuestLoginBtn.gameObject.SetActive(true);
            }

        }

        // Account login is offered on any branch without an access token, so with a token neither
        // button shows.
        if (!DradevoPlatform.Inst.HasAccessToken())
        {
            goAccountBtn.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Opens the platform's login UI.
    /// </summary>
    private void ClickAccountBtn(GameObject go)
    {
        DradevoPlatform.Inst.DradevoLoginByUI("LOGIN_UI");
    }

    /// <summary>
    /// Starts a login in the platform's default mode.
    /// </summary>
    private void ClickTabStartBtn(GameObject go)
    {
        DradevoPlatform.Inst.DradevoLogin();
    }

    /// <summary>
    /// Requests a guest login.
    /// </summary>
    private void ClickGuestLoginBtn(GameObject go)
    {
        DradevoPlatform.Inst.DradevoLogin("GUEST");
    }

    private void ClickEditorLoginBtn(GameObject go)
    {
    }
}
