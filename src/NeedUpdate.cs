/*
 * Shows a dialog for a pending download, a failed download, a forced update, a network error or a
 * notice, choosing its buttons and text from a type string. setBtn must run first: it caches the
 * child nodes, wires the close and cancel buttons, stores the type in btnType, and fills the title
 * and body from the preloaded string dictionary, with English text when a key is missing.
 * ClickGameQuitBtn reads btnType later to decide what a close or cancel does. ClickLoadingBtn is
 * wired only for "NeedUpdate" and starts the loading scene.
 */
using UnityEngine;
using System.Collections.Generic;
using App;
using App.UI;
using App.Enum;

public class NeedUpdate : MonoBehaviour
{
    /// <summary>
    /// The type from the last setBtn call; ClickGameQuitBtn branches on it, so it must be set
    /// before the close or cancel button can be clicked.
    /// </summary>
    private string btnType;
    private Dictionary<string, UnityNode> nodes;

    public void setBtn(string type, string content = null)
    {
		btnType = type;
		// The lookups below use fixed child names; the dictionary indexer throws
		// KeyNotFoundException if the prefab lacks any of them.
		nodes = Global.Manager.UI.Util.GetAllChild(transform);

		GameObject go_Btn_Game_Quit = nodes["GOCloseBtn"].GameObject;
		GameObject go_Btn_Loading = nodes["GOLoadingBtn"].GameObject;
		GameObject go_Btn_OK = nodes["GOOKBtn"].GameObject;
		GameObject go_Btn_Cancel = nodes["GOCancelBtn"].GameObject;
        UILabel lbText = nodes["LBText"].GameObject.GetComponent<UILabel>();
        UILabel lbTitle = nodes["LBTitle"].GameObject.GetComponent<UILabel>();

        // Close and cancel share one handler, so what they do differs only by btnType.
        UIEventListener.Get(go_Btn_Game_Quit).onClick = ClickGameQuitBtn;
        UIEventListener.Get(go_Btn_Cancel).onClick = ClickGameQuitBtn;
		// OK and Cancel start hidden and only the "NeedUpdate" branch shows them again; every
		// branch below also hides the loading button.
		go_Btn_OK.SetActive (false);
		go_Btn_Cancel.SetActive(false);

        if (Global.Manager.Resource.PreLoadStringDic.ContainsKey("Information"))
        {
            // The title has only a Korean and an English string: JP, CS, CT and any other language
            // fall to English, and the literal is used when the key is absent.
            if (Global.Info.Language == "KO")
            {
                lbTitle.text = Global.Manager.Resource.PreLoadStringDic["Information"].ko_string;
            }
            else
            {
                lbTitle.text = Global.Manager.Resource.PreLoadStringDic["Information"].en_string;
            }
        }
        else
        {
            lbTitle.text = "Information";
        }


        if (type == "NeedUpdate") {
            go_Btn_Loading.SetActive (false);
			go_Btn_OK.SetActive(true);
			go_Btn_Cancel.SetActive (true);
			UIEventListener.Get (go_Btn_OK).onClick = ClickLoadingBtn;

            // The size is rounded to two places and put on its own line, e.g. 12.3456 becomes
            // "12.35MB" under the message.
            double needDonwloadMb = Global.Manager.Resource.assetbundle.GetNeedUpdateFileSize();
            if (Global.Manager.Resource.PreLoadStringDic.ContainsKey("DataDownload"))
            {
                string message = string.Empty;
                // The body text picks KO, JP, CS or CT by language code, and any other code falls
                // to the English string.
                if (Global.Info.Language == "KO")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["DataDownload"].ko_string;
                }
                else if (Global.Info.Language == "JP")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["DataDownload"].jp_string;
                }
                else  if (Global.Info.Language == "CS")
                    {
                        message = Global.Manager.Resource.PreLoadStringDic["DataDownload"].cs_string;
                    }
                else if (Global.Info.Language == "CT")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["DataDownload"].ct_string;
                }
                else
                {
                    message = Global.Manager.Resource.PreLoadStringDic["DataDownload"].en_string;
                }
                lbText.text = message + "\n" + string.Format("{0}", System.Math.Round(needDonwloadMb, 2))+"MB";
            }
            else
            {
                lbText.text = "Additional File Download is Necessary." + "\n" + string.Format("{0}", System.Math.Round(needDonwloadMb, 2)) + "MB";
            }
		} 
        else if (type == "NeedUpdateFail") {
            go_Btn_Loading.SetActive(false);
			// The error text is read first so it can follow the localized heading on a second
			// line, or the English fallback when the key is missing.
			string errMsg = Global.Manager.Resource.assetbundle.getdownloadErrorMessage ();

            if (Global.Manager.Resource.PreLoadStringDic.ContainsKey("DownloadFail"))
            {
                string message = string.Empty;
                if (Global.Info.Language == "KO")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["DownloadFail"].ko_string;
                }
                else if (Global.Info.Language == "JP")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["DownloadFail"].jp_string;
                }
                else if (Global.Info.Language == "CS")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["DownloadFail"].cs_string;
                }
                else if (Global.Info.Language == "CT")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["DownloadFail"].ct_string;
                }
                else
                {
                    message = Global.Manager.Resource.PreLoadStringDic["DownloadFail"].en_string;
                }
                lbText.text = message + "\n" + errMsg;
            }
            else
            {
                lbText.text = "Download Fail." + "\n" + errMsg;
            }
        } 
        else if (type == "UpdateForce") {
			go_Btn_Loading.SetActive(false);

            if (Global.Manager.Resource.PreLoadStringDic.ContainsKey("UpdateForce"))
            {
                string message = string.Empty;
                if (Global.Info.Language == "KO")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["UpdateForce"].ko_string;
                }
                else if (Global.Info.Language == "JP")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["UpdateForce"].jp_string;
                }
                else if (Global.Info.Language == "CS")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["UpdateForce"].cs_string;
                }
                else if (Global.Info.Language == "CT")
                {
                    message = Global.Manager.Resource.PreLoadStringDic["UpdateForce"].ct_string;
                }
                else
                {
                    message = Global.Manager.Resource.PreLoadStringDic["UpdateForce"].en_string;
                }
                lbText.text = message;
            }
            else
            {
                lbText.text = "This app is subject to additional downloads.";
            }
        } 
        else if (type == "NetworkError")
        {
            go_Btn_Loading.SetActive(false);

            if (Global.Manager.Resource.PreLoadStringDic.ContainsKey("NetworkFail"))
            {
                if (Global.Info.Language == "KO")
                {
                    lbText.text = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].ko_string;
                }
                else if (Global.Info.Language == "JP")
                {
                    lbText.text = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].jp_string;
                }
                else if (Global.Info.Language == "CS")
                {
                    lbText.text = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].cs_string;
                }
                else if (Global.Info.Language == "CT")
                {
                    lbText.text = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].ct_string;
                }
                else
                {
                    lbText.text = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].en_string;
                }
            }
            else
            {
                lbText.text = "You're not connected to a network.";
            }
        }
        else if (type == "UrgentNotice")
        {
            go_Btn_Loading.SetActive(false);
            // The notice text comes straight from the caller; content defaults to null when it is
            // omitted.
            lbText.text = content;
        }
        else {
			// An unknown type changes only the loading button, so the body keeps whatever text the
			// prefab holds.
			go_Btn_Loading.SetActive (false);
		}
	}

    /// <summary>
    /// Declining a download ("NeedUpdate") opens a new copy of this prefab as a forced-update
    /// dialog and closes the current one; closing that forced-update dialog destroys it and reopens
    /// the update dialog. The two dialogs alternate until the user accepts the download. Every
    /// other type quits the application.
    /// </summary>
    void ClickGameQuitBtn(GameObject go)
    {
        if (btnType == "NeedUpdate")
        {
            GameObject parent = Global.Manager.UI.Panel.UIRoot;
            GameObject child = Global.Manager.Resource.LoadDefaultResource("UI/NeedUpdate", true);
            Global.Manager.UI.Util.SetChild(parent, child);
            // Depth and sortingOrder are both set to 3000 so the new dialog draws above the panels
            // already open.
            child.GetComponent<UIPanel>().depth = 3000;
            child.GetComponent<UIPanel>().sortingOrder = 3000;
            // setBtn must be called on the new instance before it can react to clicks, because its
            // handler depends on btnType.
            child.GetComponent<NeedUpdate>().setBtn("UpdateForce");
            Global.Manager.UI.Panel.CloseNeedUpdate();
        }
        else if (btnType == "UpdateForce")
        {
            Object.Destroy(gameObject);
            Global.Manager.UI.Panel.ShowNeedUpdate();
        }
        else
        {
            Application.Quit();
        }
    }

    void ClickLoadingBtn (GameObject go){
		// Reached only from the OK button of the "NeedUpdate" dialog.
		Global.Manager.UI.Panel.LoadScene("Loading", false);
	}
}
