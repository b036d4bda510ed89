/*
 * Declares what an analytics backend must provide: debug logging, app activation, custom events
 * and purchases.
 */
using System.Collections.Generic;

namespace PrivateDradevo.Helper
{
	public interface IFacebookAnalyticsHelper
	{
		void SetIsDebugEnabled(bool enable);
		void ActivateApp(string appId);
		void LogEvent(string eventName, double? valueToSum, Dictionary<string, object> parameters);
		void LogPurchase(double purchaseAmount, string currency, Dictionary<string, object> parameters);
	}	
}
