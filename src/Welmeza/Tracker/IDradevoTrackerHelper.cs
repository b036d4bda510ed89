/*
 * Declares the tracker operations: string getters for device data, setters for debug, live and log
 * server choices, and an Initialize call taking a game ID, market, auth type and game code. It
 * also declares void event methods that each report one kind of event. Several event methods take
 * exactly as many values as a group in DradevoTrackerGameInfo has keys, but their parameter order
 * does not follow the key numbering.
 */
using System.Collections.Generic;

namespace Welmeza.Tracker
{
    /// <summary>
    /// DradevoTrackerHelper Interface
    /// </summary>
    public interface IDradevoTrackerHelper
    {
        string GetDeviceOsVersion();

        string GetDeviceModel();
        
        string GetDeviceUDID();

        string GetDeviceADID();
        
        void SetIsDebug(bool isDebug);
        
        void SetIsLive(bool isLive);
        
        void SetLogServer(DRADEVO_TRACKER_LOG_SERVER serverID);
        
        void SetTrackerID(string trackerID);
        
        void SetGameBulidVersion(string gameBulidVersion);
        
        /// <summary>
        /// Takes market and auth type as DRADEVO_TRACKER_MARKET and DRADEVO_TRACKER_AUTH_TYPE; the
        /// latter has only DRADEVO.
        /// </summary>
        void Initialize(int gameID, DRADEVO_TRACKER_MARKET marketID, DRADEVO_TRACKER_AUTH_TYPE authTypeID, int gCode);
        
        /// <summary>
        /// Funnel steps without parameters; each start step has a matching end step, except
        /// InstallGame, InGame and the KPI call.
        /// </summary>
        void TrackerEventFunnelInstallGame();
        
        void TrackerEventFunnelInitializeStart();
        
        void TrackerEventFunnelDownloadStart();
        
        void TrackerEventFunnelDownloadEnd();
        
        void TrackerEventFunnelInitializeEnd();
        
        void TrackerEventFunnelPolicyStart();
        
        void TrackerEventFunnelPolicyEnd();
        
        void TrackerEventFunnelAuthStart();
        
        void TrackerEventFunnelAuthEnd();
        
        void TrackerEventFunnelInGame();
        
        void TrackerEventFunnelTutorialStart();
        
        void TrackerEventFunnelTutorialEnd();
        
        void TrackerEventFunnelKpi(int eventID, string eventName);
        
        void TrackerEventChangeUserInfo(int worldID,
                                        string gameServerID,
                                        int gameUserLevel,
                                        string authUserKey,
                                        string gameUserKey,
                                        string gameSubUserKey);

        /// <summary>
        /// Eight parameters, as many as the Payment keys, but pgID comes first while its key
        /// PayPgID is p8.
        /// </summary>
        void TrackerEventPay(int pgID,
                             string currencyCode,
                             string productCode,
                             string productName,
                             double price,
                             string orderID,
                             string productMainCategoryName,
                             string productSubCategoryName);

        /// <summary>
        /// Takes gameMoneyChangeValue before gameMoneyCategory, the reverse of keys g8 and g7.
        /// </summary>
        void TrackerEventGoods(int actionID,
                               string actionName,
                               int gameMoneyID,
                               string gameMoneyName,
                               int gameMoneyChangeValue,
                               string gameMoneyCategory,
                               string actionMainCategoryName,
                               string actionSubCategoryName);
        
        /// <summary>
        /// Seven parameters, one per Contents key; success is an int, not a bool.
        /// </summary>
        void TrackerEventContents(int contentID,
                               string contentName,
                               int contentSuccess,
                               int contentScore,
                               int contentPlayTime,
                               string contentMainCategoryName,
                               string contentSubCategoryName);

        void TrackerEventLevelUp(int userLevel);

        /// <summary>
        /// Nine parameters, matching the nine Item keys.
        /// </summary>
        void TrackerEventItem(int actionID,
                              string actionName,
                              int itemID,
                              string itemName,
                              int itemChangeValue,
                              string actionMainCategoryName,
                              string actionSubCategoryName,
                              string itemMainCategoryName,
                              string itemSubCategoryName);

        void TrackerEventInGame();

        void TrackerEventLogout();

        void TrackerEventGamePlayStart();

        void TrackerEventGamePlayEnd();
		
		/// <summary>
		/// Generic form taking a log ID, a sub-ID and a string-keyed map; the overload below adds a
		/// second map named extend.
		/// </summary>
		void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info);

		void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info, Dictionary<string, object> extend);
    }
}
