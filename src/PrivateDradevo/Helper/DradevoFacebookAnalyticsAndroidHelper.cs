/*
 * Implements the analytics helper on Android by forwarding each call to static methods of a Java
 * plugin class reached through Unity's JNI bridge. Event and purchase calls are packed into one
 * JSON string and both go to the same native entry point, while activation is posted to the UI
 * thread.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrivateDradevo.Helper
{
	class DradevoFacebookAnalyticsAndroidHelper : DradevoAndroidHelper, IFacebookAnalyticsHelper 
	{
		private static readonly string NATIVE_CLASS_PACKAGE = "com.welmeza.platform.unity.plugin.FacebookAnalyticsPlugin";
		private static AndroidJavaClass _androidAnalyticsHelper;
		
		public DradevoFacebookAnalyticsAndroidHelper()
		{
		}
		
		/// <summary>
		/// Loads the Java class on first access and caches it in a static field, so every instance
		/// shares one handle.
		/// </summary>
		private static AndroidJavaClass AndroidAnalyticsHelper
		{
			get
			{
				if (_androidAnalyticsHelper == null)
				{
					_androidAnalyticsHelper = new AndroidJavaClass(NATIVE_CLASS_PACKAGE);	
				}
				return _androidAnalyticsHelper;
			}
		}
		
		public void SetIsDebugEnabled(bool enabled)
		{
			AndroidAnalyticsHelper.CallStatic("SetIsDebugEnabled", enabled);
		}

		public void ActivateApp(string appId)
		{
			// Activation is queued on the activity's UI thread through runOnUiThread instead of
			// running on the calling Unity thread, so this method can return before the native
			// call runs.
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable( () => {
				AndroidAnalyticsHelper.CallStatic("ActivateApp", appId);
			}));
		}
		
		public void LogEvent(string eventName, double? valueToSum, Dictionary<string, object> parameters)
		{
			DradevoMethodArguments args = new DradevoMethodArguments();
			// Events and purchases both reach the native LogAppEvent; the first key, logEvent here
			// versus logPurchase below, carries either the event name or the amount.
			args.AddString("logEvent", eventName);
			args.AddNullablePrimitive("valueToSum", valueToSum);
			args.AddDictionary("parameters", parameters);
			AndroidAnalyticsHelper.CallStatic("LogAppEvent", args.ToJsonString());
		}
		
		public void LogPurchase(double purchaseAmount, string currency, Dictionary<string, object> parameters)
		{
			DradevoMethodArguments args = new DradevoMethodArguments();
			args.AddPrimative("logPurchase", purchaseAmount);
			args.AddString("currency", currency);
			args.AddDictionary("parameters", parameters);
			AndroidAnalyticsHelper.CallStatic("LogAppEvent", args.ToJsonString());
		}
	}
}
