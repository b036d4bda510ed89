/*
 * Gathers short string key constants in nested static classes, one class per group. Most groups
 * build each key from the group's initial letter plus a running number; for example, Goods runs
 * from g1 to g8. The group names match DRADEVO_TRACKER_LOG_SUB_ID values, except LEVEL_UP, which
 * has no class here. Being const strings, the values are copied into calling code at compile time,
 * so changing one needs those callers rebuilt.
 */
namespace Welmeza.Tracker
{
    public static class DradevoTrackerGameInfo
    {
        public static class Access
        {
            public const string AccessTypeID = "a1";
            public const string GameActivityTime = "a2";
        }

        public static class Contents
        {
            public const string GameContentID = "c1";
            public const string GameContentName = "c2";
            public const string GameContentSubCategoryName = "c3";
            public const string GameContentMainCategoryName = "c4";
            public const string GameContentSuccess = "c5";
            public const string GameContentScore = "c6";
            public const string GameContentPlayTime = "c7";
        }

        public static class Funnel
        {
            public const string EventID = "f1";
            public const string EventName = "f2";
        }

        /// <summary>
        /// Uses m1 to m3, the same three values as Medium below, rather than an f prefix, so a map
        /// keyed by both would merge these entries.
        /// </summary>
        public static class FunnelEventName
        {
            public const string Media = "m1";
            public const string Campaign = "m2";
            public const string IsSuccess = "m3";
        }

        /// <summary>
        /// Eight keys; GameMoneyChangeValue is g8 while GameMoneyCategory is g7.
        /// </summary>
        public static class Goods
        {
            public const string ActionID = "g1";
            public const string ActionName = "g2";
            public const string ActionSubCategoryName = "g3";
            public const string ActionMainCategoryName = "g4";
            public const string GameMoneyID = "g5";
            public const string GameMoneyName = "g6";
            public const string GameMoneyCategory = "g7";
            public const string GameMoneyChangeValue = "g8";
        }

        /// <summary>
        /// Item has nine keys, i1 to i9, the most of any group here.
        /// </summary>
        public static class Item
        {
            public const string ActionID = "i1";
            public const string ActionName = "i2";
            public const string ActionSubCategoryName = "i3";
            public const string ActionMainCategoryName = "i4";
            public const string GameItemID = "i5";
            public const string GameItemName = "i6";
            public const string GameItemSubCategoryName = "i7";
            public const string GameItemMainCategoryName = "i8";
            public const string GameItemChangeValue = "i9";
        }

        public static class Medium
        {
            public const string Media = "m1";
            public const string Campaign = "m2";
            public const string IsSuccess = "m3";
        }

        /// <summary>
        /// Eight keys, p1 to p8, ending with PayPgID.
        /// </summary>
        public static class Payment
        {
            public const string PayProductCode = "p1";
            public const string PayProductName = "p2";
            public const string PayProductSubCategoryName = "p3";
            public const string PayProductMainCategoryName = "p4";
            public const string PayCurrencyCode = "p5";
            public const string PayPrice = "p6";
            public const string PayOrderID = "p7";
            public const string PayPgID = "p8";
        }
    }
}
