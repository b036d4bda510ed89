/*
 * Groups the golden pig event calls. They read the event with its reward map, read the join state
 * and index with remaining assets, and claim the reward at an index. Two cheat requests either
 * send an integer value or take no input. Each class pairs a Req that sets its api name with an
 * Ack, and both cheat responses have no fields.
 */
namespace App.Net
{
    //==================================================================================
    // 황금돼지 가자미 현재 상태값
    //==================================================================================
    public class GoldenPigEventGet
    {
        public partial class Req : ReqBase
        {
            public Req()
            {
                api = "_get_goldenpig_event";
            }
        }

        public class Ack : AckBase
        {
            public GoldenPigEventInfo goldenpig_event_info;
            public GoldenPigEventRewardMap goldenpig_event_rewardinfo;
        }
    }

    //==================================================================================
    // 황금돼지 가자미 현재 상태값
    //==================================================================================
    public class GoldenPigEventInfoGet
    {
        public partial class Req : ReqBase
        {
            public Req()
            {
                api = "_get_goldenpig_event_info";
            }
        }

        /// <summary>
        /// The event state response: joinstate and index come back together with the remaining
        /// assets.
        /// </summary>
        public class Ack : AckBase
        {
            public int joinstate;
            public int index;
            public Asset remain;
        }
    }

    /// <summary>
    /// Claims the event reward at the index given to the constructor; the response returns an
    /// index, buycount, rewardarmbox and the remaining assets.
    /// </summary>
    public class GoldenPigEventRewardGet
    {
        public partial class Req : ReqBase
        {
            public int index;
            public Req(int param)
            {
                api = "_get_goldenpig_event_reward";
                index = param;
            }
        }

        public class Ack : AckBase
        {
            public int index;
            public int buycount;
            public int rewardarmbox;
            public Asset remain;
        }
    }

    /// <summary>
    /// Cheat request sending the one integer value passed to its constructor.
    /// </summary>
    public class GoldenPigEventAssetCheat
    {
        public partial class Req : ReqBase
        {
            public int value;

            public Req(int param)
            {
                api = "_cheat_goldenpig_event_asset";
                value = param;
            }
        }

        public class Ack : AckBase
        {
           
        }
    }

    /// <summary>
    /// Cheat request on the event buy count; it takes no parameters.
    /// </summary>
    public class GoldenPigEventBuyCountCheat
    {
        public partial class Req : ReqBase
        {
            public Req()
            {
                api = "_cheat_goldenpig_event_buycount";
            }
        }

        public class Ack : AckBase
        {

        }
    }
}
