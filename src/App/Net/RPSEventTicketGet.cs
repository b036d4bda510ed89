/*
 * Two rock-paper-scissors event calls share the RPSEventTicket response field: one reads the
 * ticket, and the other sends a result and gets a ticket back.
 */
namespace App.Net
{
    /// <summary>
    /// 가위바위보 이벤트 티켓 정보 가져오기
    /// </summary>
    public class RPSEventTicketGet
    {
        public partial class Req : ReqBase
        {
            public Req()
            {
                api = "_get_rps_ticket";
            }
        }

        public class Ack : AckBase
        {
            public RPSEventTicket ticket;
        }
    }

    /// <summary>
    /// 가위바위보 티켓 획득
    /// </summary>
    public class RPSEventRewardSet
    {
        public partial class Req : ReqBase
        {
            /// <summary>
            /// The constructor does not set result, so the caller assigns it before sending.
            /// </summary>
            public int result;

            public Req()
            {
                api = "_rps_event_reward";
            }
        }

        public class Ack : AckBase
        {
            public RPSEventTicket ticket;
        }
    }
}
