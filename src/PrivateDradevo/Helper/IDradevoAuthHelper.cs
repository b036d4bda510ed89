/*
 * Lists the authentication operations a helper must provide. Query members such as HasAccessToken,
 * GetAccessToken and GetCurrentAuthType return their answer directly. SetIgnoreEULA,
 * SetAuthProviders and SetCustomerServiceInfo return void and take no callback ID. Every other
 * member returns void and takes a callbackID string as its first parameter, the same kind of ID
 * that IResult exposes as CallbackId. Because these members return nothing, their outcome has to
 * be matched up by that ID rather than read from a return value.
 */
using Dradevo;
using static Dradevo.Auth;

namespace PrivateDradevo.Helper
{
    /// <summary>
    /// DradevoAuthHelper Interface
    /// </summary>
    public interface IDradevoAuthHelper
    {
        bool HasAccessToken();
        
        bool IsLoggedIn();
        
        bool IsAlreadyLogin();
        
        string GetAccessToken();
        
        string GetRefreshToken();
        
        bool IsGuestUser();
        
        /// <summary>
        /// Returns the auth type as a plain int, not as AuthType.
        /// </summary>
        int GetCurrentAuthType();
        
        void SetIgnoreEULA(bool ignoreEULA);
        
        /// <summary>
        /// Takes all providers as one JSON string rather than as typed values.
        /// </summary>
        void SetAuthProviders(string jsonData);
        
        void SetCustomerServiceInfo(string gameNickName, string gameServerName, string userFieldsJson);
        
        void ShowProfileByUI(string callbackID);
        
        void ShowCustomerServiceByUI(string callbackID, string gameNickName, string gameServerName, string userFieldsJson);
        
        /// <summary>
        /// The two Login overloads differ only in the extra snsAccessToken string;
        /// LinkServiceWithAuthType below has the same pair.
        /// </summary>
        void Login(string callbackID, AuthType authType);
        
        void Login(string callbackID, AuthType authType, string snsAccessToken);
        
        void LoginWithEmail(string callbackID, string email, string password);

        void LoginWithJoin(string callbackID, string email, string password);
        
        void LoginWithKakao(string callbackID, string kakaoAccessToken, string kakaoPlayerId);
        
        void LoginByUI(string callbackID, LoginUIType loginUIType);
        
        void LinkServiceWithAuthType(string callbackID, AuthType authType);
        
        void LinkServiceWithAuthType(string callbackID, AuthType authType, string snsAccessToken);
        
        void LinkServiceWithEmail(string callbackID, string email, string password);
        
        void LinkServiceWithGuestByUI(string callbackID);
        
        void Logout(string callbackID);
        
        void Withdraw(string callbackID);
        
        void ShowClickWrapByUI(string callbackID);
        
        void RequestMergeAccount(string callbackID, string userkey);
        
        void RequestVerifyAccount(string callbackID, AuthType authType);
        
        void ManagementEmailAccount(string callbackID, EmailOperationType operationType, string email, string password);
        
        void CheckExistChineseRealName(string callbackID);
        
        void AddChineseRealName(string callbackID, string realName, string idNumber);
        
        void ShowChineseRealNameAuthByUI(string callbackID);
        
        void UpdateProfileImage(string callbackID);
    }
}
