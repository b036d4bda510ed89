/*
 * Holds three newbie mission calls: fetching the mission and its step map, claiming one step's
 * reward by index, and setting the mission day, which returns the mission. Only the reward request
 * takes a parameter, the index set by its constructor.
 */
namespace App.Net
{
    //==================================================================================
    // 뉴비 미션 리스트 가져오기
    //==================================================================================
    public class NewbieMissionList
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_get_newbie_mission_list";
			}
		}

		public class Ack : AckBase
		{
			/// <summary>
			/// These fields are spelled newbiMission and newbiMissionStep, while
			/// SetNewbieMissionDay.Ack uses newbieMission, so code reading both must match each
			/// spelling.
			/// </summary>
			public NewbieMission newbiMission;
            public NewbieMissionStepMap newbiMissionStep;
		}
	}

    /// <summary>
    /// 뉴비 미션 중 개별 미션 보상 받기
    /// </summary>
    public class NewbieMissionReward
    {
        public partial class Req : ReqBase
        {
            public int index;

            public Req(int param)
            {
                api = "_get_newbie_mission_reward";
                index = param;
            }
        }

        public class Ack : AckBase
        {
            public NewbieMissionStep newbie_mission_step;
        }
    }

    /// <summary>
    /// 뉴비 미션 배경 요일 체크
    /// </summary>
    public class SetNewbieMissionDay
    {
        public partial class Req : ReqBase
        {
            public Req()
            {
                api = "_set_newbie_mission_day";
            }
        }

        public class Ack : AckBase
        {
            public NewbieMission newbieMission;
        }
    }
}
