/*
 * Wraps social calls. Graph requests, app requests and sharing take a callbackID, while the other
 * methods take none. LogEvent's valueToSum is a nullable double, so an event can be logged with no
 * sum.
 */
using System.Collections.Generic;

namespace PrivateDradevo.Helper
{
    /// <summary>
    /// FacebookHelper Interface
    /// </summary>
    public interface IFacebookHelper
    {
        void SetIsDebugEnabled(bool enable);
        
        void ExecuteGraphRequest(string callbackID, string methodParameters);
        
        void AppRequest(string callbackID, string methodParameters);
        
        void Share(string callbackID, string shareLink);
        
        void ActivateApp(string appId);
        
        void LogEvent(string eventName, double? valueToSum, Dictionary<string, object> parameters);
        
        void LogPurchase(double purchaseAmount, string currency, Dictionary<string, object> parameters);
    }
}
