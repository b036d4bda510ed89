using System.Collections.Generic;
using PrivateDradevo.Helper;
using UnityEngine;

namespace Dradevo
{
	/// <summary>
	/// Static facade for Facebook app events. Every call goes to a single helper that is created on
	/// first use, and that helper is always the Android one.
	/// </summary>
	public static class FacebookAnalytics
	{
		/// <summary>
		/// Event names passed unchanged to the native plugin. Changing a value changes which event
		/// gets recorded.
		/// </summary>
		public static class FBAppEventName
		{ 
			public const string AchievedLevel = "fb_mobile_level_achieved";
			public const string ActivatedApp = "fb_mobile_activate_app";
			public const string AddedPaymentInfo = "fb_mobile_add_payment_info";
			public const string AddedToCart = "fb_mobile_add_to_cart";
			public const string AddedToWishlist = "fb_mobile_add_to_wishlist";
			public const string CompletedRegistration = "fb_mobile_complete_registration";
			public const string CompletedTutorial = "fb_mobile_tutorial_completion";
			public const string InitiatedCheckout = "fb_mobile_initiated_checkout";
			public const string Purchased = "fb_mobile_purchase";
			public const string Rated = "fb_mobile_rate";
			public const string Searched = "fb_mobile_search";
			public const string SpentCredits = "fb_mobile_spent_credits";
			public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
			public const string ViewedContent = "fb_mobile_content_view";
		}
		
		/// <summary>
		/// Keys for the parameters dictionary accepted by LogEvent and LogPurchase.
		/// </summary>
		public static class FBAppEventParameterName
		{
			public const string ContentID = "fb_content_id";
			public const string ContentType = "fb_content_type";
			public const string Currency = "fb_currency";
			public const string Description = "fb_description";
			public const string Level = "fb_level";
			public const string MaxRatingValue = "fb_max_rating_value";
			public const string NumItems = "fb_num_items";
			public const string PaymentInfoAvailable = "fb_payment_info_available";
			public const string RegistrationMethod = "fb_registration_method";
			public const string SearchString = "fb_search_string";
			public const string Success = "fb_success";
		}

		private static IFacebookAnalyticsHelper _analyticsHelper = null;
		private static IFacebookAnalyticsHelper AnalyticsHelper
		{
			get
			{
				// Created on the first call; every later call reuses the same instance.
				if (_analyticsHelper == null)
				{
					_analyticsHelper = new DradevoFacebookAnalyticsAndroidHelper();
				}
				return _analyticsHelper;
			}
		}
		
		/// <summary>
		/// Facebook Analytics 플러그인의 Log 표시 활성화 / 비활성화
		/// </summary>
		/// <param name="enable"></param>
		public static void SetIsDebugEnabled(bool enable)
		{
			AnalyticsHelper.SetIsDebugEnabled(enable);
		}

		/// <summary>
		/// FB SDK 활성화 API. (사용자가 FB App 을 한 번 호출시 호출 됨 - 중복해서 호출 하지 말것)
		/// <br/>일반적으로 앱 시작 시 호출함.
		/// </summary>
		/// <param name="facebookAppID">FB Analytics 에서 부여받은 App ID</param>
		public static void ActivateApp(string facebookAppID)
		{
			// Nothing here stops a second call, so callers must keep to calling this once, usually
			// at app start.
			AnalyticsHelper.ActivateApp(facebookAppID);
		}
		
		/// <summary>
		/// 지정된 이벤트에 대한 FB 로그 입력.
		/// </summary>
		/// <param name="eventName">Event name to log.</param>
		public static void LogEvent(string eventName)
		{
			// Null for both means no value and no parameters are sent. Every overload ends in the
			// three-argument form.
			LogEvent(eventName, null, null);
		}
		
		/// <summary>
		/// 지정된 이벤트에 대한 FB 로그 입력.
		/// - 포함 항목으로 로그 항목 추가
		/// </summary>
		/// <param name="eventName">Event name to log.</param>
		/// <param name="valueToSum">This value will be part of the event log.</param>
		public static void LogEvent(string eventName, double valueToSum)
		{
			// The double converts implicitly to double?, so this reaches the same path with the
			// value set.
			LogEvent(eventName, valueToSum, null);
		}
		
		/// <summary>
		/// 지정된 이벤트에 대한 FB 로그 입력.
		/// - 이벤트에 추가 파라미터를 설정
		/// </summary>
		/// <param name="eventName">Event name to log.</param>
		/// <param name="parameters">Additional parameters, see FBAppEventParameterName.(FB Analytics 지정 파라미터 1개 이상)</param>
		public static void LogEvent(string eventName, Dictionary<string, object> parameters)
		{
			LogEvent(eventName, null, parameters);
		}
		
		/// <summary>
		/// 지정된 이벤트에 대한 FB 로그 입력.
		/// - 포함 항목으로 로그 항목 추가
		/// - 이벤트에 추가 파라미터를 설정
		/// </summary>
		/// <param name="eventName">Event name to log.</param>
		/// <param name="valueToSum">This value will be part of the event log.</param>
		/// <param name="parameters">Additional parameters, see FBAppEventParameterName.(FB Analytics 지정 파라미터 1개 이상)</param>
		public static void LogEvent(string eventName, double? valueToSum, Dictionary<string, object> parameters)
		{
			AnalyticsHelper.LogEvent(eventName, valueToSum, parameters);
		}
		
		//----------------------------------------------------------------------------
		
		/// <summary>
		/// 지정된 구매 이벤트에 대한 FB 로그 입력.
		/// </summary>
		/// <param name="purchaseAmount">Amount of purchase, in the currency specified by the 'currency' parameter.</param>
		/// <param name="currency">Currency specifique, this specified currency will be used for the purchase.</param>
		public static void LogPurchase(double purchaseAmount, string currency)
		{
			// Null parameters sends the purchase with only its amount and currency.
			LogPurchase(purchaseAmount, currency, null);
		}
		
		/// <summary>
		/// 지정된 구매 이벤트에 대한 FB 로그 입력.
		/// - 이벤트에 추가 파라미터를 설정
		/// </summary>
		/// <param name="purchaseAmount">Amount of purchase, in the currency specified by the 'currency' parameter.</param>
		/// <param name="currency">Currency specifique, this specified currency will be used for the purchase.</param>
		/// <param name="parameters">Additional parameters, see FBAppEventParameterName.(FB Analytics 지정 파라미터 1개 이상)</param>
		public static void LogPurchase(double purchaseAmount, string currency, Dictionary<string, object> parameters)
		{
			AnalyticsHelper.LogPurchase(purchaseAmount, currency, parameters);
		}
	}
}
