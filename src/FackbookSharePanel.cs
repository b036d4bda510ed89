/*
 * Shows a share prompt whose headline comes from the panel type and one or two integers passed to
 * Init, plus a line comparing the user's post count with a daily limit read from the constants
 * table. Init caches the child-node map and wires the buttons only on first use, then stores the
 * arguments and redraws both labels on every call. Either deny button stores a local option, saves
 * it and closes the panel. FBShareCallback sends a post request; its reply handler updates
 * diamonds and the post data and then closes the panel, or shows the error panel on any failure.
 */
using Core.Utils;
using App;
using App.Net;
using System;
using UnityEngine;
using Table;

public class FackbookSharePanel : TSBasePanel
{
    /// <summary>
    /// Chooses which headline template SetInfo formats; Init casts data[0] to this type.
    /// </summary>
    public enum TYPE
    {
        PARTY_LV,
        WEAPON,
        GRADE,
    }

    private System.Collections.Generic.Dictionary<string, App.UI.UnityNode> nodes;
    private TYPE nowPanelType;
    /// <summary>
    /// Meaning depends on the type: a number for PARTY_LV, a key into the weapon items for WEAPON,
    /// a key into the unit data for GRADE.
    /// </summary>
    private int value;
    /// <summary>
    /// Read only by the GRADE headline; when data has just two entries, it keeps whatever an
    /// earlier Init stored.
    /// </summary>
    private int value2;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // Lookup and event wiring run once per instance, so reopening the panel does not reassign
        // handlers or rebuild the node map.
        if (nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
            this.SetEvent();
        }

        // data must hold at least a TYPE and an int; a third int is optional.
        this.nowPanelType = (TYPE)data[0];
        this.value = (int)data[1];

        if (2 < data.Length)
            this.value2 = (int)data[2];

        SetData();
    }

    private void SetData()
    {
        SetInfo();
        SetDesc();
    }

    private void SetInfo()
    {
        var desc = string.Empty;

        switch (this.nowPanelType)
        {
            case TYPE.PARTY_LV:
                desc = string.Format(Global.Manager.UI.Util.UIText("FB_SHARE_02"), this.value);
                break;

            case TYPE.WEAPON:
                var weaponInfo = Global.Manager.UI.Data.Weapon.items[this.value].Desc;
                var weaponGrade = string.Empty;

                // Only grades 4 and 5 get a grade label; any other grade passes an empty string
                // into the template.
                if (weaponInfo.Grade == 4)
                    weaponGrade = Global.Manager.UI.Util.UIText("UI_ArmGradeName_004");

                if (weaponInfo.Grade == 5)
                    weaponGrade = Global.Manager.UI.Util.UIText("UI_ArmGradeName_005");

                desc = string.Format(Global.Manager.UI.Util.UIText("FB_SHARE_03"), weaponGrade, weaponInfo.Name);
                break;

            case TYPE.GRADE:
                var unitName = Global.Manager.UI.Data.Unit[this.value].Desc.Name;
                desc = string.Format(Global.Manager.UI.Util.UIText("FB_SHARE_04"), unitName, this.value2);
                break;
        }

        // A type that matches no case leaves desc empty, so the title label is cleared.
        this.nodes["LBTitleInfo"].Label.text = desc;
    }

    private void SetDesc()
    {
        var desc = Global.Manager.UI.Util.UIText("FB_SHARE_08");
        var max = Convert.ToInt32(Singleton<TableConst>.Instance.Daily_FacebookShare_Limit);

        // The template gets the current post count first and the limit second, e.g. 2 and "5" when
        // two posts are stored and the table limit is 5.
        this.nodes["LBDesc"].Label.text = string.Format(desc, Global.Data.User.FbPost.Count, max.ToString());
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        // Both deny buttons share one handler that branches on the clicked object's name, so these
        // GameObject names must stay as written.
        UIEventListener.Get(nodes["GONeverSee"].GameObject).onClick = ClickWatchBtn;
        UIEventListener.Get(nodes["GOOneDay"].GameObject).onClick = ClickWatchBtn;
        UIEventListener.Get(nodes["GOFacebackShare"].GameObject).onClick = ClickShareBtn;
    }

    private void ClickWatchBtn(GameObject go)
    {
        switch (go.name)
        {
            case "GONeverSee":
                Global.Info.LocalOption.FBShareEveryDeny = true;
                // Saving right after setting the flag persists the choice before the panel closes.
                Global.Info.SaveLocalOption();
                ClickCloseBtn(go);
                break;

            case "GOOneDay":
                Global.Info.LocalOption.FBShareOndayDeny = true;
                Global.Info.SaveLocalOption();
                ClickCloseBtn(go);
                break;
        }
    }

    private void ClickShareBtn(GameObject go)
    {
        AppLogger.Debug("FackbookSharePanel.ClickShareBtn");
    }

    private void FBShareCallback()
    {
        AppLogger.Debug("FackbookSharePanel.FBShareCallback");

        var req = new App.Net.FacebookPost.Req();
        Singleton<App.Net.ApiTrans>.Inst.PushSync(req, OnReqFackbookPost);
    }

    private void OnReqFackbookPost(string result, string reply, App.Net.ReqBase reqBase)
    {
        try
        {
            // Any result other than "success" is thrown and caught below, so a failed request and
            // a bad reply both end in the error panel and the panel stays open.
            if (result != "success")
            {
                throw new Exception(result);
            }

            AppLogger.Debug("FackbookSharePanel.OnReqFackbookPost");

            var ack = NJson.Decode<App.Net.FacebookPost.Ack>(reply);
            Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].SetCost(ack.gain.value);
            // FbPost is replaced with the server's value, so the next SetDesc shows the updated
            // count.
            Global.Data.User.FbPost = ack.post;

            // Null is passed because no button triggered this close.
            ClickCloseBtn(null);
        }
        catch (Exception ex)
        {
            Global.Manager.UI.Panel.ShowErrorPanel(ex);
        }
    }
}
