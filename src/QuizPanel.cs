/*
 * Runs coupon entry: the button sends the typed code, and CouponUserResp either maps a known error
 * result to warning text or, on success, requests the inbox list. InBoxGetResp stores the new
 * inbox, redraws the reward panel, and closes this panel, first playing an optional effect and
 * waiting closeDelay seconds when an effect exists. Three inspector fields drive this: eff names
 * the effect, isTest sends every reply down the effect-and-close path, and closeDelay sets the
 * wait.
 */
using System;
using App.Net;
using App.UI;
using UnityEngine;
using Core.Utils;
using Table;

public class QuizPanel : TSBasePanel 
{
	private System.Collections.Generic.Dictionary<string, UnityNode> nodes;

	private EFUIPartclePlay effPaly;

	/// <summary>
	/// Effect name appended to "Effect/"; an empty value means no effect object is created.
	/// </summary>
	public string eff;
	/// <summary>
	/// When true, any reply plays the effect and closes without checking the result or reloading
	/// the inbox.
	/// </summary>
	public bool isTest;
	/// <summary>
	/// Seconds SuccessEff waits before closing; with 1.5 the panel ends about 1.5 seconds after the
	/// coroutine starts.
	/// </summary>
	public float closeDelay;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(transform);
			SetEvent();
		}

		SetData();
	}

    private void SetData()
    {
        SetTitle();
        SetDesc();
        SetAnswerDesc();
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOUseCouponBtn"].GameObject).onClick = ClickUseCouponBtn;
    }

    private void SetTitle()
    {
        nodes["LBTilte"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_157"].Text;
    }

    private void SetDesc()
    {
        nodes["LBDesc"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_158");

        // Each Init clears the typed code and restores the answer label's normal color.
        nodes["GOInputBox"].transform.GetComponent<UIInput>().value = string.Empty;
        nodes["LBAnswer"].Label.color = new Color32(89, 154, 174, 255);
        nodes["LBAnswer"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_157"].Text;
    }

    private void SetAnswerDesc()
    {
        nodes["LBAnswer"].Label.color = new Color32(89, 154, 174, 255);
        nodes["LBAnswer"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_158"); 
    }

    private void ClickUseCouponBtn(GameObject go)
	{
		var req = new CouponUse.Req(string.Empty);
		req.code = nodes["GOInputBox"].transform.GetComponent<UIInput>().value;

		Singleton<ApiTrans>.Inst.Push(req, CouponUserResp);
	}

	private void WarningMsg(string code)
	{
		// Clears the input so the user retypes, and shows the keyed text in the warning color.
		nodes["GOInputBox"].transform.GetComponent<UIInput>().value = string.Empty;
		nodes["LBAnswer"].Label.color = new Color32(255, 0, 0, 255);
		nodes["LBAnswer"].Label.text = Global.Manager.UI.Util.UIText(code);
	}


	private void CouponUserResp(string result, string reply, App.Net.ReqBase reqBase)
	{
        // The effect object is created at most once and reused by later replies.
        if (this.eff != string.Empty && this.effPaly == null)
            this.effPaly = new EFUIPartclePlay(nodes["GOUseCouponBtn"].transform, "Effect/" + this.eff);

        if (this.isTest)
        {
            if (this.effPaly != null)
                this.effPaly.Play();

            StartCoroutine(SuccessEff());
            return;
        }
        
        if (result != "success")
		{
			string msg = string.Empty;
			// The no-coupon and expired results share one message; any unlisted result leaves msg
			// empty.
			switch(result)
			{
				case "__no_coupon":
				case "__coupon_expired":
					msg = "UI_ETC_159";
					break;
				case "__coupon_joined":
					msg = "UI_ETC_160";
					break;
				case "__coupon_used":
					msg = "UI_ETC_178";		
					break;
			}

			WarningMsg(msg);
			return;
		}

		// On success the inbox is refetched so the reward panel is redrawn from fresh data.
		Singleton<ApiTrans>.Inst.Push(new InBoxList.Req(), InBoxGetResp);
	}

	/// <summary>
	/// The reward panel is read from the panel table and redrawn here, so it must be registered
	/// while this panel is open.
	/// </summary>
	protected void InBoxGetResp(string result, string reply, App.Net.ReqBase reqBase)
	{
		Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

		var ack = NJson.Decode<App.Net.InBoxList.Ack>(reply);
		Global.Data.User.SetInBox(ack);
        
        var reward = (RewardPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.REWARD_PANEL];
        reward.SetData();

        if (this.effPaly != null)
        {
            this.effPaly.Play();

            StartCoroutine(SuccessEff());
        }
        else
            this.EndPanel();
	}

    private System.Collections.IEnumerator SuccessEff()
    {
        if (this.effPaly != null)
            this.effPaly.Play();

        yield return new WaitForSeconds(this.closeDelay);

        this.EndPanel();
    }
}
