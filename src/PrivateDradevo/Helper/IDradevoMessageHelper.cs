/*
 * Covers push notification setup and sending. GetPushToken returns the token directly.
 * RequestRegisterPushToken, SetPushEnabled and SendToUser take a callbackID first, while the first
 * two setters take none.
 */
namespace PrivateDradevo.Helper
{
    /// <summary>
    /// DradevoMessageHelper Interface
    /// </summary>
    public interface IDradevoMessageHelper
    {
        void SetGCMSenderID(string gcmSenderID);
        
        void SetNotificationIconStyle(string smallIcon, string LargeIcon);
        
        string GetPushToken();
        
        void RequestRegisterPushToken(string callbackID, string userKey, string pushToken);
        
        void SetPushEnabled(string callbackID, bool isEnable);
        
        void SendToUser(string callbackID, string userKey, string title, string message);
    }
}
