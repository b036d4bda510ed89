/*
 * Defines the ranking request and one response shape for each ranking kind. The request carries a
 * single integer type. Every response class derives from BaseAck, which adds type and retry to
 * AckBase. Each ranking response holds a ranker list of its own nested Summary class, created as
 * an empty list at construction. Summary fields differ by kind: guild candy maps, stage totals,
 * weapon or character power, three candy counts, or accumulated karma.
 */
using System.Collections.Generic;

namespace App.Net
{
    //==================================================================================
    // 그룹 시즌 랭킹 정보 요청
    //==================================================================================
    public partial class GetRank
    {
        public partial class Req : ReqBase
        {
            public int type;

            /// <summary>
            /// A call with no argument requests type 0.
            /// </summary>
            public Req(int param = 0)
            {
                api = "_get_rank";
                type = param;
            }
        }

        /// <summary>
        /// Shared base for every ranking response; type and retry are the only fields it adds, and
        /// each subclass below inherits them.
        /// </summary>
        public class BaseAck : AckBase
        {
            public int type;
            public int retry;
        }

        /// <summary>
        /// Guild candy ranking: mine holds the caller's own position, ranker lists guild summaries,
        /// and candy is a map of integer values keyed by string.
        /// </summary>
        public class CandyGuildAck : BaseAck
        {
            public int mine;
            public List<Summary> ranker = new List<Summary>();

            public StringMap<int> candy;

            public class Summary
            {
                public int ranking;

                public long gid;
                public string guildName;
                public Guild.Emblem guildEmblem;
                public int joinNum;

                public StringMap<int> candy;

				public int RANK_TIER;
				public int RANK_TIER_GROUP;
            }
        }

        /// <summary>
        /// Daily stage ranking: each Summary pairs user and guild details with MaxStage and
        /// SumStage.
        /// </summary>
        public class DailyStageAck : BaseAck
        {
            public List<Summary> ranker = new List<Summary>();

            public class Summary
            {
                public int idx;
                public int ranking;
                public string nick;		/** 유저 닉네임*/
                public int level;		/** 유저 레벨 */

                public string guildName;
                public Guild.Emblem guildEmblem;

                public int MaxStage;
                public int SumStage;

				public int RANK_TIER;
				public int RANK_TIER_GROUP;
            }
        }

        /// <summary>
        /// Weapon ranking: each Summary carries WeaponPower as an int, while FightPowerSet sends
        /// weaponPower as a string.
        /// </summary>
        public class WeaponScoreAck : BaseAck
        {
            public List<Summary> ranker = new List<Summary>();

            public class Summary
            {
                public int idx;
                public int ranking;
                public string nick;		/** 유저 닉네임*/
                public int level;		/** 유저 레벨 */

                public string guildName;
                public Guild.Emblem guildEmblem;

                public int WeaponPower;

				public int RANK_TIER;
				public int RANK_TIER_GROUP;
			}
        }
	
        /// <summary>
        /// Character ranking: each Summary carries CharacterPower as an int alongside user and
        /// guild details.
        /// </summary>
        public class CharacterScoreAck : BaseAck
        {
            public List<Summary> ranker = new List<Summary>();

            public class Summary
            {
                public int idx;
                public int ranking;
                public string nick;		/** 유저 닉네임*/
                public int level;		/** 유저 레벨 */

                public string guildName;
                public Guild.Emblem guildEmblem;

                public int CharacterPower;

				public int RANK_TIER;
				public int RANK_TIER_GROUP;

            }
        }
	
        /// <summary>
        /// User candy ranking: each Summary holds a UID, one Season value and three separate
        /// counts, Candy1 to Candy3, instead of the candy map used by CandyGuildAck.
        /// </summary>
        public class UserCandyScoreAck : BaseAck
        {
            public List<Summary> ranker = new List<Summary>();

            public class Summary
            {
                public int idx;
                public int ranking;

                // Base
                public long UID;
                public string nick;
                public int level;

                // Candy
                public int Season;
                public int Candy1, Candy2, Candy3;

                public string guildName;
                public Guild.Emblem guildEmblem;


                public int RANK_TIER;				// 그룹 정산시간에 데이터 확인용.
				public int RANK_TIER_GROUP;
            }
        }

        /// <summary>
        /// Guild candy score ranking: unlike the user entries, its Summary has a GID and a Count,
        /// and it has no rank tier fields.
        /// </summary>
        public class GuildCandyScoreAck : BaseAck
        {
            public List<Summary> ranker = new List<Summary>();

            public class Summary
            {
                public int idx;
                public int ranking;

                // Base
                public long GID;

                public string guildName;
                public Guild.Emblem guildEmblem;

                // Candy
                public int Season;
                public int Candy1, Candy2, Candy3;

                public int Count;
            }
        }
	
        /// <summary>
        /// Karma ranking: KarmaAccum is held as a string, not a number.
        /// </summary>
        public class KarmaAccountAck : BaseAck
		{
            public List<Summary> ranker = new List<Summary>();

            public class Summary
			{
                public int idx;
                public int ranking;
                public string nick;		/** 유저 닉네임*/
                public int level;		/** 유저 레벨 */
                public string KarmaAccum;
				public int RANK_TIER;
				public int RANK_TIER_GROUP;
				
            }
		}
	}
}
