/*
 * Runs the weapon transcendence panel, which switches between a main transcendence view and an
 * effect summary. The first Init after construction builds the title bar, creates the
 * WeaponTransEffect helper, wires the toggle buttons and fills the bottom description. Later Inits
 * only refresh the diamond count and the view. currentPanel records which view is visible, and
 * OnClickChangeTransPanelBtn flips it. The main view's WeaponTrans component is reinitialised
 * either directly or, when the stored transcendence date is not today, after a server data
 * refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using static Global;
using Core;
using Core.BigInt;
using App.Net;
using App.UI;
using App.Enum;
using Table;

namespace WeaponTrans
{
    public class WeaponTransPanel : TSBasePanel
    {
        private enum PANEL_TYPE
        {
            TRANS = 0,
            TRANSEFFECTDESC
        }

        private PANEL_TYPE currentPanel = PANEL_TYPE.TRANS;

        public GameObject contentMainGrp = null;
        public GameObject contentTransEffectGrp = null;
        public GameObject TransBottomDescGrp = null;

        public WeaponTrans WeaponTransReady = null;
        private WeaponTransEffect TransEffect = null;

        public Transform titleGrp = null;
        private Dictionary<string, UnityNode> titleNodes = null;

        /// <summary>
        /// Stays true from construction until the first Init finishes its one-time setup, so button
        /// handlers are registered only once.
        /// </summary>
        bool isStart = false;

        bool bIsTutorial = false;

        private Dictionary<string, UnityNode> descNodes = null;
        private List<string> transDesc = null;
        /// <summary>
        /// Position in transDesc, advanced by NextDesc and wrapped to 0 after the last key.
        /// </summary>
        private int transInfoDesc = 0;

        public WeaponTransPanel()
        {
            isStart = true;
            // Text keys whose localised strings are joined, one per line, into the bottom
            // description.
            transDesc = new List<string>()
			{
				"UI_TRANS_07",
				"UI_TRANS_08",
				"UI_TRANS_09",
			};

        }

        public override void Init(UI_PANEL panel, params object[] data)
        {
            base.Init(panel, data);

            // currentPanel is reset just before the switch, so every Init opens on the main
            // transcendence view even if the effect view was showing when the panel was closed.
            currentPanel = PANEL_TYPE.TRANS;

            if (isStart)
            {
                SetTitleSettingContent();
                isStart = false;
                TransEffect = new WeaponTransEffect();
                TransEffect.Init(contentTransEffectGrp);
                SetTransChangeBtn();
                SetInfoContent();
            }
            // Format "n0" adds group separators and no decimals, so 12345 shows as 12,345 in a
            // culture that uses commas.
            titleNodes["LBDiacost"].Label.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");

            switch (currentPanel)
            {
                case PANEL_TYPE.TRANS:
                    SetTrans();
                    break;
                case PANEL_TYPE.TRANSEFFECTDESC:
                    SetTransEffectInfo();
                    break;
            }
        }

        private void SetTitleSettingContent()
        {
            if (null == titleNodes)
            {
                titleNodes = Global.Manager.UI.Util.GetAllChild(titleGrp);
            }
            titleNodes["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_TRANS_01");

            UIEventListener.Get(titleNodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
            UIEventListener.Get(titleNodes["GOPlusBtnGrp"].GameObject).onClick = onClickDiaPlusBtn;
        }

        private void SetTrans()
        {
            if (contentMainGrp)
            {
                contentMainGrp.SetActive(true);

                System.DateTime now = Global.Utils.GlobalTime;
                // date holds seconds since the Unix epoch, and only the year, month and day are
                // compared with GlobalTime. A date from earlier today skips the refresh, and any
                // other day triggers it.
                System.DateTime transDate = new System.DateTime(1970, 1, 1).AddSeconds(Global.Data.User.Transcendence.date);
                bool isBasicTrans = false;
                if (now.Year == transDate.Year &&
                    now.Month == transDate.Month &&
                    now.Day == transDate.Day)
                {
                    isBasicTrans = true;
                }

                if (isBasicTrans == false)
                {
                    // The callback reinitialises WeaponTrans only on success. On error it shows a
                    // popup with the localised message and leaves the view as it was.
                    Global.Data.User.GetTrasnData(delegate (System.Exception ex, AckBase pAck)
                    {
                        if (null != ex)
                        {
                            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(ex.Message));
                            return;
                        }
                        contentMainGrp.GetComponent<WeaponTrans>().Init();
                    });
                }
                else
                {
                    contentMainGrp.GetComponent<WeaponTrans>().Init();
                }
            }

            if (contentTransEffectGrp)
            {
                contentTransEffectGrp.SetActive(false);
            }
        }
        private void SetTransEffectInfo()
        {
            if (contentMainGrp)
            {
                contentMainGrp.SetActive(false);
            }

            if (contentTransEffectGrp)
            {
                contentTransEffectGrp.SetActive(true);
            }

            // All grade text is rebuilt each time the effect view opens, so counts reflect the
            // current data.
            TransEffect.Init(contentTransEffectGrp);
        }

        private void SetTransChangeBtn()
        {
            Transform tMain = contentMainGrp.transform.Find("TransEffectBtnGrp");
            Transform tEffect = contentTransEffectGrp.transform.Find("TransBtnGrp");

            UILabel EffectBtnLabel = tMain.Find("LBTransEffectBtn").GetComponent<UILabel>();
            UILabel TransBtnLabel = tEffect.Find("LBTransBtn").GetComponent<UILabel>();

            EffectBtnLabel.text = Global.Manager.UI.Util.UIText("UI_TRANS_03");
            TransBtnLabel.text = Global.Manager.UI.Util.UIText("UI_TRANS_01");

            // Both buttons share one handler, which picks the target view from currentPanel rather
            // than from the button that was pressed.
            EventDelegate.Add(tMain.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickChangeTransPanelBtn));
            EventDelegate.Add(tEffect.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickChangeTransPanelBtn));
        }

        public void OnClickChangeTransPanelBtn()
        {
            switch (currentPanel)
            {
                case PANEL_TYPE.TRANS:
                    currentPanel = PANEL_TYPE.TRANSEFFECTDESC;
                    SetTransEffectInfo();
                    break;
                case PANEL_TYPE.TRANSEFFECTDESC:
                    currentPanel = PANEL_TYPE.TRANS;
                    SetTrans();
                    break;
            }
        }

        public void RepositWeaponTrans()
        {
            contentMainGrp.GetComponent<WeaponTrans>().Init();
            ResetDiaCost();
        }


        public void ResetDiaCost()
        {
            titleNodes["LBDiacost"].Label.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
        }

        public override void UpdateAsset(ASSET type)
        {
            base.UpdateAsset(type);

            // Only diamond changes touch this panel's label; the base class handles every asset
            // type first.
            if (type == ASSET.DIAMOND)
            {
                ResetDiaCost();
            }
        }
        public void onClickDiaPlusBtn(GameObject go)
        {
            // Before the shop opens on its money tab, sub-panels are closed, the skill shop is
            // cleared and a paused battle is resumed.
            Global.Manager.UI.Panel.CloseAllSubPanel();
            GameManager.Inst.ClearCharSkillShop();
            if (Global.Manager.Battle.Now.IsPause)
            {
                Global.Manager.Battle.Now.Resume();
            }
            App.Enum.ShopTap eMenu = App.Enum.ShopTap.MoneyTab;
            UI_PANEL ePanel = UI_PANEL.SHOP_PANEL;
            Global.Manager.UI.Panel.ShowPanel(ePanel, (int)eMenu);
        }

        private void SetInfoContent()
        {
            TransBottomDescGrp.gameObject.SetActive(true);
            if (null == descNodes)
            {
                descNodes = Global.Manager.UI.Util.GetAllChild(TransBottomDescGrp.transform);
                SetTransDesc();
            }
        }

        public void NextDesc()
        {
            // With three keys the index cycles 0, 1, 2, 0.
            if (++transInfoDesc >= transDesc.Count)
            {
                transInfoDesc = 0;
            }
            SetTransDesc();
        }

        private void SetTransDesc()
        {
            // Every key's text is joined with newlines, and the first line gets no leading break.
            string resultDesc = string.Empty;
            for (int i = 0; i < transDesc.Count; i++)
            {
                string strKey = transDesc[i];
                string strText = Global.Manager.UI.Util.UIText(strKey);
                if (i != 0)
                {
                    resultDesc += "\n";
                }
                resultDesc += strText;
            }
            descNodes["LBTransDesc"].Label.text = resultDesc;
        }

        public void AttachWeaponTransClose(GameObject goAttach)
        {
            // goAttach is parented under the close button's TutorialClose child, which is then
            // shown. bIsTutorial lets ClickCloseBtn hide it again.
            bIsTutorial = true;
            Global.Manager.UI.Util.SetChild(titleNodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject, goAttach, -1);
            titleNodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject.SetActive(true);
        }

        public override void ClickCloseBtn(GameObject go)
        {
            base.ClickCloseBtn(go);
            // The base close runs first in every case; only a close after a tutorial attach also
            // hides TutorialClose.
            if (bIsTutorial)
            {
                bIsTutorial = false;
                titleNodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject.SetActive(false);
            }
        }
    }
}
