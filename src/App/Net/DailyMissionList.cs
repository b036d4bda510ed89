namespace App.Net
{
    //==================================================================================
    // 데일리 미션 리스트 가져오기
    //==================================================================================
    public class DailyMissionList
    {
        public partial class Req : ReqBase
        {
            public Req()
            {
                api = "_get_daily_mission_list";
            }
        }

        /// <summary>
        /// The reply is split into a DailyMissionInfo and a DailyMissionMap of mission contents.
        /// </summary>
        public class Ack : AckBase
        {
            public DailyMissionInfo        daily_mission;
            public DailyMissionMap    daily_mission_contents;
        }
    }

    /// <summary>
    /// 데일리 미션 개별 미션 리워드 획득
    /// </summary>
    public class DailyMissionReward
    {
        public partial class Req : ReqBase
		{
            public int index;

			/// <summary>
			/// param is stored as index. The reply carries a single DailyMission, not the whole
			/// map.
			/// </summary>
			public Req(int param)
			{
				api = "_get_daily_mission_reward";
                index = param;
			}
		}

		public class Ack : AckBase
		{
            public DailyMission daily_mission_content;
		}
    }

    /// <summary>
    /// 데일리 미션 progress값 변화
    /// 
    /// !!주의!!
    /// <para>
    /// 해당 서비스는 주석내용을 보고 각별히 유의
    /// </para>
    /// </summary>
    public class DailyMissionProgress
    {
        public partial class Req : ReqBase
        {
            //'daily_mission' 테이블의 'Dailymission' 컬럼을 보면 carry at '<mission_class>.<mission_type>.<mission_target>'
            public int mission_type;      // <mission_class>.<'mission_target'>  
            public string addvalue;        // increment of value 

            /// <summary>
            /// The increment is sent as a string, not a number, so callers must format it
            /// themselves. param fills mission_type.
            /// </summary>
            public Req(int param, string value)
            {
                api = "_set_daily_mission_progress";
                mission_type = param;
                addvalue = value;
            }
        }

        public class Ack : AckBase
        {
        }
    }
        
    /// <summary>
    /// 일일 미션 보상 재설정
    /// </summary>
    public class RefreshDailyMission
    {
        public partial class Req : ReqBase
        {
            public int index;

            /// <summary>
            /// The request has the same shape as DailyMissionReward's. The reply also returns the
            /// Asset left after the refresh and both parts of the mission data.
            /// </summary>
            public Req(int param)
            {
                api = "_reflesh_daily_mission";
                index = param;
            }
        }

        public class Ack : AckBase
        {
            public Asset asset_remain;                      // 소비한 재화
            public DailyMissionInfo daily_mission;     // 변경된 보상정보 추가
            public DailyMissionMap daily_mission_contents;  // 변경된 보상 정보
        }
    }

    //==================================================================================
    // 일일 미션 시간주기 체크
    //==================================================================================
    public class DailyMissionTimeCheat
    {
        public partial class Req : ReqBase
        {
            public int mission_class;

            /// <summary>
            ///    mission_class - MissionClass class_index
            /// </summary>
            public Req(int param)
            {
                api = "_daily_mission_time_cheat";
                // mission_class is the only field sent, and the reply adds nothing beyond AckBase.
                mission_class = param;
            }
        }
        
        public class Ack : AckBase
        {
        }
    }
}
