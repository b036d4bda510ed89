/*
 * Panel for setting or changing the player's nickname, with hooks that drive a tutorial. Init
 * caches the nodes and wires the close and input events once, then SetData refreshes the title,
 * cost, description and submit state on every open. Submitting checks the input locally and sends
 * a NickUpdate request; NickUpdateResp handles server errors, applies the diamond balance and
 * rewards, stores the new nick, and refreshes this panel and the account info panel. The Attach
 * methods set bIsTutorial, which makes the click, close and response handlers hide their tutorial
 * pointers and move the tutorial to another scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Utils;
using App;
using App.UI;
using App.Enum;
using App.Net;
using Platform;
using Table;
using Table.Sheet;

public class NickNamePanel : TSBasePanel
{
    /// <summary>
    /// Group whose "Bg" child is shown only while submitting is allowed.
    /// </summary>
    public GameObject goBtnGrp;
	private Dictionary<string, UnityNode> nodes;
    /// <summary>
    /// Set by any Attach method; each handler that acts on it resets it to false, so one tutorial
    /// step advances only once.
    /// </summary>
    private bool bIsTutorial = false;

    override public void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
		// Node lookup and event wiring happen only the first time a panel instance opens; SetData
		// runs on every Init so the shown values follow the current user state.
		if (nodes == null) {
			nodes = Global.Manager.UI.Util.GetAllChild(transform);
			SetEvent ();
		}
		SetData ();
    }

	void SetData(){
		SetTitle ();
		SetPrice ();
		SetDesc ();
		SetSubmitBtn ();
	}

	void SetTitle(){
		nodes ["LBTilte"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_131"].Text;
	}

	void SetPrice(){
        // An empty nick means the first naming is free: the cost reads "0". Otherwise the price
        // uses "n0", e.g. 1000 shows as "1,000" under an English culture.
        if(Global.Data.User.Nick == string.Empty)
        {
            nodes["LBCost"].Label.text = "0";
        }
        else
        {
            nodes["LBCost"].Label.text = Singleton<TableConst>.Instance.NickName_Price.ToString("n0");
        }
	}

	void SetDesc(){
        // Resets the colour to white because the warnings turn the label red and success turns it
        // yellow.
        nodes["LBNickName"].Label.color = new Color32(255, 255, 255, 255);
        nodes["LBNickName"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_132"].Text;
        string str = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_133"].Text + "\n" + Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_134"].Text;
        // The extra line appears only for the first naming.
        if (Global.Data.User.Nick == string.Empty)
        {
            str += "\n" + Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_138"].Text;
        }
        nodes["LBDesc"].Label.text = str; 
	}

	void SetSubmitBtn(){

        // Submit is live when the nick is empty or diamonds cover the price. With a price of 500
        // and 499 diamonds, the handler is cleared, Bg is hidden and the cover is shown.
        if (Global.Data.User.Nick == string.Empty || (Global.Data.User.Assets[ASSET.DIAMOND].Value >= Singleton<TableConst>.Instance.NickName_Price))
        {

            UIEventListener.Get(nodes["GONickUpdateBtn"].GameObject).onClick = ClickNickUpdateBtn;
            goBtnGrp.transform.Find("Bg").gameObject.SetActive(true);
            nodes["GOCoverBtn"].GameObject.SetActive(false);
        }
        else
        {
            UIEventListener.Get(nodes["GONickUpdateBtn"].GameObject).onClick = null;
            goBtnGrp.transform.Find("Bg").gameObject.SetActive(false);
            nodes["GOCoverBtn"].GameObject.SetActive(true);
        }
    }

	void ClickNickUpdateBtn(GameObject go){
        // Checks run in order: fewer than 2 characters, then special characters, then the same
        // name as now; the request is sent only if all three pass, and the server can still reject
        // the name.
        string inputName = nodes["GOInputBox"].transform.GetComponent<UIInput>().value;
        
        if (inputName.Length < 2)
        {
            WarningMinNickName();
            return;
        }

        if (Global.Manager.UI.Util.CheckSpecialText(inputName))
        {
            WarningSpecialText();
            return;
        }
        if (Global.Data.User.Nick == inputName)
            {
            WarningMyName();//중복되는 닉네임 일 경우는 경고.
                return;
        }

        NickUpdate.Req req = new NickUpdate.Req(inputName);
        Singleton<ApiTrans>.Inst.Push(req, NickUpdateResp);
    }

    void NickUpdateResp (string result, string reply, ReqBase reqBase){
        // In the tutorial, any non-success result hides the confirm pointer and moves to scene 3
        // before the error is handled; the success path moves to scene 5 at the end instead.
        if (result != "success"&&bIsTutorial)
        {
            bIsTutorial = false;
            nodes["GONickUpdateBtn"].transform.Find("TutorialConfirm").gameObject.SetActive(false);
            Global.Manager.UI.Panel.TutorialNextScene(3);
        }
        

        if (result == "__nick_already_existed")
        {
            WarningSameNick();
            return;
        }

        // Banned names get their own warning and return before IfErrorThrowException; any other
        // failure is passed to it.
        switch (result)
        {
            case "__nick_already_existed":
               WarningSameNick();
               return;
            case "__nick_banned":
                WarningBanNick();
                return;
        }

        Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
        NickUpdate.Ack ack = NJson.Decode<NickUpdate.Ack>(reply);

		// The diamond balance changes only when the reply carries a remain value.
		if (ack.remain != null) {
			Global.Data.User.Assets[ASSET.DIAMOND].SetCost (ack.remain.value);
		}

        NickUpdate.Req req = (NickUpdate.Req)reqBase;
        // The log receives the old and new nick, so it must run before UpdateNick replaces
        // Global.Data.User.Nick.
        Singleton<AppsFlyerPlatform>.Inst.NickNameLog(Global.Data.User.Nick,req.nick);
        Global.Data.User.UpdateNick(req.nick, null);


        // Run after the nick is stored, so the cost, description and submit state now use the paid
        // rules.
        SetData();

        if(ack.rewardList != null)
        {
            Global.Box.Arms.ApplyRewardList(ack.rewardList);
        }
        

        // LoadPanel returns the account info panel's object so its shown nickname can be
        // refreshed.
        GameObject goAccountInfoPanel = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.ACCOUNT_INFO_PANEL);
        goAccountInfoPanel.GetComponent<AccountInfoPanel>().SetNickName();

        nodes ["GOInputBox"].transform.GetComponent<UIInput> ().value = string.Empty;
		SuccesUpdateName ();
        
        if(bIsTutorial){
            bIsTutorial = false;
            nodes["GONickUpdateBtn"].transform.Find("TutorialConfirm").gameObject.SetActive(false);
            Global.Manager.UI.Panel.TutorialNextScene(5);
        }
	}

    void WarningMyName()
    {
        // Clears the input and shows a red warning for a name equal to the current one.
        nodes["GOInputBox"].transform.GetComponent<UIInput>().value = string.Empty;
        nodes["LBNickName"].Label.color = new Color32(255, 0, 0, 255);
        nodes["LBNickName"].Label.text = Global.Manager.UI.Util.UIText("__nick_same");
    }

    //경고창
    void WarningMinNickName(){
		nodes["LBNickName"].Label.color = new Color32(255, 0, 0, 255);
		nodes["LBNickName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_135");
	}

	void WarningSameNick(){
		nodes ["GOInputBox"].transform.GetComponent<UIInput> ().value = string.Empty;
		nodes["LBNickName"].Label.color = new Color32(255, 0, 0,255);
		nodes["LBNickName"].Label.text = Global.Manager.UI.Util.UIText("__nick_already_existed");
	}

	void WarningBanNick(){
		nodes ["GOInputBox"].transform.GetComponent<UIInput> ().value = string.Empty;
		nodes["LBNickName"].Label.color = new Color32(255, 0, 0,255);
		nodes["LBNickName"].Label.text = Global.Manager.UI.Util.UIText("__nick_banned");
	}

	void SuccesUpdateName(){
		nodes ["GOInputBox"].transform.GetComponent<UIInput> ().value = string.Empty;
		nodes["LBNickName"].Label.color = new Color32(255, 255, 0,255);
		nodes["LBNickName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_137");
	}


    void WarningSpecialText(){
		nodes ["GOInputBox"].transform.GetComponent<UIInput> ().value = string.Empty;
		nodes["LBNickName"].Label.color = new Color32(255, 0, 0,255);
		nodes["LBNickName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_136");
	}

	void SetEvent(){
		UIEventListener.Get (nodes ["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get (nodes ["GOInputBox"].GameObject).onClick = ClickSetNickName;
	}

    /// <summary>
    /// Puts the tutorial object under the input box's TutorialMakeNickName child and shows it; a
    /// tap on the input box then starts the polling in ClickSetNickName.
    /// </summary>
    public void AttachNickName(GameObject goAttach)
    {
        bIsTutorial = true;
        Global.Manager.UI.Util.SetChild(nodes["GOInputBox"].transform.Find("TutorialMakeNickName").gameObject, goAttach);
        nodes["GOInputBox"].transform.Find("TutorialMakeNickName").gameObject.SetActive(true); 
    }

    /// <summary>
    /// Same as AttachNickName, but for the close button's TutorialClose child, which ClickCloseBtn
    /// hides later.
    /// </summary>
    public void AttachNickNameClose(GameObject goAttach)
    {
        bIsTutorial = true;
        Global.Manager.UI.Util.SetChild(nodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject, goAttach);
        nodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject.SetActive(true);
    }

    /// <summary>
    /// Same again for the submit button's TutorialConfirm child, which NickUpdateResp hides on
    /// either result.
    /// </summary>
    public void AttachConfirmNickName(GameObject goAttach)
    {
        bIsTutorial = true;
        Global.Manager.UI.Util.SetChild(nodes["GONickUpdateBtn"].transform.Find("TutorialConfirm").gameObject, goAttach);
        nodes["GONickUpdateBtn"].transform.Find("TutorialConfirm").gameObject.SetActive(true);
    }

    /// <summary>
    /// Does something only in the tutorial: hides the pointer and starts the polling coroutine
    /// under the key "TutorialNickNameCheck", which the coroutine also uses to remove itself.
    /// </summary>
    void ClickSetNickName(GameObject go)
    {
        if (bIsTutorial)
        {
            bIsTutorial = false;
            nodes["GOInputBox"].transform.Find("TutorialMakeNickName").gameObject.SetActive(false);
            Global.Manager.UI.Panel.CoroutineManager.Add("TutorialNickNameCheck", CRNickNameCheck());
        }
    }

    override public void ClickCloseBtn(GameObject go)
    {
        // The base close runs first; the tutorial flag is handled after it.
        base.ClickCloseBtn(go);

        if(bIsTutorial)
        {
            bIsTutorial = false;
            // At tutorial progress 14 with a scene index below 5, the tutorial moves to scene 2;
            // in any other case the close pointer is hidden and it moves to scene 6.
            if (Global.Manager.UI.Panel.GetProgressTutorialIndex() == 14&&Global.Manager.UI.Panel.GetSceneIndex() < 5)
            {
                Global.Manager.UI.Panel.TutorialNextScene(2);
                nodes["GONickUpdateBtn"].transform.Find("TutorialConfirm").gameObject.SetActive(false);
            }
            else
            {
                nodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject.SetActive(false);
                Global.Manager.UI.Panel.TutorialNextScene(6, false);
            }
        }
        
    }

    /// <summary>
    /// Polls every 0.5 seconds and moves the tutorial to scene 4 once the input holds more than 2
    /// characters, i.e. 3 or more, while submit accepts 2. Exceptions are logged and polling goes
    /// on until the manager removes it.
    /// </summary>
    IEnumerator CRNickNameCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            try
            {
                string inputName = nodes["GOInputBox"].transform.GetComponent<UIInput>().value;
                if (inputName.Length > 2)
                {
                    Global.Manager.UI.Panel.TutorialNextScene(4);
                    Global.Manager.UI.Panel.CoroutineManager.Del("TutorialNickNameCheck");
                }
            }
            catch (System.Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }
    }

}
