/*
 * Edits a guild's settings, either to create a guild or to edit the current one, chosen by a
 * PANEL_TYPE in data[0]. The now* fields hold the selections: join type, minimum level, mark,
 * background color and mark color. CreateData seeds them with defaults, and SettingData copies
 * them from Global.Data.Guild.Data. Each selector's Set* method redraws its value and covers or
 * enables its prev/next buttons. Click handlers change a field and call that Set* method again.
 * Create validates the name and sends GuildOpen.Req via OpenReq. Edit sends GuildInfoEdit.Req via
 * EditInfo, and either reply closes the panel or shows an error popup.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;

using Table.Sheet;
using App.Enum;
using App.Net;
using App.Data;
using Core.Utils;
using Core.BigInt;

public class GuildCreatePanel : TSBasePanel {
    public enum PANEL_TYPE {
        CREATE,
        EDIT
    }

    private Dictionary<string, UnityNode> nodes;

    /// <summary>
    /// Assigned on the object itself rather than found through nodes.
    /// </summary>
    public UIInput ContextInput;
    public UILabel CountLabel;

    /// <summary>
    /// One-based index into openType: 1 shows openType[0], and the buttons keep it between 1 and
    /// openType.Count.
    /// </summary>
    private int nowJoinType = 1;
    /// <summary>
    /// The buttons keep this between Guild_Limit and the user's PartyLv.
    /// </summary>
    private int nowMinLv;
    /// <summary>
    /// nowMark, nowBg and nowColor are keys into pGuildIcon.Items.
    /// </summary>
    private int nowMark = 1;
    private int nowBg = 1;
    private int nowColor = 1;
    private PANEL_TYPE nowType;

    private List<string> openType = new List<string>() { "UI_GUILD_008", "UI_GUILD_009"};

    public override void Init(UI_PANEL panel, object[] data) {
        // Listeners and the close handler are added only on the first Init, so repeated opens
        // don't stack them.
        if(nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);

            ContextInput.onChange.Add(new EventDelegate(OnChange));
            nodes["GOGuildNameInput"].transform.GetComponent<UIInput>().onChange.Add(new EventDelegate(OnNameChange));

            SetEvent();

            nowMinLv = (int)TableConst.Instance.Guild_Limit;
        }

        base.Init(panel, data);

        nowType = (PANEL_TYPE)data[0];
        SetData();
    }

    public void SetData() {
        // The panel's own object matches neither button name, so nowMark is unchanged. The call
        // only plays a sound if that object has EFUISoundPlay, sets SPSelectMark and refreshes the
        // mark buttons.
        ClickMarkBtn(gameObject);

        // Runs before SettingData, because edit mode overwrites LBGuildInfo with the notice.
        SetInfoText();
        if(nowType == PANEL_TYPE.CREATE) {
            CreateData();
        }
        else {
            SettingData();
        }

        // The grids read nowBg and nowColor, so these must run after CreateData or SettingData.
        SetBgColor();
        SetMarkColor();

        SetMarkSelect();
        SetTremSelect();
        SetTypeSelect();
    }

    private void CreateData() {
        // Every field is reset, so a create open after an edit open does not keep the guild's
        // values.
        nowJoinType = 1;
        nowMinLv = (int)TableConst.Instance.Guild_Limit;
        nowMark = 1;
        nowBg = 1;
        nowColor = 1;

        SetCreateBtn();
        nodes["GOEditBtn"].GameObject.SetActive(false);
        nodes["GOHoldGuildName"].GameObject.SetActive(false);
        nodes["GOGuildNameInput"].GameObject.SetActive(true);
        nodes["GOCreateBtn"].GameObject.SetActive(true);

        nodes["GOGuildNameInput"].transform.GetComponent<UIInput>().value = string.Empty;
        nodes["GOContextInput"].transform.GetComponent<UIInput>().value = string.Empty;

        nodes["LBGuildTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_004");
    }

    private void SettingData() {
        App.Net.Guild pGuild = Global.Data.Guild.Data;
        nowJoinType = pGuild.joinType;
        nowMinLv = pGuild.minLv;
        nowMark = pGuild.emblem.mark;
        nowBg = pGuild.emblem.bg;
        nowColor = pGuild.emblem.color;

        nodes["GOCreateBtn"].GameObject.SetActive(false);
        nodes["GOGuildNameInput"].GameObject.SetActive(false);
        nodes["GOEditBtn"].GameObject.SetActive(true);
        nodes["GOHoldGuildName"].GameObject.SetActive(true);
        
        nodes["LBGuildInfo"].Label.text = Global.Data.Guild.Data.notice;
        nodes["GOContextInput"].transform.GetComponent<UIInput>().value = Global.Data.Guild.Data.notice;
        nodes["LBGuildInfo"].Label.text = Global.Data.Guild.Data.notice;

        nodes["LBHoldGuildName"].transform.GetComponent<UILabel>().text = Global.Data.Guild.Data.name;

        nodes["LBGuildTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_012");

        // The edit handler is bound here; the create handler is bound in SetCreateBtn.
        UIEventListener.Get(nodes["GOEditBtn"].GameObject).onClick = ClickEditBtn;
    }

    private void SetInfoText() {
        nodes["LBGuildName"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_032"].Text;
        nodes["LBGuildInfo"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_022"].Text;
    }

    private void SetTypeSelect() {
        // At 1 the prev button is covered and unbound; at openType.Count (2) the next button is.
        // With nowJoinType = 1, only next works.
        if(nowJoinType <= 1) {
            nodes["GOTypePrevBtn"].transform.Find("Cover").gameObject.SetActive(true);
            UIEventListener.Get(nodes["GOTypePrevBtn"].GameObject).onClick = null;
        }
        else {
            nodes["GOTypePrevBtn"].transform.Find("Cover").gameObject.SetActive(false);
            UIEventListener.Get(nodes["GOTypePrevBtn"].GameObject).onClick = ClickTypeBtn;
        }

        if(nowJoinType >= openType.Count) {
            nodes["GOTypeNextBtn"].transform.Find("Cover").gameObject.SetActive(true);
            UIEventListener.Get(nodes["GOTypeNextBtn"].GameObject).onClick = null;
        }
        else {
            nodes["GOTypeNextBtn"].transform.Find("Cover").gameObject.SetActive(false);
            UIEventListener.Get(nodes["GOTypeNextBtn"].GameObject).onClick = ClickTypeBtn;
        }

        nodes["LBType"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items[openType[nowJoinType - 1]].Text;
    }

    private void ClickTypeBtn(GameObject go) {
        // Any object not named GOTypePrevBtn increments.
        if(go.name == "GOTypePrevBtn") {
            nowJoinType--;
        }
        else {
            nowJoinType++;
        }

        go.GetComponent<EFUISoundPlay>().OnApply();

        SetTypeSelect();
        SetTremSelect();
    }

    private void SetTremSelect() {
        nodes["GOTermGrp"].transform.Find("Cover").gameObject.SetActive(false);
        // Prev stops at Guild_Limit and next stops at PartyLv. With Guild_Limit 10 and PartyLv 12,
        // the value steps 10, 11, 12. If PartyLv is at or below Guild_Limit, both buttons are
        // covered.
        if(nowMinLv <= (int)TableConst.Instance.Guild_Limit) {
            nodes["GOTremPrevBtn"].transform.Find("Cover").gameObject.SetActive(true);
            UIEventListener.Get(nodes["GOTremPrevBtn"].GameObject).onClick = null;
        }
        else {
            nodes["GOTremPrevBtn"].transform.Find("Cover").gameObject.SetActive(false);
            UIEventListener.Get(nodes["GOTremPrevBtn"].GameObject).onClick = ClickTremBtn;
        }

        if(nowMinLv >= Global.Data.User.PartyLv) {
            nodes["GOTremNextBtn"].transform.Find("Cover").gameObject.SetActive(true);
            UIEventListener.Get(nodes["GOTremNextBtn"].GameObject).onClick = null;
        }
        else {
            nodes["GOTremNextBtn"].transform.Find("Cover").gameObject.SetActive(false);
            UIEventListener.Get(nodes["GOTremNextBtn"].GameObject).onClick = ClickTremBtn;
        }

        // Shows the table text, a space and the level, e.g. "<text> 11".
        nodes["LBTrem"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Character_004"].Text + " " + nowMinLv;
    }

    private void ClickTremBtn(GameObject go) {
        if(go.name == "GOTremPrevBtn") {
            nowMinLv--;
        }
        else {
            nowMinLv++;
        }

        go.GetComponent<EFUISoundPlay>().OnApply();

        SetTremSelect();
    }

    private void SetMarkSelect() {
        // Prev works only if key nowMark-1 exists with a non-empty Icon, and next likewise checks
        // nowMark+1. Marks are therefore reachable only across a run of consecutive keys that have
        // icons.
        if(!Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items.ContainsKey(nowMark - 1) || Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items[nowMark - 1].Icon == string.Empty) {
            nodes["GOMarkPrevBtn"].transform.Find("Cover").gameObject.SetActive(true);
            UIEventListener.Get(nodes["GOMarkPrevBtn"].GameObject).onClick = null;
        }
        else {
            nodes["GOMarkPrevBtn"].transform.Find("Cover").gameObject.SetActive(false);
            UIEventListener.Get(nodes["GOMarkPrevBtn"].GameObject).onClick = ClickMarkBtn;
        }

        if(!Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items.ContainsKey(nowMark + 1) || Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items[nowMark + 1].Icon == string.Empty) {
            nodes["GOMarkNextBtn"].transform.Find("Cover").gameObject.SetActive(true);
            UIEventListener.Get(nodes["GOMarkNextBtn"].GameObject).onClick = null;
        }
        else {
            nodes["GOMarkNextBtn"].transform.Find("Cover").gameObject.SetActive(false);
            UIEventListener.Get(nodes["GOMarkNextBtn"].GameObject).onClick = ClickMarkBtn;
        }

        // nowMark must be a key in the table, or the indexer fails.
        nodes["GOMark"].Sprite.spriteName = Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items[nowMark].Icon;
    }

    private void ClickMarkBtn(GameObject go) {
        // Any other name leaves nowMark as is, which is how SetData's call with the panel itself
        // works.
        if(go.name == "GOMarkPrevBtn") {
            nowMark--;
        }else if(go.name == "GOMarkNextBtn") {
            nowMark++;
        }

        EFUISoundPlay play = go.GetComponent<EFUISoundPlay>();
        // The sound component is optional here, unlike the type and level handlers, which call it
        // directly.
        if(play != null) play.OnApply();

        nodes["SPSelectMark"].Sprite.spriteName = Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items[nowMark].Icon;

        SetMarkSelect();
    }

    private void SetBgColor() {
        Transform grid = nodes["GOBgColorGrp"].transform;
        int idx = 0;

        // Table items are walked in enumeration order until the first empty BG_Color. Each one
        // fills the next grid child, so the grid needs at least that many children.
        foreach(GuildIcon.Item item in Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items.Values) {
            if(item.BG_Color == string.Empty) break;

            Transform now = grid.GetChild(idx++);

            now.Find("Bg").GetComponent<UISprite>().color = Global.Manager.UI.Util.ConvertColorHex(item.BG_Color);
            if(item.ID == nowBg) {
                now.Find("Check").gameObject.SetActive(true);
            }
            else {
                now.Find("Check").gameObject.SetActive(false);
            }

            UIEventListener.Get(now.gameObject).onClick = ClickBgColor;
            // Each child is renamed to its item ID, which ClickBgColor parses back with
            // Convert.ToInt32.
            now.name = item.ID.ToString();
        }

        grid.GetComponent<UIGrid>().Reposition();
        nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items[nowBg].BG_Color);
    }

    private void ClickBgColor(GameObject go) {
        Transform grid = nodes["GOBgColorGrp"].transform;

        // Every check mark is cleared, then only the clicked child's is shown.
        for(int i = 0, max = grid.childCount; i < max; i++) {
            grid.GetChild(i).Find("Check").gameObject.SetActive(false);
        }

        go.transform.Find("Check").gameObject.SetActive(true);
        nowBg = System.Convert.ToInt32(go.name);
        nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items[nowBg].BG_Color);
    }

    private void SetMarkColor() {
        Transform grid = nodes["GOMarkColorGrp"].transform;
        int idx = 0;

        foreach(GuildIcon.Item item in Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items.Values) {
            // Same walk as SetBgColor, but it stops at the first empty Icon_Color.
            if(item.Icon_Color == string.Empty) break;

            Transform now = grid.GetChild(idx++);

            now.Find("Bg").GetComponent<UISprite>().color = Global.Manager.UI.Util.ConvertColorHex(item.Icon_Color);
            if(item.ID == nowColor) {
                now.Find("Check").gameObject.SetActive(true);
            }
            else {
                now.Find("Check").gameObject.SetActive(false);
            }

            UIEventListener.Get(now.gameObject).onClick = ClicMarkColor;
            now.name = item.ID.ToString();
        }

        grid.GetComponent<UIGrid>().Reposition();
        nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items[nowColor].Icon_Color);
    }

    private void ClicMarkColor(GameObject go) {
        Transform grid = nodes["GOMarkColorGrp"].transform;

        for(int i = 0, max = grid.childCount; i < max; i++) {
            grid.GetChild(i).Find("Check").gameObject.SetActive(false);
        }

        go.transform.Find("Check").gameObject.SetActive(true);
        nowColor = System.Convert.ToInt32(go.name);
        nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items[nowColor].Icon_Color);
    }

    private void OnChange() {
        // The limit text is fixed; 42 characters display as "42 / 150".
        CountLabel.text = ContextInput.value.Length + " / 150";
    }

    private void OnNameChange() {
        // Restores white after CheckNickName tinted the label with its warning color.
        nodes["LBGuildName"].Label.color = new Color32(255, 255, 255, 255);
    }

    private void SetEvent() {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }

    private void SetCreateBtn() {
        nodes["GOEditBtn"].GameObject.SetActive(false);
        nodes["GOCreateBtn"].GameObject.SetActive(true);
        nodes["GOCreateCost"].Label.text = TableConst.Instance.Guild_Settle_Price.ToString();

        // The diamond balance is compared as a BigInteger with the price. This runs only when
        // SetData opens create mode, so a balance change while the panel is open is not picked up.
        if(Global.Data.User.Assets[ASSET.DIAMOND].Value >= (BigInteger)TableConst.Instance.Guild_Settle_Price) {
            nodes["GOCreateBtnCover"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOCreateBtn"].GameObject).onClick = ClickCreateBtn;
        }
        else {
            nodes["GOCreateBtnCover"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOCreateBtn"].GameObject).onClick = null;
        }
    }

    private void ClickCreateBtn(GameObject go) {
        string name = nodes["GOGuildNameInput"].transform.GetComponent<UIInput>().value;
        string info = nodes["GOContextInput"].transform.GetComponent<UIInput>().value;

        // CheckNickName returns true when the name is invalid, which aborts the request.
        if(CheckNickName(name)) return;

        GuildOpen.Req pReq = new GuildOpen.Req();
        pReq.emblem = new App.Net.Guild.Emblem();
        pReq.emblem.bg = nowBg;
        pReq.emblem.color = nowColor;
        pReq.emblem.mark = nowMark;

        pReq.joinType = nowJoinType;
        pReq.minLv = nowMinLv;
        pReq.name = name;
        pReq.notice = info;

        Global.Data.Guild.OpenReq(pReq, RecvCreateGuild);
    }

    private bool CheckNickName(string name) {
        // Names shorter than 2 characters are rejected first, e.g. "A". Names containing special
        // text are rejected after that.
        if(name.Length < 2) {
            nodes["LBGuildName"].Label.color = new Color32(255, 255, 0, 255);
            nodes["LBGuildName"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_066");
            return true;
        }

        if(Global.Manager.UI.Util.CheckSpecialText(name)) {
            nodes["LBGuildName"].Label.color = new Color32(255, 255, 0, 255);
            nodes["LBGuildName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_136");
            return true;
        }

        return false;
    }

    /// <summary>
    /// A non-null error is rethrown into the catch popup. On success, chatting is reset, and the
    /// guild panel opens with data {0} once this panel's tween ends.
    /// </summary>
    private void RecvCreateGuild(System.Exception error, AckBase pAck) {
        try {
            if(error != null) {
                throw error;
            }

            Global.Manager.UI.Panel.ResetChating(false);
            AddAniTweenFinishEvent(() => {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_PANEL, new object[] { 0 });
            });
            EndPanel();
        }
        catch(System.Exception e) {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(e.Message) });
        }
    }

    private void ClickEditBtn(GameObject go) {
        GuildInfoEdit.Req pReq = new GuildInfoEdit.Req();
        pReq.emblem = new App.Net.Guild.Emblem();
        pReq.emblem.bg = nowBg;
        pReq.emblem.color = nowColor;
        pReq.emblem.mark = nowMark;

        pReq.joinType = nowJoinType;
        pReq.minLv = nowMinLv;
        // Edit strips line breaks from the notice, while create sends it as typed.
        pReq.notice = nodes["GOContextInput"].transform.GetComponent<UIInput>().value.Replace("\n", string.Empty);
        
        Global.Data.Guild.EditInfo(pReq, RecvEditGuild);
    }

    private void RecvEditGuild(System.Exception error, AckBase pAck) {
        try {
            if(error != null) {
                throw error;
            }

            // The guild panel's title is refreshed only if that panel is open.
            if(Global.Manager.UI.Panel.IsActive(UI_PANEL.NEW_GUILD_PANEL)) {
                GameObject pObj = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.NEW_GUILD_PANEL);
                GuildPanel pPanel = pObj.GetComponent<GuildPanel>();

                pPanel.SetGulidTitle();
            }

            EndPanel();
        }
        catch(System.Exception e) {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(e.Message) });
        }
    }
}
