using System;
using System.Collections;
using System.Collections.Generic;
using PrivateDradevo.SimpleJSON;
using UnityEngine;

namespace Platform
{
    public class DradevoPlatform : Core.Utils.Singleton<DradevoPlatform>
    {
        private const string GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";

        public enum BRANCH
        {
            BUILD_QA = 0,
            BUILD_REVIEW,
            BUILD_LIVE,
        }

        public enum DradevoLoginState
        {
            DRADEVO_INIT = 0,
            DRADEVO_INIT_SUCCESS,
            DRADEVO_URGENT_NOTICE,
            DRADEVO_LOGIN,
            DRADEVO_LOGIN_SUCCESS,
            DRADEVO_LOGIN_FAIL,
            DRADEVO_LOADING,
            DRADEVO_START_GAME,
            DRADEVO_END
        }

        static private int BRANCH_VALUE = 0;
        public int permissionState = 0;
        public DradevoLoginState loginState = DradevoLoginState.DRADEVO_INIT;
        public bool trackerPauseEnable;
        private string dradevoKey = string.Empty;
        private bool setListener = false;
        private bool init = false;
        private List<string> bypassUserKey;
        private string urgentNoticeInfo = string.Empty;
        public bool urgentNotice = false;
        public bool urgentNoticePlatform = false;
        private bool isShowBanner = false;
        private bool m_bBilling = false;
        private int initTryCnt = 0;

        public void DradevoInitialize(bool bAutoInit = false)
        {
            loginState = DradevoLoginState.DRADEVO_INIT;

            string strLanguage;
            GetSystemLanguage(out strLanguage);

            Dradevo.Common.SetDradevoLanguage(strLanguage);

            if (init)
            {
                loginState = DradevoLoginState.DRADEVO_INIT_SUCCESS;
                return;
            }

            if (bAutoInit)
            {
                Dradevo.Common.InitWithEditor();
            }
            else
            {
                Dradevo.Common.Market market = Dradevo.Common.Market.GOOGLE;
                if (Application.platform == RuntimePlatform.Android)
                    market = Dradevo.Common.Market.GOOGLE;
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    market = Dradevo.Common.Market.APPLE_STORE;

                Dradevo.Common.Init(Dradevo.Settings.ClientSecretKey, Dradevo.Settings.GameCode, market, Dradevo.Settings.LogMode);

                SetAuthProviders();
            }

            if (!setListener)
                SetNativeEventReceiver();

            SetGCMSenderID(GCM_SENDER_ID);

            SetBranchValue();
            RequestDradevoService(BRANCH_VALUE);
        }

        void SetBranchValue() 
        {
            switch(GetBranch()) {
                case BRANCH.BUILD_QA:
                    BRANCH_VALUE = 0;
                    break;
                case BRANCH.BUILD_REVIEW:
                    BRANCH_VALUE = 1;
                    break;
                case BRANCH.BUILD_LIVE:
                    BRANCH_VALUE = 2;
                    break;
                default :
                    BRANCH_VALUE = 2;
                    break;
            }
        }

        public BRANCH GetBranch()
        {
            if(Global.Info.Branch == "dev_test" || Global.Info.Branch == "test"
            || Global.Info.Branch == "dev" || Global.Info.Branch == "qa"){
                return BRANCH.BUILD_QA;
            }
            else if(Global.Info.Branch == "ios_review"){
                return BRANCH.BUILD_REVIEW;
            }
            else if(Global.Info.Branch == "Live"){
                return BRANCH.BUILD_LIVE;
            }

            return BRANCH.BUILD_QA;
        }

        void SetAuthProviders()
        {
            List<PrivateDradevo.IAuthProvider> listProviders = new List<PrivateDradevo.IAuthProvider>();

            foreach (PrivateDradevo.IAuthProvider provider in Dradevo.Settings.AuthProviders)
            {
                if (provider.AuthTypeId == 0x5)
                    listProviders.Add(provider);

                if (provider.AuthTypeId == 0x4)
                    listProviders.Add(provider);
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Dradevo.Auth.AuthProviderGamecenter gamecenterProvider = new Dradevo.Auth.AuthProviderGamecenter();
                listProviders.Add(gamecenterProvider);
            }

            if (listProviders.Count == 0)
                Dradevo.Auth.SetAuthProviders(null);
            else
                Dradevo.Auth.SetAuthProviders(listProviders.ToArray());
        }

        string GetSystemLanguage(out string language)
        {
            // default value
            string value = "en";

            var pref = PlayerPrefs.GetString("language");
            if (pref == null) pref = Global.Info.Language;
            switch (pref)
            {
                case "KO":
                    value = "ko";
                    break;
                case "JP":
                    value = "ja";
                    break;
                case "CS":
                    value = "zh";
                    break;
                case "CT":
                    value = "zt";
                    break;
                default:
                    value = "en";
                    break;
            }

            language = value;

            return value;
        }

        void SetGCMSenderID(string senderID)
        {
            Dradevo.Message.SetGCMSenderID(senderID);
        }

        void RequestDradevoService(int ibranchValue)
        {
            string strRequestGbranchUrl = string.Empty;
            switch(ibranchValue)
            {
                case 0:
                    strRequestGbranchUrl = "http://branch-qa.example/gbranch";
                    break;
                case 1:
                    strRequestGbranchUrl = "https://branch-review.example";
                    break;
                case 2:
                    strRequestGbranchUrl = "https://branch.example";
                    break;
                case 3:
                    strRequestGbranchUrl = "https://branch.example";
                    break;
                default:
                    break;
            }

            Dradevo.Common.RequestDradevoServiceURL(strRequestGbranchUrl + "/branch/getzone", delegate (Dradevo.Result result, string data)
            {
                if (result.Success)
                {
                    loginState = DradevoLoginState.DRADEVO_INIT_SUCCESS;
                    init = true;
                }
                else
                {
                    Dradevo.Common.ShowToast("Dradevo Service fail");
                }
            });
        }

        public void SetNativeEventReceiver()
        {
            Dradevo.Common.SetNativeEventReceiver(delegate(string result)
            {
                JSONNode node = JSONNode.Parse(result);
                string eventName = (string)node["eventName"];
                string eventValue = (string)node["eventValue"];

                if (eventName.Equals("OnAppStoreInApp"))
                {
                }
                else if (eventName.Equals("OnPolicyStart"))
                {
                    Core.Utils.Singleton<DradevoTrackerPlatform>.Inst.FunnelPolicyStart();
                }
                else if (eventName.Equals("OnPolicyShow"))
                {
                    Core.Utils.Singleton<DradevoTrackerPlatform>.Inst.FunnelKpi(900000, "policy ui show");
                }
                else if (eventName.Equals("OnPolicyEnd"))
                {
                    Core.Utils.Singleton<DradevoTrackerPlatform>.Inst.FunnelPolicyEnd();
                }
                else if (eventName.Equals("OnAuthShow"))
                {
                    Core.Utils.Singleton<DradevoTrackerPlatform>.Inst.FunnelKpi(900001, "login ui show");
                }
            });
            setListener = true;
        }

        public void DradevoLogin()
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
            loginState = DradevoLoginState.DRADEVO_LOGIN;

            string strAuthType = "AUTO";
            if (HasAccessToken() == false)
            {
                strAuthType = "GOOGLE";

                Core.Utils.Singleton<DradevoTrackerPlatform>.Inst.FunnelKpi(900001, "login ui show");
            }

            Dradevo.Auth.Login(GetAuthType(strAuthType), LoginCallback);
        }

        public void DradevoLogin(string strAuthType)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
            loginState = DradevoLoginState.DRADEVO_LOGIN;
            Dradevo.Auth.Login(GetAuthType(strAuthType), LoginCallback);
        }

        public void DradevoLoginByUI(string strLoginUIType = "LOGIN_UI")
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
            loginState = DradevoLoginState.DRADEVO_LOGIN;
            Dradevo.Auth.LoginUIType eLoginUIType;
            if(strLoginUIType.Equals("NONE"))
                eLoginUIType = Dradevo.Auth.LoginUIType.AUTO_LOGIN;
            else if(strLoginUIType.Equals("LOGIN_UI"))
                eLoginUIType = Dradevo.Auth.LoginUIType.LOGIN_UI;
            else
                eLoginUIType = Dradevo.Auth.LoginUIType.LOGIN_UI;
            Dradevo.Auth.LoginByUI(eLoginUIType, LoginCallback);
        }

        void LoginCallback(Dradevo.Result result)
        {
            if (result.Success)
            {
                RequestProfile();
            }
            else
            {
                if (Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.CONNECTING_PANEL))
                {
                    var ConnectingPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
                    var BasePanel = ConnectingPanel.GetComponent<SubBasePanel>();
                    BasePanel.EndPanel();
                }
                
                if (result.ErrorCode != -501)
                {
                    string resultString = "";
                    resultString += "Dradevo Login Fail ";
                    if (result.ErrorCode != null)
                        resultString += result.ErrorCode;
                    resultString += " : " + result.ErrorMessage;
                    Dradevo.Common.ShowToast(resultString);
                }
            }
        }

        Dradevo.Auth.AuthType GetAuthType(string value)
        {
            if (value.Equals("GUEST"))
                return Dradevo.Auth.AuthType.GUEST;

            if (value.Equals("FACEBOOK"))
                return Dradevo.Auth.AuthType.FACEBOOK;

            if (value.Equals("GOOGLE"))
                return Dradevo.Auth.AuthType.GOOGLE;

            if (value.Equals("GAMECENTER"))
                return Dradevo.Auth.AuthType.GAMECENTER;

            return Dradevo.Auth.AuthType.AUTO_LOGIN;
        }

        private void RequestProfile()
        {
            Dradevo.User.RequestProfile(delegate(Dradevo.Result result)
            {
                if (result.Success)
                {
                    if (urgentNoticePlatform)
                    {
                        bool bExcept = false;
                        var strUserKey = Dradevo.User.LocalUser.UserKey.ToString();
                        for (int i = 0; i < bypassUserKey.Count; i++)
                        {
                            var item = bypassUserKey[i];
                            if (strUserKey.Equals(item))
                            {
                                bExcept = true;
                                break;
                            }
                        }

                        if (!bExcept)
                        {
                            ShowUrgentNoticePopup(urgentNoticeInfo);
                            if (Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.CONNECTING_PANEL))
                            {
                                var ConnectingPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
                                var BasePanel = ConnectingPanel.GetComponent<SubBasePanel>();
                                BasePanel.EndPanel();
                            }

                            return;
                        }
                    }

                    loginState = DradevoLoginState.DRADEVO_LOGIN_SUCCESS;

                    Dradevo.User.JLocalUser user = Dradevo.User.LocalUser;
                    dradevoKey = user.UserKey.ToString();

                    if(Global.Manager.UI.Panel.IsActivePanel(App.Enum.UI_PANEL.LOGIN_PANEL) != default(App.Enum.UI_PANEL))
                    {
                        GameObject loginPanel = Global.Manager.UI.Panel.GetPanel(App.Enum.UI_PANEL.LOGIN_PANEL);
                        if (loginPanel != null)
                        {
                            loginPanel.GetComponent<LogInPanel>().EndPanel();
                            loginPanel.SetActive(false);
                        }
                    }

                    BillingInitialize();
                }
                else
                {
                    int errorCode = (int) result.ErrorCode;
                    string errMsg = result.ErrorMessage;
                    Dradevo.Common.ShowToast("Dradevo Login Fail" + errorCode + " : " + errMsg);
                }
                if (Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.CONNECTING_PANEL))
                {
                    var ConnectingPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
                    var BasePanel = ConnectingPanel.GetComponent<SubBasePanel>();
                    BasePanel.EndPanel();
                }
            });
        }
        
        public void LinkFacebook()
        {
            Dradevo.Auth.LinkServiceWithAuthType(Dradevo.Auth.AuthType.FACEBOOK, linkServiceCallback);
        }

        public void LinkGoogle()
        {
            Dradevo.Auth.LinkServiceWithAuthType(Dradevo.Auth.AuthType.GOOGLE, linkServiceCallback);
        }

        void linkServiceCallback(Dradevo.Result result)
        {
            if (result.Success)
            {
                Dradevo.User.RequestProfile(delegate(Dradevo.Result requestProfileResult)
                {
                    if (requestProfileResult.Success)
                    {
                        dradevoKey = Core.Utils.Singleton<DradevoPlatform>.Inst.GetUserKey();
                    }
                    else
                    {
                        Dradevo.Common.ShowToast("GetProfile failed!\nError Code : " + requestProfileResult.ErrorCode +
                                                "\nError Message : " +
                                                requestProfileResult.ErrorMessage);
                    }
                });
                return;
            }
            else
            {
                if (result.ErrorCode == -121)
                {
                }
                else if (result.ErrorCode == -122)
                {
                }
            }
        }

        public void Logout(System.Action<Dradevo.Result> callback)
        {
            Dradevo.Auth.Logout(callback);
        }

        public void ShowProfileByUI()
        {
            Dradevo.Auth.ShowProfileByUI(delegate(Dradevo.Result result, Dradevo.Auth.ProfileUIState profileUIState, string extraData)
            {
                if (result.Success)
                {
                    switch (profileUIState)
                    {
                        case Dradevo.Auth.ProfileUIState.CLOSED:
                            break;
                        case Dradevo.Auth.ProfileUIState.DUPLICATE_ACCOUNT:
                            ShowCustomServiceByUI();
                            break;
                        case Dradevo.Auth.ProfileUIState.WITHDRAW:
                            Withdraw();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    Dradevo.Common.ShowToast(result.ErrorCode + " : " + result.ErrorMessage);
                }
            });
        }

        void Withdraw()
        {
            //  탈퇴 처리 요청 로그
            Global.GLog_DradevoWithDraw(dradevoKey);
            ClearApp();
        }
        
        public void ClearApp()
        {
            Core.Utils.Singleton<DradevoPlatform>.Inst.loginState = DradevoLoginState.DRADEVO_INIT;
            Global.Manager.Battle.Now._restart = true;
            Core.Utils.Singleton<DradevoPlatform>.Inst.trackerPauseEnable = false;

            Global.Manager.Battle.Scenario.Pause();
            Global.Manager.Battle.Scenario.StopInit();

            // 유닛 삭제
            Global.Manager.Battle.Scenario.StopNPCSpanwCoroutine();
            Global.Manager.Battle.Scenario.RemoveAll();
            Global.Manager.Battle.Scenario.ClearCoroutine();
            Global.Manager.Battle.Scenario.SyncForGolds(true);

            // 기존 데이터 삭제
            Global.Data.User.Clear();
            Global.Data.Guild.Clear();
            
            Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Clear();
            Global.Manager.UI.Data.UnitClear();
            Global.Manager.UI.Data.WeaponClear();
            Global.Manager.UI.Data.BuffShopClear();
            Global.Manager.UI.Data.GuildChat.chatList.Clear();
            Global.Manager.UI.Data.IAPInfoClear();
            
            GameManager.Inst.Map.ClearData();
            GameManager.Inst.StopSound();
            Global.Manager.Resource.ClearAudioMap();

            //database clear
            Core.Utils.Singleton<Table.Manager>.Instance.Clear();
            Global.Pool.Reset();

            Global.Manager.UI.Panel.LoadScene("Logo", false);
            Global.Manager.UI.Data.ClearStatsUnitInfo();
        }

        public bool HasAccessToken()
        {
            return Dradevo.Auth.HasAccessToken();
        }

        public string GetUserKey()
        {
            return Dradevo.User.LocalUser.UserKey.ToString();
        }

        public string GetJDID()
        {
            return Dradevo.Common.GetDeviceId();
        }

        public void ShowCustomServiceByUI()
        {
            string userCode = Global.Data.User.Nick;
            string title = string.Empty;
            string tags = string.Empty;
            
            Dradevo.Auth.ShowCustomerServiceByUI(userCode, title, tags, delegate(Dradevo.Result result)
            {
                if (result.Success)
                {
                }
                else
                {
                    int errorCode = (int) result.ErrorCode;
                    string errorMessage = result.ErrorMessage;
                }
            });
        }

        public bool m_bBillingInit
        {
            get
            {
                return m_bBilling;
            }
        }

        public void BillingInitialize()
        {
            initTryCnt ++;
            Dradevo.Billing.Init(delegate(Dradevo.Result result)
            {
                if (result.Success)
                {
                    m_bBilling = true;
                    initTryCnt = 0;
                }
                else
                {
                    if (result.ErrorCode == 3)
                    {
                        string strMsg;
                        if (Global.Info.Language == "KO")
                        {
                            strMsg = Global.Manager.Resource.PreLoadStringDic["BillingInitFail"].ko_string;
                        } 
                        else if (Global.Info.Language == "JP")
                        {
                            strMsg = Global.Manager.Resource.PreLoadStringDic["BillingInitFail"].jp_string;
                        }
                        else if (Global.Info.Language == "CS")
                        {
                            strMsg = Global.Manager.Resource.PreLoadStringDic["BillingInitFail"].cs_string;
                        }
                        else if (Global.Info.Language == "CT")
                        {
                            strMsg = Global.Manager.Resource.PreLoadStringDic["BillingInitFail"].ct_string;
                        }
                        else
                        {
                            strMsg = Global.Manager.Resource.PreLoadStringDic["BillingInitFail"].en_string;
                        }
                        Dradevo.Common.ShowToast(strMsg);
                    }
                    else
                    {
                        if (result.ErrorCode == 10)
                        {
                            string strMsg;
                            if (Global.Info.Language == "KO")
                            {
                                strMsg = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].ko_string;
                            } 
                            else if (Global.Info.Language == "JP")
                            {
                                strMsg = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].jp_string;
                            }
                            else if (Global.Info.Language == "CS")
                            {
                                strMsg = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].cs_string;
                            }
                            else if (Global.Info.Language == "CT")
                            {
                                strMsg = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].ct_string;
                            }
                            else
                            {
                                strMsg = Global.Manager.Resource.PreLoadStringDic["NetworkFail"].en_string;
                            }
                            Dradevo.Common.ShowToast(strMsg);
                        }
                        else if (initTryCnt < 4)
                        {
                            BillingInitialize();
                        }
                        else
                        {
                            Dradevo.Common.ShowToast("Dradevo Billing init Fail " + result.ErrorCode + " : " + result.ErrorMessage);
                        }
                    }
                }
            });
        }

        public void RestoreItems(System.Action<Dradevo.Result, List<string>> callback)
        {
            Dradevo.Billing.RestoreItems(callback);
        }

        public void QueryInventory(string strItem, System.Action<Dradevo.Result, List<Dradevo.Billing.DradevoInAppItem>> callback)
        {
            List<string> list = new List<string>();
            list.Add(strItem);

            Dradevo.Billing.QueryInventory(list, callback);
        }

        public void QueryInventory(List<string> productID, System.Action<Dradevo.Result, List<Dradevo.Billing.DradevoInAppItem>> callback)
        {
            Dradevo.Billing.QueryInventory(productID, callback);
        }

        public void QueryInventoryAllItem(System.Action<Dradevo.Result, List<Dradevo.Billing.DradevoInAppItem>> callback)
        {
            List<string> list = new List<string>();

            var enumerator = Core.Utils.Singleton<Table.Manager>.Inst.Data.pBilling.Items.GetEnumerator();
            while(enumerator.MoveNext())
            {
                var item = enumerator.Current.Value;

                // 튜토리얼 제외
                if (item.ProductID < 183) 
                    continue;
                
                var productCode = GetStoreProductCode(item);
                if (productCode == string.Empty)
                    continue;

                list.Add(productCode);
            }

            Dradevo.Billing.QueryInventory(list, callback);
        }

        public void QueryInventoryAndBuy(string strItem, System.Action<Dradevo.Result, string> callback)
        {
            List<string> list = new List<string>();
            list.Add(strItem);

            Dradevo.Billing.QueryInventory(list, delegate (Dradevo.Result result, List<Dradevo.Billing.DradevoInAppItem> inAppItems) {
                if (result.Success)
                {
                    for (int i = 0; i < inAppItems.Count; i++)
                    {
                        Dradevo.Billing.DradevoInAppItem item = inAppItems[i];
                        BuyItem(item, callback);
                    }
                }
                else
                {
                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                        Global.Manager.UI.Util.UIText("UI_ETC_140"), result.ErrorMessage + " (ErrorCode : " + result.ErrorCode + ")"
                    });
                }
            });
        }

        void BuyItem(Dradevo.Billing.DradevoInAppItem item, System.Action<Dradevo.Result, string> callback)
        {
            int iPrice = 0;
            Dradevo.Billing.BuyItem(item.ProductId, iPrice, item.Title, callback);
        }

        void BuyItemCallback(Dradevo.Result result, string paymentKey)
        {
            if (result.Success)
            {
                Dradevo.Common.ShowToast("Dradevo Billing BuyItem Success");
            }
            else
            {
                Dradevo.Common.ShowToast(result.ErrorCode + " : " + result.ErrorMessage);
            }
        }

        public string GetStoreProductCode(Table.Sheet.Billing.Item item)
        {
            string code = item.ProductCode;

            code = item.Google;

            return code;
        }

        public int FindProductID(string productCode)
        {
            var enumerator = Core.Utils.Singleton<Table.Manager>.Inst.Data.pBilling.Items.GetEnumerator();
            while(enumerator.MoveNext())
            {
                var item = enumerator.Current.Value;   
                
                if(item.Google.Equals(productCode))
                {
                    return item.ProductID;
                }
            }

            return -1;
        }

        public bool CheckBillingInitialize()
        {
            if (!Core.Utils.Singleton<DradevoPlatform>.Inst.m_bBillingInit)
            {
                string strMessage;
                
                if (Global.Info.Language == "KO")
                {
                    strMessage = Global.Manager.Resource.PreLoadStringDic["BillingBuyFail"].ko_string;
                }
                else if (Global.Info.Language == "JP")
                {
                    strMessage = Global.Manager.Resource.PreLoadStringDic["BillingBuyFail"].jp_string;
                }
                else if (Global.Info.Language == "CS")
                {
                    strMessage = Global.Manager.Resource.PreLoadStringDic["BillingBuyFail"].cs_string;
                }
                else if (Global.Info.Language == "CT")
                {
                    strMessage = Global.Manager.Resource.PreLoadStringDic["BillingBuyFail"].ct_string;
                }
                else
                {
                    strMessage = Global.Manager.Resource.PreLoadStringDic["BillingBuyFail"].en_string;
                }
                
                Dradevo.Common.ShowToast(strMessage);
                return false;
            }                   
            
            return true;
        }

        public void ShowPermissionSnackBarAndRequest(string strPermission, bool bIsOptionalPermission = false)
        {
#if UNITY_IOS
            return;
#endif
            Dradevo.AndroidPermission.ShowPermissionSnack(strPermission, bIsOptionalPermission, delegate(Dradevo.Result result, Dradevo.AndroidPermission.DradevoPermissionResult permissionResult)
            {
                if(result.Success)
                {
                    RequestPermission(strPermission);
                }
                else
                {
                    System.Nullable<int> iErrorCode = result.ErrorCode;
                    string strErrMsg= result.ErrorMessage;
                    if(iErrorCode.Value.Equals(-603))
                    {
                    }
                    else if(iErrorCode.Value.Equals(-605))
                    {
                    }
                }
            });
        }

        public bool IsPermissionGranted(string strPermission)
        {
#if UNITY_IOS
            return false;
#endif
            bool bIsGranted = Dradevo.AndroidPermission.IsPermissionGranted(strPermission);
            return bIsGranted;
        }

        public void RequestPermission(string strPermission)
        {
#if UNITY_IOS
            return;
#endif
            Dradevo.AndroidPermission.RequestPermission(strPermission, delegate(Dradevo.Result result, Dradevo.AndroidPermission.DradevoPermissionResult permissionResult)
            {
                if(result.Success)
                {
                    if(permissionResult.PermissionStatus == Dradevo.AndroidPermission.DradevoPermissionStatus.USER_ALLOWED)
                    {
                        permissionState = 2;
                    }
                    else
                    {
                        permissionState = 0;
                    }
                }
                else
                {
                    System.Nullable<int> iErrorCode = result.ErrorCode;
                    string strErrMsg= result.ErrorMessage;
                    if(iErrorCode.Value.Equals(-603))
                    {
                    }
                    else if(iErrorCode.Value.Equals(-604))
                    {
                    }
                }
            });
        }

        public void SendPostMessage(string url, Dictionary<string, string> parameters, System.Action<Dradevo.Result, string> callback)
        {
            PostRequestWithCoroutine(url, parameters, callback);
        }

        void PostRequestWithCoroutine(string url, Dictionary<string, string> parameters, System.Action<Dradevo.Result, string> callback)
        {
            GameManager.Inst.StartCoroutine(PostRequest(url, parameters, callback));
        }

        IEnumerator PostRequest(string url, Dictionary<string, string> parameters, System.Action<Dradevo.Result, string> callback)
        {
            string param = string.Empty;
            foreach (var tempParameter in parameters)
            {
                param += tempParameter.Key + "=" + tempParameter.Value + "&";
            }

            param = param.Substring(0, param.Length - 1);

            UnityEngine.Networking.UnityWebRequest request = new UnityEngine.Networking.UnityWebRequest(url, "POST");
            request.uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(param));
            request.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
            request.SetRequestHeader("Content-type", "application/x-www-form-urlencoded");
            
            yield return request.SendWebRequest();
            
            if(request.isNetworkError)
            {
            }
            else
            {
                if (request.responseCode == 200)
                {
                    string json = request.downloadHandler.text;

                    var parse = JSONNode.Parse(json);
                    if (parse["status"].AsInt == 1)
                    {
                        callback(new Dradevo.Result(true, null, null), parse["result"].ToString());
                    }
                    else
                    {
                        callback(new Dradevo.Result(parse["error"]), null);
                    }
                }
            }
        }

        public void SendGetMessage(string url, Dictionary<string, string> parameters, System.Action<Dradevo.Result, string> callback)
        {
            GetRequestWithCoroutine(url, parameters, callback);
        }

        void GetRequestWithCoroutine(string url, Dictionary<string, string> parameters, System.Action<Dradevo.Result, string> callback)
        {
            GameManager.Inst.StartCoroutine(GetRequest(url, parameters, callback));
        }

        IEnumerator GetRequest(string url, Dictionary<string, string> parameters, System.Action<Dradevo.Result, string> callback)
        {
            string param = string.Empty;
            foreach (var tempParameter in parameters)
            {
                param += tempParameter.Key + "=" + tempParameter.Value + "&";
            }

            if (param.Length > 0)
                param = param.Substring(0, param.Length - 1);

            if (!param.Equals(string.Empty))
                url += "?" + param;

            UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Get(url);
            yield return request.SendWebRequest();

            if (request.isNetworkError || request.isHttpError)
            {
            }
            else
            {
                if (request.responseCode == 200)
                {
                    string json = request.downloadHandler.text; 

                    var parse = JSONNode.Parse(json);
                    if (parse["status"].AsInt == 1)
                    {
                        callback(new Dradevo.Result(true, null, null), parse["result"].ToString());
                    }
                    else
                    {
                        callback(new Dradevo.Result(parse["error"]), null);
                    }
                }
            }
        }
        
        private string GetJSONString(string source, string key)
        {
            JSONNode node =  JSONNode.Parse(source);
            return node[key].ToString().Replace("\"", string.Empty).Replace(@"\r\n", "\n");
        }

        public void GetUrgentNotice()
        {
            urgentNotice = false;

            string strLanguage;
            GetSystemLanguage(out strLanguage);

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("gcode", Dradevo.Settings.GameCode.ToString());
            parameters.Add("lan", strLanguage);
            parameters.Add("mcc", Dradevo.Common.GetDeviceMCC());

            SendGetMessage(Dradevo.Common.GetSystemServiceURL() + "/urgent-notice/info", parameters, GetUrgentNoticeCallback);
        }

#region URGENT_NOTICE_SETTING
        void GetUrgentNoticeCallback(Dradevo.Result resultGet, string data)
        {
            if (resultGet.Success)
            {
                var infoCheck = JSONNode.Parse(data)["dradevo_check"].ToString();
                var info = JSONNode.Parse(data)["info"].ToString();
                
                string strFlag = GetJSONString(infoCheck, "flag");
                string strByPassUserKey = GetJSONString(infoCheck, "bypass_userkey");

                if (strFlag.Equals("1"))
                {
                    ShowUrgentNoticePopup(info);
                    return;
                }

                if (strByPassUserKey == null || strByPassUserKey == string.Empty)
                {
                    ShowUrgentNoticePopup(info);
                    return;
                }
                else
                {
                    bypassUserKey = new List<string>(strByPassUserKey.Split(','));
                }

                string strPlatform = GetJSONString(info, "platform");
                int iPlatform = GetApplicationPlatform();
                
                if(strPlatform.Equals("0")) // IOS, Google, MyIl
                {
                    urgentNoticePlatform = true;
                }
                else
                {
                    UrgentNoticePlatformCheck(System.Int32.Parse(strPlatform), iPlatform);
                }

                urgentNoticeInfo = info;
                urgentNotice = true;
            }
            else
            {
                if (resultGet.ErrorCode == -700)
                {
                    bypassUserKey = null;
                    urgentNotice = true;
                    urgentNoticePlatform = false;
                }
                else
                {
                    Global.Manager.UI.Panel.ShowUrgentNotice(null,
                        resultGet.ErrorCode + " : " + resultGet.ErrorMessage);
                }
            }
        }

        int GetApplicationPlatform()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Application.identifier == "com.welmeza.gazua")
                    return 1; // Google
                else if (Application.identifier == "com.welmeza.gazuask")
                    return 5; // MiPlatform
                else
                    return 1;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        void UrgentNoticePlatformCheck(int noticePlatform, int curPlatform)
        {
            if(curPlatform == noticePlatform)
            {
                urgentNoticePlatform = true;
            }
            else
            {
                urgentNoticePlatform = false;
            }
        }

        void ShowUrgentNoticePopup(string info)
        {
            string strTitle = GetJSONString(info, "title");
            string strContent = GetJSONString(info, "content");
            string strStartTime = GetJSONString(info, "start_date");
            string strEndTime = GetJSONString(info, "end_date");
            
            DateTime dateStart = Global.Utils.ToLocalTime(long.Parse(strStartTime));
            DateTime dateEnd = Global.Utils.ToLocalTime(long.Parse(strEndTime));
            
            strContent += "\n(" + dateStart.ToString("yyyy-MM-dd HH:mm") + " ~ " + dateEnd.ToString("yyyy-MM-dd HH:mm") + ")";
            
            Global.Manager.UI.Panel.ShowUrgentNotice(strTitle, strContent);
        }
#endregion

        public void ShowWebviewByUI(string url, System.Action<Dradevo.Result> callback = null, bool isEnableLoadingBar = true)
        {
            Dradevo.Common.ShowWebviewByUI(isEnableLoadingBar, url, callback);
        }

        string GetParamUrl(string url, Dictionary<string, string> parameters)
        {
            string param = string.Empty;
            foreach (var tempParameter in parameters)
            {
                param += tempParameter.Key + "=" + tempParameter.Value + "&";
            }

            if (param.Length > 0)
                param = param.Substring(0, param.Length - 1);

            if (!param.Equals(string.Empty))
                url += "?" + param;

            return url;
        }


        public void ShowImageNotice(bool showForce = false)
        {
            int ingameNoti = (int)Core.Utils.Singleton<TableConst>.Instance.INGAME_NOTI;
            if (ingameNoti != 1)
            {
                return;
            }

            SetShowBanner();

            string url = string.Empty;

            switch (GetBranch())
            {
            case BRANCH.BUILD_QA:
                url = "http://qa-ingameweb.example/ingame/banner";
                break;
            case BRANCH.BUILD_REVIEW:
            case BRANCH.BUILD_LIVE:
                url = "http://ingameweb.example/ingame/banner";
                break;
            default:
                url = "http://ingameweb.example/ingame/banner";
                break;
            }


            string strLanguage;
            GetSystemLanguage(out strLanguage);

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("gcode", Dradevo.Settings.GameCode.ToString());
            parameters.Add("lan", strLanguage);
            parameters.Add("mcc", Dradevo.Common.GetDeviceMCC());
            parameters.Add("ip", Network.player.ipAddress);
            parameters.Add("platform", GetApplicationPlatform().ToString());

            string paramUrl = GetParamUrl(url, parameters);

            if (showForce || CheckIsShowImageNotice() == false)
            {
                ShowWebviewByUI(paramUrl, delegate(Dradevo.Result result) {
                }, true);

                ImageNoticeView = Global.Utils.Secs().ToString();
                isShowBanner = true;
            }
        }

        public string ImageNoticeView
        {
            get
            {
                return PlayerPrefs.GetString("ShowImageNotice", string.Empty);
            }

            private set
            {
                PlayerPrefs.SetString("ShowImageNotice", value);
                PlayerPrefs.Save();
            }
        }

        public bool CheckIsShowImageNotice()
        {
            if (isShowBanner == true)
                return true;

            if(ImageNoticeView == string.Empty)
            {
                ImageNoticeView = Global.Utils.Secs().ToString();
                return false;
            }

            DateTime dbTime = new DateTime(1970, 1, 1).AddSeconds(long.Parse(ImageNoticeView));
            DateTime crTime = new DateTime(1970, 1, 1).AddSeconds(Global.Utils.Secs());
            
            bool bIsShow = (crTime.Year == dbTime.Year && crTime.Month == dbTime.Month && crTime.Day == dbTime.Day) ? true : false;

            return bIsShow;
        }

        private void SetShowBanner()
        {
            if (isShowBanner == true || ImageNoticeView == string.Empty)
                return;

            DateTime dbTime = new DateTime(1970, 1, 1).AddSeconds(long.Parse(ImageNoticeView));
            DateTime crTime = new DateTime(1970, 1, 1).AddSeconds(Global.Utils.Secs());
            
            if(crTime.Year == dbTime.Year && crTime.Month == dbTime.Month && crTime.Day == dbTime.Day)
            {
                isShowBanner = true;
            }
        }

        public void SetPushEnable(bool isEnable, System.Action<Dradevo.Result> callback = null)
        {
            if(callback != null)
            {
                Dradevo.Message.SetPushEnabled(isEnable, callback);
            }
            else
                Dradevo.Message.SetPushEnabled(isEnable, delegate(Dradevo.Result result)
                                                        {
                                                            if (result.Success) {
                                                            }
                                                            else {
                                                                int errorCode = (int) result.ErrorCode;
                                                                string errorMessage = result.ErrorMessage;
                                                            }
                                                        });
        }
    }
}
