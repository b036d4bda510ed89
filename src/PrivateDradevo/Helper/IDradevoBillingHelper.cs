/*
 * Describes billing operations. Every method except SetPromotionItems returns void and takes a
 * callbackID first. BuyItem has a shorter overload without the payload string and subscription
 * flag, and prices are passed as int.
 */
using System.Collections.Generic;
using Dradevo;
using static Dradevo.Common;
using PrivateDradevo.Callback;

namespace PrivateDradevo.Helper
{
    /// <summary>
    /// DradevoBillingHelper Interface
    /// </summary>
    public interface IDradevoBillingHelper
    {
        void Init(string callbackID);
        
        void QueryInventoryItemInfo(string callbackID, List<string> productIds);
        
        void BuyItem(string callbackID, string productId, int productPrice, string productName);

        void BuyItem(string callbackID, string productId, int productPrice, string productName, string devlopePayload, bool isSubscription);

        void RestoreItems(string callbackID);
        
        void SetPromotionItems(List<string> productIds);
        
        void GetPromotionItem(string callbackID);
    }
}
