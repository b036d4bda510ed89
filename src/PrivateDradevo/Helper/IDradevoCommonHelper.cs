/*
 * Covers setup and device queries. Init takes the client secret key, a game code, a Market value
 * and a log level. SetNativeEventReceiver, RequestDradevoServiceURL, ShowWebviewByUI and
 * RequestPolicyURL take a callbackID, whereas the string getters, such as GetDeviceId and
 * GetDradevoLanguage, answer directly.
 */
using Dradevo;
using static Dradevo.Common;

namespace PrivateDradevo.Helper
{
    /// <summary>
    /// DradevoCommonHelper Interface
    /// </summary>
    public interface IDradevoCommonHelper
    {
        void Init(string clientSecretKey, int gameCode, Market market, int logLevel);
        
        void SetNativeEventReceiver(string callbackID);
        
        void RequestDradevoServiceURL(string callbackID, string branchURL);
        
        void SetDradevoLanguage(string languageCode);
        
        string GetDradevoLanguage();
        
        void SetIsOneStoreIapReleaseMode(bool isRelease);
        
        void ShowToast(string message);
        
        void ShowWebviewByUI(string callbackID, bool isEnableLoadingBar, string url);
        
        void RequestPolicyURL(string callbackID, string language);
        
        string GetDeviceMCC();
        
        string GetDeviceLanguage();
        
        string GetDeviceId();
        
        string GetDeviceModel();
        
        void SetChinaBuild(bool enable);
    }
}
