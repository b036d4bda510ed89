/*
 * Keeps the client's leaderboard data for several ranking kinds and fetches it in two ways. The
 * Get*Top methods build a URL from Global.Info.S3, Global.Info.Branch and a date or season, and
 * GetTopRanking downloads a zlib-compressed JSON file, keeping each decoded result in topRankMap
 * until its ttl passes. The Set* methods push a GetRank.Req through ApiTrans, and the matching
 * Ack* handler decodes the reply, stores retry in iRefreshMaxMin, stamps that kind's refresh time,
 * fills a 101-slot summary list and files a name-to-ranking map under GlobalTime's yyMMdd key. The
 * Get*TopRanker getters serve that map, or start a Set* call and return null, so callers must ask
 * again after the reply arrives. All request kinds share the pending callback field onFunRecv and
 * the refresh window iRefreshMaxMin.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using static Global;

using Core.Utils;

using App.Net;
using static App.Net.RankTopList;

/////////////////////////////////////////////////////////////////////////////////////////////////////
namespace App.Data
{
    /// <summary>
    /// Each ranking kind owns its own list, date-keyed map and refresh time, while iRefreshMaxMin
    /// and onFunRecv are shared by all of them. Data arrives only through callbacks, so right after
    /// any Set* call the map for that kind is empty until its reply is handled.
    /// </summary>
    public class Ranking
    {
        /// <summary>
        /// Selects which refresh timestamp GetRefrshTime returns. The explicit numbers let an int
        /// be cast to this type, and a cast value outside 0 to 8 falls to the default arm there.
        /// </summary>
        public enum TYPE
        {

            USER_CANDY = 0,
            GUILD_CANDY = 1,
            USER_STAGE = 2,
            WEAPON_SCORE = 3,
            CHARACTER_SCORE = 4,
            GROUP_USER_STAGE = 5,
            GROUP_WEAPON_SCORE = 6,
            GROUP_CHARACTER_SCORE = 7,
            GROUP_KAMRA = 8
        }

        /// <summary>
        /// Decoded file downloads from GetTopRanking, keyed by the URL without its version query.
        /// Values are stored as object and cast to RankTopList.BaseAck on the next lookup, so a T
        /// that does not derive from BaseAck makes that cast throw, and GetTopRanking's catch
        /// reports it to onRecv.
        /// </summary>
        private readonly Dictionary<string, object> topRankMap = new Dictionary<string, object>();

        /// <summary>
        /// Minutes a cached ApiTrans map stays fresh, copied from the retry field of whichever Ack*
        /// handler ran last. One kind's reply therefore changes the window for every kind, and a
        /// value of 0 turns the time-based refresh off in every getter.
        /// </summary>
        private int iRefreshMaxMin;
        /// <summary>
        /// Time of the last successful Ack* for each kind, compared against iRefreshMaxMin by the
        /// getters and returned by GetRefrshTime. Each holds the default DateTime value until its
        /// first successful reply.
        /// </summary>
        private DateTime dtRefreshStageTime = new DateTime();
        private DateTime dtRefreshWeaponTime = new DateTime();
        private DateTime dtRefreshCharacterTime = new DateTime();

        private DateTime dtRefreshUserCandyTime = new DateTime();
        private DateTime dtRefreshGuildCandyTime = new DateTime();

        private DateTime dtRefreshGroupStageTime = new DateTime();
        private DateTime dtRefreshGroupWeaponTime = new DateTime();
        private DateTime dtRefreshGroupCharacterTime = new DateTime();

        private DateTime dtRefreshGroupKarmaTime = new DateTime();

        /// <summary>
        /// Completion callback: on success error is null and ack is the decoded object, on failure
        /// ack is null. The empty-body path of GetTopRanking passes a freshly constructed T with no
        /// error.
        /// </summary>
        public delegate void OnRecv(Exception error, object ack = null);

        /// <summary>
        /// Single slot for the callback of an ApiTrans request. Every Set* writes it before
        /// pushing, and the reply lambda writes the same request's onRecv again just before its
        /// Ack* runs, so a Set* of another kind issued in between does not redirect this reply. The
        /// Ack* handler sets it back to null after calling it.
        /// </summary>
        private Ranking.OnRecv onFunRecv;

        // 캔디 랭킹
        private Dictionary<string, StringMap<int>> UserCandyRankMap = new Dictionary<string, StringMap<int>>();
        /// <summary>
        /// Candy user summaries by slot. AckUserCandyRankList pads it once to 101 null slots and
        /// overwrites from slot 0 on each reply, so slots past the newest reply's length keep older
        /// entries or null.
        /// </summary>
        private List<GetRank.UserCandyScoreAck.Summary> newUserCandyRanks = new List<GetRank.UserCandyScoreAck.Summary>();

        /// <summary>
        /// Per-day maps of guild name to ranking. SetGuildCandyScoreTop clears the whole
        /// dictionary, so today's key exists only between a successful reply and the next Set call.
        /// </summary>
        private Dictionary<string, StringMap<int>> GuildCandyRankMap = new Dictionary<string, StringMap<int>>();
        private List<GetRank.GuildCandyScoreAck.Summary> newGuildCandyRanks = new List<GetRank.GuildCandyScoreAck.Summary>();

        // 스테이지 랭킹
        private List<DailyStageAck.Summary> stageRanks = new List<DailyStageAck.Summary>();
        /// <summary>
        /// Stage summaries from the ApiTrans reply. stageRanks is a separate list of
        /// RankTopList.DailyStageAck, reached through the using static directive, and is filled
        /// only by the file download in GetStageTop.
        /// </summary>
        private List<GetRank.DailyStageAck.Summary> newstageRanks = new List<GetRank.DailyStageAck.Summary>();
        /// <summary>
        /// Shared by both stage paths: AckRankList files its map under today's key, while
        /// GetStageTop files the downloaded map under the previous day's string it used in the URL.
        /// </summary>
        private Dictionary<string, StringMap<int>> stageRankMap = new Dictionary<string, StringMap<int>>();

        // 무기 스코어
        private List<WeaponScoreAck.Summary> weaponScoreRanks = new List<WeaponScoreAck.Summary>();
        private List<GetRank.WeaponScoreAck.Summary> newweaponScoreRanks = new List<GetRank.WeaponScoreAck.Summary>();
        private Dictionary<string, StringMap<int>> weaponScoreRankMap = new Dictionary<string, StringMap<int>>();

        // 캐릭터 스코어
        private List<CharacterScoreAck.Summary> characterScoreRanks = new List<CharacterScoreAck.Summary>();
        private List<GetRank.CharacterScoreAck.Summary> newcharacterScoreRanks = new List<GetRank.CharacterScoreAck.Summary>();
        private Dictionary<string, StringMap<int>> characterScoreRankMap = new Dictionary<string, StringMap<int>>();


        // 그룹 스테이지 랭킹 정보
        private List<GetRank.DailyStageAck.Summary> newGroupstageRanks = new List<GetRank.DailyStageAck.Summary>();
        /// <summary>
        /// Group lists and maps are kept apart from the personal ones; ClearGroupRankInfo clears
        /// this map, the two group score maps and the karma map, but leaves their lists and refresh
        /// times as they are.
        /// </summary>
        private Dictionary<string, StringMap<int>> stageGroupRankMap = new Dictionary<string, StringMap<int>>();
        private List<GetRank.WeaponScoreAck.Summary> newGroupweaponScoreRanks = new List<GetRank.WeaponScoreAck.Summary>();
        private Dictionary<string, StringMap<int>> weaponGroupScoreRankMap = new Dictionary<string, StringMap<int>>();
        private List<GetRank.CharacterScoreAck.Summary> newGroupcharacterScoreRanks = new List<GetRank.CharacterScoreAck.Summary>();
        private Dictionary<string, StringMap<int>> characterGroupScoreRankMap = new Dictionary<string, StringMap<int>>();

        // 카르마 어카운트
        private List<GetRank.KarmaAccountAck.Summary> karmaAccountRanks = new List<GetRank.KarmaAccountAck.Summary>();
        /// <summary>
        /// Holds only rankers whose KarmaAccum is not the string "0"; karmaAccountRanks keeps the
        /// same filtered entries packed from slot 0.
        /// </summary>
        private Dictionary<string, StringMap<int>> karmaAcountRankMap = new Dictionary<string, StringMap<int>>();

        //////////////////////////////////////////////////////////////////////////////////////////

        public Ranking()
        {

        }

        /// <summary>
        /// Returns the shared window last written by any Ack* handler, not a value for one ranking
        /// kind.
        /// </summary>
        public int GetRefrshMaxMin()
        {
            return iRefreshMaxMin;
        }

        /// <summary>
        /// Each declared TYPE has its own arm, so the default arm returning the stage time is
        /// reached only for values cast from outside the declared range.
        /// </summary>
        public DateTime GetRefrshTime(Ranking.TYPE type)
        {
            return type switch
            {
                Ranking.TYPE.USER_STAGE => dtRefreshStageTime,
                Ranking.TYPE.WEAPON_SCORE => dtRefreshWeaponTime,
                Ranking.TYPE.CHARACTER_SCORE => dtRefreshCharacterTime,

                Ranking.TYPE.USER_CANDY => dtRefreshUserCandyTime,
                Ranking.TYPE.GUILD_CANDY => dtRefreshGuildCandyTime,

                Ranking.TYPE.GROUP_USER_STAGE => dtRefreshGroupStageTime,
                Ranking.TYPE.GROUP_WEAPON_SCORE => dtRefreshGroupWeaponTime,
                Ranking.TYPE.GROUP_CHARACTER_SCORE => dtRefreshGroupCharacterTime,
                Ranking.TYPE.GROUP_KAMRA => dtRefreshGroupKarmaTime,

                _ => dtRefreshStageTime
            };
        }

        /// <summary>
        /// 그룹 랭킹 정보 초기화 (반장 권한 넘길때 사용)
        /// </summary>
        public void ClearGroupRankInfo()
        {
            // 그룹 캐릭터 스코어 정보 
            ClearGroupCharacterScore();

            // 그룹 스테이지 랭킹 정보
            ClearGroupStageData();

            // 그룹 무기 스코어
            ClearGroupWeaponScore();

            // 카르마 어카운트
            ClearKarmaAccount();
        }

        /// <summary>
        /// Builds a pvp file URL from the yyMMdd of ToLocalTime plus league and group, then passes
        /// the result straight to onRecv through GetTopRanking without filling any list or map in
        /// this class. Unlike the stage, weapon and character downloads, it uses the current day
        /// rather than GlobalTime minus one day.
        /// </summary>
        public void GetPvPTop(int league, int group, Ranking.OnRecv onRecv)
        {
            try
            {
                DateTime now = Global.Utils.ToLocalTime();
                string pdt_part = string.Format("{0:yyMMdd}", now);
                // For league 3 and group 7 the file name ends in pvp.rank.<yyMMdd>.3.7, so every
                // league, group and day gets its own topRankMap entry.
                string url = string.Format("{0}/{1}/rank/pvp/pvp.rank.{2}.{3}.{4}", Global.Info.S3, Global.Info.Branch, pdt_part, league, group);
                AppLogger.Debug(url);
                GetTopRanking<App.Net.RankTopList.PvPAck>(url, onRecv);
            }
            catch (Exception e)
            {
                // Any exception while building the URL or starting the download reaches the caller
                // here with a null ack.
                onRecv(e);
            }
        }

        /// <summary>
        /// 캔디 유저 랭킹 정보 가져오기
        /// </summary>
        /// <param name="onRecv"></param>
        public void GetCandyUserTop(Ranking.OnRecv onRecv)
        {
            try
            {
                // The file is named by the current guild season idx rather than a date, so the
                // cached download is reused across days until its ttl runs out, and a season
                // change yields a new URL and a fresh download.
                string url = string.Format("{0}/{1}/rank/candy/candy.rank.user.{2}", Global.Info.S3, Global.Info.Branch, Global.Data.Guild.Season.idx);
                AppLogger.Debug(url);
                GetTopRanking<CandyUserAck>(url, onRecv);
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        /// <summary>
        /// 캔디 길드 랭킹 정보 가져오기
        /// </summary>
        /// <param name="onRecv"></param>
        public void GetCandyGuildTop(Ranking.OnRecv onRecv)
        {
            try
            {
                // Differs from the user file only in the guild segment; both candy downloads share
                // the season index.
                string url = string.Format("{0}/{1}/rank/candy/candy.rank.guild.{2}", Global.Info.S3, Global.Info.Branch, Global.Data.Guild.Season.idx);
                AppLogger.Debug(url);
                GetTopRanking<CandyGuildAck>(url, onRecv);
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }
        #region 캔디 유저 랭킹

        /// <summary>
        /// Returns the live list rather than a copy, so callers see its slots change when the next
        /// reply is handled and must expect null slots.
        /// </summary>
        public List<GetRank.UserCandyScoreAck.Summary> newUserCandyRankList
        {
            get { return newUserCandyRanks; }
        }

        /// <summary>
        /// Returns today's nick-to-ranking map, or null after starting a request; data reaches the
        /// caller only on a later call, after AckUserCandyRankList has stored it. The day key
        /// follows GlobalTime, so the first call after the date changes finds no map and refetches.
        /// </summary>
        public StringMap<int> GetUserCandyTopRanker(Ranking.OnRecv onRecv = null)
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // An absent key covers first use, a new day, and the gap after a Set call cleared the
            // map but before its reply; each of these sends one more request.
            if (!this.UserCandyRankMap.ContainsKey(pdt_part))
            {
                SetUserCandyScoreTop(onRecv);
                return null;
            }

            // retry 가 0이 아니면서(캐쉬 사용을 안하고)
            // 순위 정보가 한번도 얻어진 적이 있는 상황에서(없음이 아니라는 뜻)
            // 업데이트 한 시간이 retry 시간을 넘어갔다면 리프레시!!!!
            if (iRefreshMaxMin != 0 && newUserCandyRanks.Count > 0)
            {
                DateTime nowTime = Global.Utils.GlobalTime;
                // Example: with retry 10 and a refresh at 12:00:00, CheckTime is 12:10:00; a call
                // at 12:10:01 refetches, while one at exactly 12:10:00 still gets the cache
                // because the test is strictly greater.
                DateTime CheckTime = dtRefreshUserCandyTime.AddMinutes(iRefreshMaxMin);

                if (nowTime > CheckTime)
                {
                    // The refetch clears UserCandyRankMap first, so until its reply arrives every
                    // call takes the absent-key branch above instead of this one.
                    SetUserCandyScoreTop(onRecv);
                    return null;
                }
            }

            // 갱신
            return UserCandyRankMap[pdt_part];
        }

        /// <summary>
        /// Returns the signed-in user's ranking looked up by Global.Data.User.Nick, or 0 when the
        /// user is not loaded, the data is not in yet, or the nick is not listed; 0 thus means both
        /// unranked and unknown.
        /// </summary>
        public int GetMyUserCandyRank()
        {
            if (!Global.Data.User.IsLoaded)
            {
                return 0;
            }

            StringMap<int> ranker = GetUserCandyTopRanker();
            if (ranker == null)
            {
                // GetUserCandyTopRanker already sent a request with no callback when it returned
                // null; this sends another with an empty callback, so two replies may arrive and
                // the later one overwrites the map.
                SetUserCandyScoreTop((Exception err, object rankAck) =>
                {
                });

                return 0;
            }

            if (!ranker.ContainsKey(Global.Data.User.Nick))
            {
                return 0;
            }

            return ranker[Global.Data.User.Nick];
        }

        /// <summary>
        /// Looks up any nick in today's map; when the getter returns null it has also started a
        /// fetch, and the result is 0 just as for an unlisted nick.
        /// </summary>
        public int GetUserCandyScoreRank(string nick)
        {
            StringMap<int> ranker = GetUserCandyTopRanker();

            int rank = 0;
            if (ranker != null && ranker.ContainsKey(nick))
            {
                rank = ranker[nick];
            }

            return rank;
        }

        /// <summary>
        /// Clears the cached map before sending, so readers see no map until the reply;
        /// newUserCandyRanks is not touched and keeps the previous entries meanwhile.
        /// </summary>
        public void SetUserCandyScoreTop(Ranking.OnRecv onRecv = null)
        {
            ClearUserCandyScoreData();

            // Written here and again inside the reply lambda: another Set* may overwrite this
            // shared field before the reply, and the lambda restores this call's onRecv just
            // before the handler reads it.
            onFunRecv = onRecv;
            Singleton<ApiTrans>.Inst.Push(new GetRank.Req(GetRank.Req.e_Type.USER_CANDY_SCORE),
                    (string result, string reply, ReqBase req) => { onFunRecv = onRecv; this.AckUserCandyRankList(result, reply, req); });
        }

        private void ClearUserCandyScoreData()
        {
            UserCandyRankMap.Clear();
        }

        /// <summary>
        /// Only a result of exactly "success" is processed; any other value returns without calling
        /// or clearing onFunRecv. The map is filed under GlobalTime's yyMMdd at reply time, so a
        /// reply handled after the date changes is stored under the new day.
        /// </summary>
        public void AckUserCandyRankList(string result, string reply, ReqBase req)
        {
            try
            {
                if (result == "success")
                {
                    // Runs only when result is already "success"; any exception it raises goes to
                    // the catch below like a decode failure.
                    Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                    // 랭킹리스트 셋팅
                    GetRank.UserCandyScoreAck ackUser = NJson.Decode<GetRank.UserCandyScoreAck>(reply);

                    // Overwrites the window shared with every other ranking kind, so the last
                    // reply of any kind sets how long all ApiTrans caches stay fresh.
                    iRefreshMaxMin = ackUser.retry;

                    DateTime now = Global.Utils.GlobalTime;
                    // Stamped before the list is filled, so a reply whose loop later throws still
                    // counts as a refresh for the retry window.
                    dtRefreshUserCandyTime = now;

                    string pdt_part = string.Format("{0:yyMMdd}", now);

                    // The list is padded only once, to 101 null slots (0 through 100 inclusive),
                    // and later replies reuse them. A ranker list longer than 101 makes the write
                    // to slot 101 throw, which reaches the catch before this reply's map is
                    // stored.
                    if (newUserCandyRanks.Count <= 0)
                    {
                        for (int i = 0; i <= 100; i++)
                        {
                            newUserCandyRanks.Add(null);
                        }
                    }

                    if (ackUser != null)
                    {
                        StringMap<int> rankMap = new StringMap<int>();
                        for (int i = 0; i < ackUser.ranker.Count; ++i)
                        {
                            GetRank.UserCandyScoreAck.Summary sumUser = ackUser.ranker[i];
                            // idx records the position in the reply, so a summary read from the
                            // list carries its own slot number.
                            ackUser.ranker[i].idx = i;

                            // Keyed by nick, so a nick listed twice keeps the later ranking; the
                            // value is the server's ranking field, not the position i.
                            rankMap[sumUser.nick] = sumUser.ranking;
                            newUserCandyRanks[i] = sumUser;
                        }

                        // Stored only after the loop completes, so a failed loop leaves today
                        // without a map and the next getter call fetches again.
                        UserCandyRankMap[pdt_part] = rankMap;
                    }

                    // If the callback itself throws, the field is still set and the catch calls it
                    // a second time, with that exception.
                    if (onFunRecv != null)
                    {
                        onFunRecv(null, ackUser);
                        onFunRecv = null;
                    }
                }
            }
            catch (Exception exsg)
            {
                // Decode, slot and callback failures go to the pending callback with a null ack,
                // then are logged through AppLogger.OnException.
                if (onFunRecv != null)
                {
                    onFunRecv(exsg, null);
                    onFunRecv = null;
                }

                AppLogger.OnException(exsg);
            }
        }

        /// <summary>
        /// 현재 갖고 있는 순위 정보 갯수를 리턴한다.
        /// </summary>
        public int GetUserCandyScoreRankCount()
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Indexes today's key directly, so it throws KeyNotFoundException unless a reply has
            // stored today's map and no Set call has cleared it since; it counts distinct nicks,
            // not the 101 list slots.
            return this.UserCandyRankMap[pdt_part].Count;
        }

        public GetRank.UserCandyScoreAck.Summary GetUserCandyScoreRankInfoByIndex(int nIndex)
        {
            // Once any reply has arrived, slots 0 to 100 pass this check, but a slot past the
            // latest reply's length holds null or an entry from an older reply.
            if (newUserCandyRanks == null || newUserCandyRanks.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return newUserCandyRanks[nIndex];
        }

        #endregion

        #region 캔디 길드 랭킹

        public List<GetRank.GuildCandyScoreAck.Summary> newGuildCandyRankList
        {
            get { return newGuildCandyRanks; }
        }

        /// <summary>
        /// Same flow as the user candy getter, but its map is keyed by guildName and its freshness
        /// uses dtRefreshGuildCandyTime with the shared iRefreshMaxMin.
        /// </summary>
        public StringMap<int> GetGuildCandyTopRanker(Ranking.OnRecv onRecv = null)
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            if (!this.GuildCandyRankMap.ContainsKey(pdt_part))
            {
                SetGuildCandyScoreTop(onRecv);
                return null;
            }

            // retry 가 0이 아니면서(캐쉬 사용을 안하고)
            // 순위 정보가 한번도 얻어진 적이 있는 상황에서(없음이 아니라는 뜻)
            // 업데이트 한 시간이 retry 시간을 넘어갔다면 리프레시!!!!
            if (iRefreshMaxMin != 0 && newGuildCandyRanks.Count > 0)
            {
                DateTime nowTime = Global.Utils.GlobalTime;
                // Example: if a later reply of another kind set retry to 0, this check is skipped
                // and the cached guild map is served until the day changes or a Set call clears
                // it.
                DateTime CheckTime = dtRefreshGuildCandyTime.AddMinutes(iRefreshMaxMin);

                if (nowTime > CheckTime)
                {
                    SetGuildCandyScoreTop(onRecv);
                    return null;
                }
            }

            // 갱신
            return GuildCandyRankMap[pdt_part];
        }

        public int GetMyGuildCandyRank()
        {
            if (!Global.Data.User.IsLoaded)
            {
                return 0;
            }

            StringMap<int> ranker = GetGuildCandyTopRanker();
            if (ranker == null)
            {
                // As in GetMyUserCandyRank, this adds a second GUILD_CANDY_SCORE request behind
                // the one the getter already sent.
                SetGuildCandyScoreTop((Exception err, object rankAck) =>
                {
                });

                return 0;
            }

            // Looks up the current guild's name, not the user's nick, and returns 0 when the user
            // has no guild data.
            if (Global.Data.Guild.Data == null || !ranker.ContainsKey(Global.Data.Guild.Data.name))
            {
                return 0;
            }

            return ranker[Global.Data.Guild.Data.name];
        }

        /// <summary>
        /// The map is keyed by guildName, so the value passed in must be a guild name for a match.
        /// </summary>
        public int GetGuildCandyScoreRank(string nick)
        {
            StringMap<int> ranker = GetGuildCandyTopRanker();

            int rank = 0;
            if (ranker != null && ranker.ContainsKey(nick))
            {
                rank = ranker[nick];
            }

            return rank;
        }

        public void SetGuildCandyScoreTop(Ranking.OnRecv onRecv = null)
        {
            ClearGuildCandyScoreData();

            onFunRecv = onRecv;
            Singleton<ApiTrans>.Inst.Push(new GetRank.Req(GetRank.Req.e_Type.GUILD_CANDY_SCORE),
                    (string result, string reply, ReqBase req) => { onFunRecv = onRecv; this.AckGuildCandyRankList(result, reply, req); });
        }

        private void ClearGuildCandyScoreData()
        {
            GuildCandyRankMap.Clear();
        }

        /// <summary>
        /// Same flow as AckUserCandyRankList, filing each summary's guildName as the key and
        /// stamping dtRefreshGuildCandyTime.
        /// </summary>
        public void AckGuildCandyRankList(string result, string reply, ReqBase req)
        {
            try
            {
                if (result == "success")
                {
                    Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                    // 랭킹리스트 셋팅
                    GetRank.GuildCandyScoreAck ackGuild = NJson.Decode<GetRank.GuildCandyScoreAck>(reply);

                    iRefreshMaxMin = ackGuild.retry;

                    DateTime now = Global.Utils.GlobalTime;
                    dtRefreshGuildCandyTime = now;

                    string pdt_part = string.Format("{0:yyMMdd}", now);

                    if (newGuildCandyRanks.Count <= 0)
                    {
                        for (int i = 0; i <= 100; i++)
                        {
                            newGuildCandyRanks.Add(null);
                        }
                    }

                    if (ackGuild != null)
                    {
                        StringMap<int> rankMap = new StringMap<int>();
                        for (int i = 0; i < ackGuild.ranker.Count; ++i)
                        {
                            GetRank.GuildCandyScoreAck.Summary sumGuild = ackGuild.ranker[i];
                            ackGuild.ranker[i].idx = i;

                            // Two summaries with the same guildName leave the later ranking in the
                            // map, while both keep their own list slots.
                            rankMap[sumGuild.guildName] = sumGuild.ranking;
                            newGuildCandyRanks[i] = sumGuild;
                        }

                        GuildCandyRankMap[pdt_part] = rankMap;
                    }

                    if (onFunRecv != null)
                    {
                        onFunRecv(null, ackGuild);
                        onFunRecv = null;
                    }
                }
            }
            catch (Exception exsg)
            {
                if (onFunRecv != null)
                {
                    onFunRecv(exsg, null);
                    onFunRecv = null;
                }

                AppLogger.OnException(exsg);
            }
        }

        /// <summary>
        /// 현재 갖고 있는 순위 정보 갯수를 리턴한다.
        /// </summary>
        public int GetGuildCandyScoreRankCount()
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Like the user candy count, this throws KeyNotFoundException when today's guild map
            // is not present.
            return this.GuildCandyRankMap[pdt_part].Count;
        }

        /// <summary>
        /// 인덱스로 길드 순위 정보를 가져온다.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public GetRank.GuildCandyScoreAck.Summary GetGuildCandyScoreRankInfoByIndex(int nIndex)
        {
            if (newGuildCandyRanks == null || newGuildCandyRanks.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return newGuildCandyRanks[nIndex];
        }

        #endregion

        #region 스테이지
        // 스테이지
        public List<DailyStageAck.Summary> StageRankList
        {
            // Filled only by GetStageTop's file download; newStageRankList below comes from the
            // ApiTrans reply and is a separate list of a separate type.
            get { return stageRanks; }
        }

        public List<GetRank.DailyStageAck.Summary> newStageRankList
        {
            get { return newstageRanks; }
        }

        /// <summary>
        /// 스테이지 탑 랭킹을 가져온다.
        /// </summary>
        /// <param name="onRecv"></param>
        public void GetStageTop(Ranking.OnRecv onRecv)
        {
            try
            {
                DateTime now = Global.Utils.GlobalTime;
                // Requests the file for the previous GlobalTime day, and the same string becomes
                // the stageRankMap key below.
                now = now.AddDays(-1);
                string pdt_part = string.Format("{0:yyMMdd}", now);
                string url = string.Format("{0}/{1}/rank/stage/stage.rank.{2}", Global.Info.S3, Global.Info.Branch, pdt_part);
                AppLogger.Debug(url);

                // The wrapper passes the result to the caller first and fills stageRanks and
                // stageRankMap only after onRecv returns, so code inside onRecv still reads the
                // older entries from this object.
                GetTopRanking<DailyStageAck>(url,
                    delegate (Exception error, object ack)
                    {
                        try
                        {
                            if (onRecv != null)
                            {
                                onRecv.Invoke(error, ack);
                            }

                            // On error the caller has already been told, and the stored list and
                            // map stay as they were.
                            if (error != null)
                            {
                                return;
                            }

                            // Same one-time 101-slot padding as the Ack handlers; a cached
                            // topRankMap hit hands back the same ack object, so its slots and idx
                            // values are simply written again.
                            if (stageRanks.Count <= 0)
                            {
                                for (int i = 0; i <= 100; i++)
                                {
                                    stageRanks.Add(null);
                                }
                            }

                            // An empty-body download arrives here as a freshly constructed
                            // DailyStageAck rather than null, and goes through the loop below.
                            DailyStageAck data = (DailyStageAck)ack;

                            if (data != null)
                            {
                                StringMap<int> rankMap = new StringMap<int>();

                                for (int i = 0; i < data.ranker.Count; ++i)
                                {
                                    DailyStageAck.Summary sum = data.ranker[i];
                                    data.ranker[i].idx = i;

                                    rankMap[sum.nick] = sum.ranking;
                                    stageRanks[i] = sum;
                                }

                                stageRankMap[pdt_part] = rankMap;
                            }
                        }
                        catch (Exception e)
                        {
                            // Failures here are only logged; the caller was already called with
                            // the original result.
                            AppLogger.OnException(e);
                        }
                    });
            }
            catch (Exception e)
            {
                onRecv(e, null);
            }
        }

        /// <summary>
        /// Starts the DAILY_STAGE request handled by AckRankList. Clearing stageRankMap also drops
        /// any map GetStageTop stored under the previous day's key, since both paths share that
        /// dictionary.
        /// </summary>
        public void SetStageTop(Ranking.OnRecv onRecv = null)
        {
            ClearStageData();

            onFunRecv = onRecv;
            Singleton<ApiTrans>.Inst.Push(new GetRank.Req(GetRank.Req.e_Type.DAILY_STAGE),
                    (string result, string reply, ReqBase req) => { onFunRecv = onRecv; this.AckRankList(result, reply, req); });
        }

        /// <summary>
        /// 스테이지 데이터 초기화
        /// </summary>
        private void ClearStageData()
        {
            stageRankMap.Clear();
        }

        /// <summary>
        /// 서버로 부터 응답을 받으면 호출
        /// </summary>
        /// <param name="result"></param>
        /// <param name="reply"></param>
        public void AckRankList(string result, string reply, ReqBase req)
        {
            try
            {
                if (result == "success")
                {
                    Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                    // 랭킹리스트 셋팅
                    GetRank.DailyStageAck ack = NJson.Decode<GetRank.DailyStageAck>(reply);
                    iRefreshMaxMin = ack.retry;

                    DateTime now = Global.Utils.GlobalTime;
                    dtRefreshStageTime = now;

                    string pdt_part = string.Format("{0:yyMMdd}", now);

                    if (newstageRanks.Count <= 0)
                    {
                        for (int i = 0; i <= 100; i++)
                        {
                            newstageRanks.Add(null);
                        }
                    }

                    if (ack != null)
                    {
                        StringMap<int> rankMap = new StringMap<int>();
                        for (int i = 0; i < ack.ranker.Count; ++i)
                        {
                            GetRank.DailyStageAck.Summary sum = ack.ranker[i];
                            ack.ranker[i].idx = i;

                            rankMap[sum.nick] = sum.ranking;
                            newstageRanks[i] = sum;
                        }

                        // Files today's map into the dictionary GetStageTop also writes; the two
                        // paths use different day keys, so both maps can sit side by side until
                        // the next clear.
                        stageRankMap[pdt_part] = rankMap;
                    }


                    if (onFunRecv != null)
                    {
                        onFunRecv(null, ack);
                        onFunRecv = null;
                    }
                }
            }
            catch (Exception exsg)
            {
                if (onFunRecv != null)
                {
                    onFunRecv(exsg, null);
                    onFunRecv = null;
                }

                AppLogger.OnException(exsg);
            }
        }

        /// <summary>
        /// 스테이지 정보를 가져온다.
        /// </summary>
        /// <returns>이름, 순위</returns>
        public StringMap<int> GetStageTopRanker(Ranking.OnRecv onRecv = null)
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Only today's key counts here, so a map GetStageTop filed under the previous day's
            // string does not satisfy this check.
            if (!this.stageRankMap.ContainsKey(pdt_part))
            {
                SetStageTop(onRecv);
                return null;
            }

            // retry 가 0이 아니면서(캐쉬 사용을 안하고)
            // 순위 정보가 한번도 얻어진 적이 있는 상황에서(없음이 아니라는 뜻)
            // 업데이트 한 시간이 retry 시간을 넘어갔다면 리프레시!!!!
            if (iRefreshMaxMin != 0 && newstageRanks.Count > 0)
            {
                DateTime nowTime = Global.Utils.GlobalTime;
                DateTime CheckTime = dtRefreshStageTime.AddMinutes(iRefreshMaxMin);

                if (nowTime > CheckTime)
                {
                    SetStageTop(onRecv);
                    return null;
                }
            }

            // 갱신
            return stageRankMap[pdt_part];
        }

        // 내 랭킹 정보의 스테이지를 얻어온다.
        /////////////////////////////////////////////////////////////////////////////////////////////
        public int GetMyStageRank()
        {
            if (!Global.Data.User.IsLoaded)
            {
                return 0;
            }

            StringMap<int> ranker = this.GetStageTopRanker();
            if (ranker == null)
            {
                // As in GetMyUserCandyRank, this adds a second DAILY_STAGE request behind the one
                // the getter already sent.
                this.SetStageTop((Exception err, object rankAck) =>
                {
                });

                return 0;
            }

            if (!ranker.ContainsKey(Global.Data.User.Nick))
            {
                return 0;
            }

            return ranker[Global.Data.User.Nick];
        }


        public int GetStageRank(string nick)
        {
            StringMap<int> ranker = this.GetStageTopRanker();

            int rank = 0;

            if (ranker != null && ranker.ContainsKey(nick))
            {
                rank = ranker[nick];
            }

            return rank;
        }



        /// <summary>
        /// Reads stageRanks from the file download, not newstageRanks. With isList true the
        /// position shifts by one: rank 0 returns slot 1, and rank 100 becomes 101, which is out of
        /// range and returns null.
        /// </summary>
        public DailyStageAck.Summary GetStageRankInfo(int rank, bool isList = false)
        {
            if (isList)
            {
                rank++;
            }

            if (stageRanks == null || stageRanks.Count <= rank || rank < 0)
            {
                return null;
            }

            return stageRanks[rank];
        }


        /// <summary>
        /// Reads the ApiTrans list by raw slot with no shift; slot i holds the summary whose idx
        /// was set to i.
        /// </summary>
        public GetRank.DailyStageAck.Summary GetStageRankInfoByIndex(int nIndex)
        {
            if (newstageRanks == null || newstageRanks.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return newstageRanks[nIndex];
        }

        /// <summary>
        /// 현재 갖고 있는 순위 정보 갯수를 리턴한다.
        /// </summary>
        public int GetStageRankCount()
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Throws KeyNotFoundException when today's key is absent, including when only
            // GetStageTop's previous-day map is present.
            return this.stageRankMap[pdt_part].Count;
        }
        #endregion

        #region 무기 스코어
        /////////////////////////////////////////////////////////////////////////////////////////////
        // 무기 스코어
        public List<WeaponScoreAck.Summary> WeaponScoreRankList
        {
            get { return weaponScoreRanks; }
        }

        public List<GetRank.WeaponScoreAck.Summary> newWeaponScoreRankList
        {
            get { return newweaponScoreRanks; }
        }

        public void GetWeaponScoreTop(Ranking.OnRecv onRecv)
        {
            try
            {
                DateTime now = Global.Utils.GlobalTime;
                // Like GetStageTop, asks for the previous day's weapon file and files its map
                // under that day's string in weaponScoreRankMap.
                now = now.AddDays(-1);
                string pdt_part = string.Format("{0:yyMMdd}", now);
                string url = string.Format("{0}/{1}/rank/weapon/weapon.rank.{2}", Global.Info.S3, Global.Info.Branch, pdt_part);
                AppLogger.Debug(url);

                // onRecv runs before weaponScoreRanks and weaponScoreRankMap are updated, and
                // errors after that point are only logged.
                GetTopRanking<WeaponScoreAck>(url,
                    delegate (Exception error, object ack)
                    {
                        try
                        {
                            if (onRecv != null)
                            {
                                onRecv.Invoke(error, ack);
                            }

                            if (error != null)
                            {
                                return;
                            }

                            if (weaponScoreRanks.Count <= 0)
                            {
                                for (int i = 0; i <= 100; i++)
                                {
                                    weaponScoreRanks.Add(null);
                                }
                            }

                            WeaponScoreAck data = (WeaponScoreAck)ack;

                            if (data != null)
                            {
                                StringMap<int> rankMap = new StringMap<int>();

                                for (int i = 0; i < data.ranker.Count; ++i)
                                {
                                    WeaponScoreAck.Summary sum = data.ranker[i];
                                    data.ranker[i].idx = i;

                                    rankMap[sum.nick] = sum.ranking;
                                    weaponScoreRanks[i] = sum;
                                }

                                weaponScoreRankMap[pdt_part] = rankMap;
                            }
                        }
                        catch (Exception e)
                        {
                            AppLogger.OnException(e);
                        }
                    });
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        /// <summary>
        /// Clearing weaponScoreRankMap also drops the map GetWeaponScoreTop filed there, because
        /// both paths share this dictionary.
        /// </summary>
        public void SetWeaponScoreTop(Ranking.OnRecv onRecv = null)
        {
            ClearWeaponScore();

            onFunRecv = onRecv;
            Singleton<ApiTrans>.Inst.Push(new GetRank.Req(GetRank.Req.e_Type.WEAPON_SCORE),
                    (string result, string reply, ReqBase req) => { onFunRecv = onRecv; this.AckWeaponScoreList(result, reply, req); });
        }

        /// <summary>
        /// 무기 스코어 초기화
        /// </summary>
        private void ClearWeaponScore()
        {
            weaponScoreRankMap.Clear();
        }

        /// <summary>
        /// 서버로 부터 응답을 받으면 호출
        /// </summary>
        /// <param name="result"></param>
        /// <param name="reply"></param>
        public void AckWeaponScoreList(string result, string reply, ReqBase req)
        {
            try
            {
                if (result == "success")
                {
                    Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                    // 랭킹리스트 셋팅
                    GetRank.WeaponScoreAck ack = NJson.Decode<GetRank.WeaponScoreAck>(reply);
                    // Shared window again: a weapon reply now decides when the stage, candy and
                    // group caches count as stale.
                    iRefreshMaxMin = ack.retry;

                    DateTime now = Global.Utils.GlobalTime;
                    dtRefreshWeaponTime = now;

                    string pdt_part = string.Format("{0:yyMMdd}", now);


                    if (newweaponScoreRanks.Count <= 0)
                    {
                        for (int i = 0; i <= 100; i++)
                        {
                            newweaponScoreRanks.Add(null);
                        }
                    }

                    if (ack != null)
                    {
                        StringMap<int> rankMap = new StringMap<int>();
                        for (int i = 0; i < ack.ranker.Count; ++i)
                        {
                            GetRank.WeaponScoreAck.Summary sum = ack.ranker[i];
                            ack.ranker[i].idx = i;

                            rankMap[sum.nick] = sum.ranking;
                            newweaponScoreRanks[i] = sum;
                        }

                        // A reply that hit the 101-slot limit never reaches this line, so today's
                        // weapon map stays absent and the next getter call retries.
                        weaponScoreRankMap[pdt_part] = rankMap;
                    }

                    if (onFunRecv != null)
                    {
                        onFunRecv(null, ack);
                        onFunRecv = null;
                    }
                }
            }
            catch (Exception exsg)
            {
                if (onFunRecv != null)
                {
                    onFunRecv(exsg, null);
                    onFunRecv = null;
                }

                AppLogger.OnException(exsg);
            }
        }

        /// <summary>
        /// 무기 스코어 정보를 가져온다.
        /// </summary>
        /// <returns>이름, 순위</returns>
        public StringMap<int> GetWeaponScoreTopRanker(Ranking.OnRecv onRecv = null)
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Absent key after the clear in SetWeaponScoreTop: repeated calls before the reply
            // each push another WEAPON_SCORE request.
            if (!this.weaponScoreRankMap.ContainsKey(pdt_part))
            {
                SetWeaponScoreTop(onRecv);
                return null;
            }

            // retry 가 0이 아니면서(캐쉬 사용을 안하고)
            // 순위 정보가 한번도 얻어진 적이 있는 상황에서(없음이 아니라는 뜻)
            // 업데이트 한 시간이 retry 시간을 넘어갔다면 리프레시!!!!
            if (iRefreshMaxMin != 0 && newweaponScoreRanks.Count > 0)
            {
                DateTime nowTime = Global.Utils.GlobalTime;
                DateTime CheckTime = dtRefreshWeaponTime.AddMinutes(iRefreshMaxMin);

                if (nowTime > CheckTime)
                {
                    SetWeaponScoreTop(onRecv);
                    return null;
                }
            }

            // 갱신
            return weaponScoreRankMap[pdt_part];
        }

        // 내 랭킹 정보의 무기 스코어를 얻어온다.
        /////////////////////////////////////////////////////////////////////////////////////////////
        public int GetMyWeaponScoreRank()
        {
            if (!Global.Data.User.IsLoaded)
            {
                return 0;
            }

            StringMap<int> ranker = this.GetWeaponScoreTopRanker();
            if (ranker == null)
            {
                this.SetWeaponScoreTop((Exception err, object rankAck) =>
                {
                });

                return 0;
            }

            if (!ranker.ContainsKey(Global.Data.User.Nick))
            {
                return 0;
            }

            return ranker[Global.Data.User.Nick];
        }


        public int GetWeaponScoreRank(string nick)
        {
            StringMap<int> ranker = this.GetWeaponScoreTopRanker();

            int rank = 0;

            if (ranker != null && ranker.ContainsKey(nick))
            {
                rank = ranker[nick];
            }

            return rank;
        }



        /// <summary>
        /// Unlike GetStageRankInfo, this reads the ApiTrans list newweaponScoreRanks, not the
        /// downloaded weaponScoreRanks. Example: isList true and rank 4 return slot 5, whose idx is
        /// 5.
        /// </summary>
        public GetRank.WeaponScoreAck.Summary GetWeaponScoreRankInfo(int rank, bool isList = false)
        {
            if (isList)
            {
                rank++;
            }

            if (newweaponScoreRanks == null || newweaponScoreRanks.Count <= rank || rank < 0)
            {
                return null;
            }

            return newweaponScoreRanks[rank];
        }

        /// <summary>
        /// 인덱스로 무기 스코어값을 가져온다.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public GetRank.WeaponScoreAck.Summary GetWeaponScoreRankInfoByIndex(int nIndex)
        {
            // Raw slot access; slots beyond the last reply's length return null or stale summaries
            // rather than failing.
            if (newweaponScoreRanks == null || newweaponScoreRanks.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return newweaponScoreRanks[nIndex];
        }

        /// <summary>
        /// 현재 갖고 있는 순위 정보 갯수를 리턴한다.
        /// </summary>
        public int GetWeaponScoreRankCount()
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Counts distinct nicks in today's map and throws KeyNotFoundException when none is
            // stored.
            return this.weaponScoreRankMap[pdt_part].Count;
        }

        #endregion

        #region 캐릭터 스코어
        // 캐릭터 스코어
        public List<CharacterScoreAck.Summary> characterScoreRankList
        {
            get { return characterScoreRanks; }
        }

        public List<GetRank.CharacterScoreAck.Summary> newcharacterScoreRankList
        {
            get { return newcharacterScoreRanks; }
        }

        public void GetCharacterScoreTop(Ranking.OnRecv onRecv)
        {
            try
            {
                DateTime now = Global.Utils.GlobalTime;
                // Previous-day character file; its map goes into characterScoreRankMap under that
                // day's string, separate from the today key AckCharacterScore uses.
                now = now.AddDays(-1);
                string pdt_part = string.Format("{0:yyMMdd}", now);
                string url = string.Format("{0}/{1}/rank/character/character.rank.{2}", Global.Info.S3, Global.Info.Branch, pdt_part);
                AppLogger.Debug(url);

                GetTopRanking<CharacterScoreAck>(url,
                    delegate (Exception error, object ack)
                    {
                        try
                        {
                            if (onRecv != null)
                            {
                                onRecv.Invoke(error, ack);
                            }

                            if (error != null)
                            {
                                return;
                            }

                            // Pads the downloaded list once to 101 slots; a file with more than
                            // 101 rankers throws at slot 101, which the inner catch only logs
                            // after onRecv has already received the ack.
                            if (characterScoreRanks.Count <= 0)
                            {
                                for (int i = 0; i <= 100; i++)
                                {
                                    characterScoreRanks.Add(null);
                                }
                            }

                            CharacterScoreAck data = (CharacterScoreAck)ack;

                            if (data != null)
                            {
                                StringMap<int> rankMap = new StringMap<int>();

                                for (int i = 0; i < data.ranker.Count; ++i)
                                {
                                    CharacterScoreAck.Summary sum = data.ranker[i];
                                    data.ranker[i].idx = i;

                                    rankMap[sum.nick] = sum.ranking;
                                    characterScoreRanks[i] = sum;
                                }

                                characterScoreRankMap[pdt_part] = rankMap;
                            }
                        }
                        catch (Exception e)
                        {
                            AppLogger.OnException(e);
                        }
                    });
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        /// <summary>
        /// Starts the CHARACTER_SCORE request handled by AckCharacterScore and clears the shared
        /// characterScoreRankMap, including any map the file download stored.
        /// </summary>
        public void SetCharacterScore(Ranking.OnRecv onRecv = null)
        {
            ClearCharacterScore();

            onFunRecv = onRecv;
            Singleton<ApiTrans>.Inst.Push(new GetRank.Req(GetRank.Req.e_Type.CHARACTER_SCORE),
                    (string result, string reply, ReqBase req) => { onFunRecv = onRecv; this.AckCharacterScore(result, reply, req); });
        }

        /// <summary>
        /// 캐릭터 스코어 초기화
        /// </summary>
        private void ClearCharacterScore()
        {
            characterScoreRankMap.Clear();
        }

        /// <summary>
        /// 서버로 부터 응답을 받으면 호출
        /// </summary>
        /// <param name="result"></param>
        /// <param name="reply"></param>
        public void AckCharacterScore(string result, string reply, ReqBase req)
        {
            try
            {
                if (result == "success")
                {
                    Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                    // 랭킹리스트 셋팅
                    GetRank.CharacterScoreAck ack = NJson.Decode<GetRank.CharacterScoreAck>(reply);

                    // Same shared window write as the other handlers; a character reply with retry
                    // 0 disables the time check for every kind.
                    iRefreshMaxMin = ack.retry;

                    DateTime now = Global.Utils.GlobalTime;
                    dtRefreshCharacterTime = now;

                    string pdt_part = string.Format("{0:yyMMdd}", now);

                    if (newcharacterScoreRanks.Count <= 0)
                    {
                        for (int i = 0; i <= 100; i++)
                        {
                            newcharacterScoreRanks.Add(null);
                        }
                    }

                    if (ack != null)
                    {
                        StringMap<int> rankMap = new StringMap<int>();
                        for (int i = 0; i < ack.ranker.Count; ++i)
                        {
                            GetRank.CharacterScoreAck.Summary sum = ack.ranker[i];
                            ack.ranker[i].idx = i;

                            rankMap[sum.nick] = sum.ranking;
                            // Writes over the padded slots in reply order; with 30 rankers, slots
                            // 0 to 29 get new summaries and slots 30 to 100 keep whatever was
                            // there.
                            newcharacterScoreRanks[i] = sum;
                        }

                        characterScoreRankMap[pdt_part] = rankMap;
                    }

                    if (onFunRecv != null)
                    {
                        onFunRecv(null, ack);
                        onFunRecv = null;
                    }
                }
            }
            catch (Exception exsg)
            {
                if (onFunRecv != null)
                {
                    onFunRecv(exsg, null);
                    onFunRecv = null;
                }

                AppLogger.OnException(exsg);
            }
        }

        /// <summary>
        /// 캐릭터 스코어 정보를 가져온다.
        /// </summary>
        /// <returns>이름, 순위</returns>
        public StringMap<int> GetCharacterScoreTopRanker(Ranking.OnRecv onRecv = null)
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Only today's key is accepted; the previous-day map from GetCharacterScoreTop does
            // not satisfy it.
            if (!this.characterScoreRankMap.ContainsKey(pdt_part))
            {
                SetCharacterScore(onRecv);
                return null;
            }

            // retry 가 0이 아니면서(캐쉬 사용을 안하고)
            // 순위 정보가 한번도 얻어진 적이 있는 상황에서(없음이 아니라는 뜻)
            // 업데이트 한 시간이 retry 시간을 넘어갔다면 리프레시!!!!
            if (iRefreshMaxMin != 0 && newcharacterScoreRanks.Count > 0)
            {
                DateTime nowTime = Global.Utils.GlobalTime;
                DateTime CheckTime = dtRefreshCharacterTime.AddMinutes(iRefreshMaxMin);

                if (nowTime > CheckTime)
                {
                    SetCharacterScore(onRecv);
                    return null;
                }
            }

            // 갱신
            return characterScoreRankMap[pdt_part];
        }

        // 내 랭킹 정보의 캐릭터 스코어를 얻어온다.
        /////////////////////////////////////////////////////////////////////////////////////////////
        public int GetMyCharacterScoreRank()
        {
            if (!Global.Data.User.IsLoaded)
            {
                return 0;
            }

            StringMap<int> ranker = this.GetCharacterScoreTopRanker();
            if (ranker == null)
            {
                // Second CHARACTER_SCORE request with an empty callback, behind the one
                // GetCharacterScoreTopRanker already sent.
                this.SetCharacterScore((Exception err, object rankAck) =>
                {
                });

                return 0;
            }

            if (!ranker.ContainsKey(Global.Data.User.Nick))
            {
                return 0;
            }

            return ranker[Global.Data.User.Nick];
        }


        public int GetCharacterScoreRank(string nick)
        {
            StringMap<int> ranker = this.GetCharacterScoreTopRanker();

            int rank = 0;

            if (ranker != null && ranker.ContainsKey(nick))
            {
                rank = ranker[nick];
            }

            return rank;
        }



        /// <summary>
        /// Reads newcharacterScoreRanks; with isList true, list position 0 maps to slot 1 and
        /// position 99 to slot 100, the last slot in range.
        /// </summary>
        public GetRank.CharacterScoreAck.Summary GetCharacterScoreRankInfo(int rank, bool isList = false)
        {
            if (isList)
            {
                rank++;
            }

            if (newcharacterScoreRanks == null || newcharacterScoreRanks.Count <= rank || rank < 0)
            {
                return null;
            }

            return newcharacterScoreRanks[rank];
        }

        /// <summary>
        /// 인덱스로 캐릭터 스코어값을 가져온다.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public GetRank.CharacterScoreAck.Summary GetCharacterScoreRankInfoByIndex(int nIndex)
        {
            if (newcharacterScoreRanks == null || newcharacterScoreRanks.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return newcharacterScoreRanks[nIndex];
        }

        /// <summary>
        /// 현재 갖고 있는 순위 정보 갯수를 리턴한다.
        /// </summary>
        public int GetCharacterScoreRankCount()
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Throws KeyNotFoundException when today's character map is absent.
            return this.characterScoreRankMap[pdt_part].Count;
        }
        #endregion

        #region 그룹 스테이지
        public List<GetRank.DailyStageAck.Summary> newGroupStageRankList
        {
            get { return newGroupstageRanks; }
        }

        /// <summary>
        /// Sends GROUP_STAGE; replies decode as the same GetRank.DailyStageAck as personal stage
        /// but fill only the group list, map and dtRefreshGroupStageTime.
        /// </summary>
        public void SetGroupStageTop(Ranking.OnRecv onRecv = null)
        {
            ClearGroupStageData();

            this.onFunRecv = onRecv;
            Singleton<ApiTrans>.Inst.Push(new GetRank.Req(GetRank.Req.e_Type.GROUP_STAGE),
                    (string result, string reply, ReqBase req) => { onFunRecv = onRecv; this.AckGroupRankList(result, reply, req); });
        }
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 스테이지 데이터 초기화
        /// </summary>
        public void ClearGroupStageData()
        {
            // Public so ClearGroupRankInfo and other callers can drop the group map. The group
            // list and its refresh time are left alone, so the next getter call fetches again
            // while GetGroupStageRankInfoByIndex still returns the old summaries.
            stageGroupRankMap.Clear();
        }

        /// <summary>
        /// 서버로 부터 응답을 받으면 호출
        /// </summary>
        /// <param name="result"></param>
        /// <param name="reply"></param>
        public void AckGroupRankList(string result, string reply, ReqBase req)
        {
            try
            {
                if (result == "success")
                {
                    Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                    // 랭킹리스트 셋팅
                    GetRank.DailyStageAck ack = NJson.Decode<GetRank.DailyStageAck>(reply);
                    // Group replies also overwrite the shared iRefreshMaxMin used by personal and
                    // candy getters.
                    iRefreshMaxMin = ack.retry;

                    DateTime now = Global.Utils.GlobalTime;
                    dtRefreshGroupStageTime = now;

                    string pdt_part = string.Format("{0:yyMMdd}", now);

                    if (newGroupstageRanks.Count <= 0)
                    {
                        for (int i = 0; i <= 100; i++)
                        {
                            newGroupstageRanks.Add(null);
                        }
                    }

                    if (ack != null)
                    {
                        StringMap<int> rankMap = new StringMap<int>();
                        for (int i = 0; i < ack.ranker.Count; ++i)
                        {
                            GetRank.DailyStageAck.Summary sum = ack.ranker[i];
                            ack.ranker[i].idx = i;

                            rankMap[sum.nick] = sum.ranking;
                            // Fills the group list only; newstageRanks for the personal stage
                            // ranking is not touched by this handler.
                            newGroupstageRanks[i] = sum;
                        }

                        // Stored under today's key in stageGroupRankMap, the map
                        // GetGroupStageTopRanker reads.
                        stageGroupRankMap[pdt_part] = rankMap;
                    }

                    if (onFunRecv != null)
                    {
                        onFunRecv(null, ack);
                        onFunRecv = null;
                    }
                }
            }
            catch (Exception exsg)
            {
                if (onFunRecv != null)
                {
                    onFunRecv(exsg, null);
                    onFunRecv = null;
                }

                AppLogger.OnException(exsg);
            }
        }

        /// <summary>
        /// 스테이지 정보를 가져온다.
        /// </summary>
        /// <returns>이름, 순위</returns>
        public StringMap<int> GetGroupStageTopRanker(Ranking.OnRecv onRecv = null)
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Any clear through ClearGroupRankInfo empties this map, so the next call after it
            // sends GROUP_STAGE again.
            if (!this.stageGroupRankMap.ContainsKey(pdt_part))
            {
                SetGroupStageTop(onRecv);
                return null;
            }

            // retry 가 0이 아니면서(캐쉬 사용을 안하고)
            // 순위 정보가 한번도 얻어진 적이 있는 상황에서(없음이 아니라는 뜻)
            // 업데이트 한 시간이 retry 시간을 넘어갔다면 리프레시!!!!
            if (iRefreshMaxMin != 0 && newGroupstageRanks.Count > 0)
            {
                DateTime nowTime = Global.Utils.GlobalTime;
                // Measured from dtRefreshGroupStageTime, which only AckGroupRankList updates.
                DateTime CheckTime = dtRefreshGroupStageTime.AddMinutes(iRefreshMaxMin);

                if (nowTime > CheckTime)
                {
                    SetGroupStageTop(onRecv);
                    return null;
                }
            }

            // 갱신
            return stageGroupRankMap[pdt_part];
        }

        // 내 랭킹 정보의 스테이지를 얻어온다.
        /////////////////////////////////////////////////////////////////////////////////////////////
        public int GetMyGroupStageRank()
        {
            if (!Global.Data.User.IsLoaded)
            {
                return 0;
            }

            StringMap<int> ranker = this.GetGroupStageTopRanker();
            if (ranker == null)
            {
                // Second GROUP_STAGE request with an empty callback, behind the one the getter
                // already sent.
                this.SetGroupStageTop((Exception err, object rankAck) =>
                {
                });

                return 0;
            }

            if (!ranker.ContainsKey(Global.Data.User.Nick))
            {
                return 0;
            }

            return ranker[Global.Data.User.Nick];
        }


        public int GetGroupStageRank(string nick)
        {
            StringMap<int> ranker = this.GetGroupStageTopRanker();

            int rank = 0;

            if (ranker != null && ranker.ContainsKey(nick))
            {
                rank = ranker[nick];
            }

            return rank;
        }



        /// <summary>
        /// Same isList shift as the personal readers: position 0 returns slot 1, and the bounds
        /// check runs after the shift.
        /// </summary>
        public GetRank.DailyStageAck.Summary GetGroupStageRankInfo(int rank, bool isList = false)
        {
            if (isList)
            {
                rank++;
            }

            if (newGroupstageRanks == null || newGroupstageRanks.Count <= rank || rank < 0)
            {
                return null;
            }

            return newGroupstageRanks[rank];
        }


        public GetRank.DailyStageAck.Summary GetGroupStageRankInfoByIndex(int nIndex)
        {
            if (newGroupstageRanks == null || newGroupstageRanks.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return newGroupstageRanks[nIndex];
        }

        /// <summary>
        /// 현재 갖고 있는 순위 정보 갯수를 리턴한다.
        /// </summary>
        public int GetGroupStageRankCount()
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Throws KeyNotFoundException after ClearGroupRankInfo until a new GROUP_STAGE reply
            // has been handled.
            return this.stageGroupRankMap[pdt_part].Count;
        }


        #region 그룹 무기 스코어

        public List<GetRank.WeaponScoreAck.Summary> newGroupWeaponScoreRankList
        {
            get { return newGroupweaponScoreRanks; }
        }

        /// <summary>
        /// Sends GROUP_WEAPON_SCORE; the reply fills newGroupweaponScoreRanks and
        /// weaponGroupScoreRankMap and stamps dtRefreshGroupWeaponTime.
        /// </summary>
        public void SetGroupWeaponScoreTop(Ranking.OnRecv onRecv = null)
        {
            ClearGroupWeaponScore();

            this.onFunRecv = onRecv;
            Singleton<ApiTrans>.Inst.Push(new GetRank.Req(GetRank.Req.e_Type.GROUP_WEAPON_SCORE),
                    (string result, string reply, ReqBase req) => { onFunRecv = onRecv; this.AckGroupWeaponScoreList(result, reply, req); });
        }

        /// <summary>
        /// 무기 스코어 초기화
        /// </summary>
        private void ClearGroupWeaponScore()
        {
            weaponGroupScoreRankMap.Clear();
        }

        /// <summary>
        /// 서버로 부터 응답을 받으면 호출
        /// </summary>
        /// <param name="result"></param>
        /// <param name="reply"></param>
        public void AckGroupWeaponScoreList(string result, string reply, ReqBase req)
        {
            try
            {
                if (result == "success")
                {
                    Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                    // 랭킹리스트 셋팅
                    GetRank.WeaponScoreAck ack = NJson.Decode<GetRank.WeaponScoreAck>(reply);
                    iRefreshMaxMin = ack.retry;

                    DateTime now = Global.Utils.GlobalTime;
                    dtRefreshGroupWeaponTime = now;

                    string pdt_part = string.Format("{0:yyMMdd}", now);


                    // One-time padding to 101 null slots, kept across ClearGroupRankInfo since
                    // only the map is cleared.
                    if (newGroupweaponScoreRanks.Count <= 0)
                    {
                        for (int i = 0; i <= 100; i++)
                        {
                            newGroupweaponScoreRanks.Add(null);
                        }
                    }

                    if (ack != null)
                    {
                        StringMap<int> rankMap = new StringMap<int>();
                        for (int i = 0; i < ack.ranker.Count; ++i)
                        {
                            GetRank.WeaponScoreAck.Summary sum = ack.ranker[i];
                            ack.ranker[i].idx = i;

                            rankMap[sum.nick] = sum.ranking;
                            newGroupweaponScoreRanks[i] = sum;
                        }

                        // Stored only after the whole ranker list is copied; an exception earlier
                        // leaves today's group weapon map absent.
                        weaponGroupScoreRankMap[pdt_part] = rankMap;
                    }

                    if (onFunRecv != null)
                    {
                        onFunRecv(null, ack);
                        onFunRecv = null;
                    }
                }
            }
            catch (Exception exsg)
            {
                if (onFunRecv != null)
                {
                    onFunRecv(exsg, null);
                    onFunRecv = null;
                }

                AppLogger.OnException(exsg);
            }
        }

        /// <summary>
        /// 무기 스코어 정보를 가져온다.
        /// </summary>
        /// <returns>이름, 순위</returns>
        public StringMap<int> GetGroupWeaponScoreTopRanker(Ranking.OnRecv onRecv = null)
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            if (!this.weaponGroupScoreRankMap.ContainsKey(pdt_part))
            {
                SetGroupWeaponScoreTop(onRecv);
                return null;
            }

            // retry 가 0이 아니면서(캐쉬 사용을 안하고)
            // 순위 정보가 한번도 얻어진 적이 있는 상황에서(없음이 아니라는 뜻)
            // 업데이트 한 시간이 retry 시간을 넘어갔다면 리프레시!!!!
            if (iRefreshMaxMin != 0 && newGroupweaponScoreRanks.Count > 0)
            {
                DateTime nowTime = Global.Utils.GlobalTime;
                // Measured from dtRefreshGroupWeaponTime with the window left by whichever reply
                // of any kind came last.
                DateTime CheckTime = dtRefreshGroupWeaponTime.AddMinutes(iRefreshMaxMin);

                if (nowTime > CheckTime)
                {
                    SetGroupWeaponScoreTop(onRecv);
                    return null;
                }
            }

            // 갱신
            return weaponGroupScoreRankMap[pdt_part];
        }

        // 내 랭킹 정보의 무기 스코어를 얻어온다.
        /////////////////////////////////////////////////////////////////////////////////////////////
        public int GetMyGroupWeaponScoreRank()
        {
            if (!Global.Data.User.IsLoaded)
            {
                return 0;
            }

            StringMap<int> ranker = this.GetGroupWeaponScoreTopRanker();
            if (ranker == null)
            {
                // Second GROUP_WEAPON_SCORE request with an empty callback, behind the one the
                // getter already sent.
                this.SetGroupWeaponScoreTop((Exception err, object rankAck) =>
                {
                });

                return 0;
            }

            if (!ranker.ContainsKey(Global.Data.User.Nick))
            {
                return 0;
            }

            return ranker[Global.Data.User.Nick];
        }


        public int GetGroupWeaponScoreRank(string nick)
        {
            StringMap<int> ranker = this.GetGroupWeaponScoreTopRanker();

            int rank = 0;

            if (ranker != null && ranker.ContainsKey(nick))
            {
                rank = ranker[nick];
            }

            return rank;
        }



        /// <summary>
        /// Reads newGroupweaponScoreRanks with the isList shift; rank -1 with isList true becomes
        /// slot 0.
        /// </summary>
        public GetRank.WeaponScoreAck.Summary GetGroupWeaponScoreRankInfo(int rank, bool isList = false)
        {
            if (isList)
            {
                rank++;
            }

            if (newGroupweaponScoreRanks == null || newGroupweaponScoreRanks.Count <= rank || rank < 0)
            {
                return null;
            }

            return newGroupweaponScoreRanks[rank];
        }

        /// <summary>
        /// 인덱스로 무기 스코어값을 가져온다.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public GetRank.WeaponScoreAck.Summary GetGroupWeaponScoreRankInfoByIndex(int nIndex)
        {
            if (newGroupweaponScoreRanks == null || newGroupweaponScoreRanks.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return newGroupweaponScoreRanks[nIndex];
        }

        /// <summary>
        /// 현재 갖고 있는 순위 정보 갯수를 리턴한다.
        /// </summary>
        public int GetGroupWeaponScoreRankCount()
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Throws KeyNotFoundException when today's group weapon map is absent.
            return this.weaponGroupScoreRankMap[pdt_part].Count;
        }

        #endregion



        #region 그룹 캐릭터 스코어
        // 캐릭터 스코어

        public List<GetRank.CharacterScoreAck.Summary> newGroupcharacterScoreRankList
        {
            get { return newGroupcharacterScoreRanks; }
        }

        /// <summary>
        /// Sends GROUP_CHARACTER_SCORE; the reply fills newGroupcharacterScoreRanks and
        /// characterGroupScoreRankMap and stamps dtRefreshGroupCharacterTime.
        /// </summary>
        public void SetGroupCharacterScore(Ranking.OnRecv onRecv = null)
        {
            ClearGroupCharacterScore();

            this.onFunRecv = onRecv;
            Singleton<ApiTrans>.Inst.Push(new GetRank.Req(GetRank.Req.e_Type.GROUP_CHARACTER_SCORE),
                    (string result, string reply, ReqBase req) => { onFunRecv = onRecv; this.AckGroupCharacterScore(result, reply, req); });
        }

        /// <summary>
        /// 캐릭터 스코어 초기화
        /// </summary>
        private void ClearGroupCharacterScore()
        {
            characterGroupScoreRankMap.Clear();
        }

        /// <summary>
        /// 서버로 부터 응답을 받으면 호출
        /// </summary>
        /// <param name="result"></param>
        /// <param name="reply"></param>
        public void AckGroupCharacterScore(string result, string reply, ReqBase req)
        {
            try
            {
                if (result == "success")
                {
                    Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                    // 랭킹리스트 셋팅
                    GetRank.CharacterScoreAck ack = NJson.Decode<GetRank.CharacterScoreAck>(reply);

                    iRefreshMaxMin = ack.retry;

                    DateTime now = Global.Utils.GlobalTime;
                    dtRefreshGroupCharacterTime = now;

                    string pdt_part = string.Format("{0:yyMMdd}", now);

                    if (newGroupcharacterScoreRanks.Count <= 0)
                    {
                        for (int i = 0; i <= 100; i++)
                        {
                            newGroupcharacterScoreRanks.Add(null);
                        }
                    }

                    if (ack != null)
                    {
                        StringMap<int> rankMap = new StringMap<int>();
                        for (int i = 0; i < ack.ranker.Count; ++i)
                        {
                            GetRank.CharacterScoreAck.Summary sum = ack.ranker[i];
                            // idx is the position in this reply; ClearGroupRankInfo does not reset
                            // slots, so older summaries beyond the new length keep their old idx
                            // values.
                            ack.ranker[i].idx = i;

                            rankMap[sum.nick] = sum.ranking;
                            newGroupcharacterScoreRanks[i] = sum;
                        }

                        characterGroupScoreRankMap[pdt_part] = rankMap;
                    }

                    if (onFunRecv != null)
                    {
                        onFunRecv(null, ack);
                        onFunRecv = null;
                    }
                }
            }
            catch (Exception exsg)
            {
                if (onFunRecv != null)
                {
                    onFunRecv(exsg, null);
                    onFunRecv = null;
                }

                AppLogger.OnException(exsg);
            }
        }

        /// <summary>
        /// 캐릭터 스코어 정보를 가져온다.
        /// </summary>
        /// <returns>이름, 순위</returns>
        public StringMap<int> GetGroupCharacterScoreTopRanker(Ranking.OnRecv onRecv = null)
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Absent after ClearGroupCharacterScore or a new day, which sends
            // GROUP_CHARACTER_SCORE and returns null.
            if (!this.characterGroupScoreRankMap.ContainsKey(pdt_part))
            {
                SetGroupCharacterScore(onRecv);
                return null;
            }

            // retry 가 0이 아니면서(캐쉬 사용을 안하고)
            // 순위 정보가 한번도 얻어진 적이 있는 상황에서(없음이 아니라는 뜻)
            // 업데이트 한 시간이 retry 시간을 넘어갔다면 리프레시!!!!
            if (iRefreshMaxMin != 0 && newGroupcharacterScoreRanks.Count > 0)
            {
                DateTime nowTime = Global.Utils.GlobalTime;
                DateTime CheckTime = dtRefreshGroupCharacterTime.AddMinutes(iRefreshMaxMin);

                if (nowTime > CheckTime)
                {
                    SetGroupCharacterScore(onRecv);
                    return null;
                }
            }

            // 갱신
            return characterGroupScoreRankMap[pdt_part];
        }

        // 내 랭킹 정보의 캐릭터 스코어를 얻어온다.
        /////////////////////////////////////////////////////////////////////////////////////////////
        public int GetMyGroupCharacterScoreRank()
        {
            if (!Global.Data.User.IsLoaded)
            {
                return 0;
            }

            StringMap<int> ranker = this.GetGroupCharacterScoreTopRanker();
            if (ranker == null)
            {
                // Second GROUP_CHARACTER_SCORE request with an empty callback, behind the one the
                // getter already sent.
                this.SetGroupCharacterScore((Exception err, object rankAck) =>
                {
                });

                return 0;
            }

            if (!ranker.ContainsKey(Global.Data.User.Nick))
            {
                return 0;
            }

            return ranker[Global.Data.User.Nick];
        }


        public int GetGroupCharacterScoreRank(string nick)
        {
            StringMap<int> ranker = this.GetGroupCharacterScoreTopRanker();

            int rank = 0;

            if (ranker != null && ranker.ContainsKey(nick))
            {
                rank = ranker[nick];
            }

            return rank;
        }

        /// <summary>
        /// Same shifted read as the other group readers; the check on karmaAccountRanks-style nulls
        /// is only a bounds check, so a null slot comes back as null.
        /// </summary>
        public GetRank.CharacterScoreAck.Summary GetGroupCharacterScoreRankInfo(int rank, bool isList = false)
        {
            if (isList)
            {
                rank++;
            }

            if (newGroupcharacterScoreRanks == null || newGroupcharacterScoreRanks.Count <= rank || rank < 0)
            {
                return null;
            }

            return newGroupcharacterScoreRanks[rank];
        }

        /// <summary>
        /// 인덱스로 캐릭터 스코어값을 가져온다.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public GetRank.CharacterScoreAck.Summary GetGroupCharacterScoreRankInfoByIndex(int nIndex)
        {
            if (newGroupcharacterScoreRanks == null || newGroupcharacterScoreRanks.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return newGroupcharacterScoreRanks[nIndex];
        }

        /// <summary>
        /// 현재 갖고 있는 순위 정보 갯수를 리턴한다.
        /// </summary>
        public int GetGroupCharacterScoreRankCount()
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Throws KeyNotFoundException when today's group character map is absent.
            return this.characterGroupScoreRankMap[pdt_part].Count;
        }

        #endregion

        #region 카마어카운트
        public List<GetRank.KarmaAccountAck.Summary> karmaAccountRanksList
        {
            get { return karmaAccountRanks; }
        }

        /// <summary>
        /// Sends GROUP_KARMA_ACCOUNT, handled by AckGroupKamraAccount, the only handler that
        /// filters entries before storing them.
        /// </summary>
        public void SetGroupKarmaAccount(Ranking.OnRecv onRecv = null)
        {
            ClearKarmaAccount();

            this.onFunRecv = onRecv;
            Singleton<ApiTrans>.Inst.Push(new GetRank.Req(GetRank.Req.e_Type.GROUP_KARMA_ACCOUNT), (string result, string reply, ReqBase req) => { onFunRecv = onRecv; this.AckGroupKamraAccount(result, reply, req); });
        }

        private void ClearKarmaAccount()
        {
            karmaAcountRankMap.Clear();
        }

        /// <summary>
        /// 서버로 부터 응답을 받으면 호출
        /// </summary>
        /// <param name="result"></param>
        /// <param name="reply"></param>
        public void AckGroupKamraAccount(string result, string reply, ReqBase req)
        {
            try
            {
                if (result == "success")
                {
                    Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                    // 랭킹리스트 셋팅
                    GetRank.KarmaAccountAck ack = NJson.Decode<GetRank.KarmaAccountAck>(reply);
                    // Also overwrites the shared iRefreshMaxMin used by all other getters.
                    iRefreshMaxMin = ack.retry;

                    DateTime now = Global.Utils.GlobalTime;
                    dtRefreshGroupKarmaTime = now;

                    string pdt_part = string.Format("{0:yyMMdd}", now);

                    if (karmaAccountRanks.Count <= 0)
                    {
                        for (int i = 0; i <= 100; i++)
                        {
                            karmaAccountRanks.Add(null);
                        }
                    }

                    if (ack != null)
                    {
                        StringMap<int> rankMap = new StringMap<int>();

                        // idxCounter packs kept entries to the front. Example: KarmaAccum values
                        // "5", "0", "3" give the first ranker idx 0 in slot 0 and the third idx 1
                        // in slot 1, while the second gets neither a slot nor a map entry and
                        // keeps its decoded idx.
                        int idxCounter = 0;
                        for (int i = 0; i < ack.ranker.Count; ++i)
                        {
                            GetRank.KarmaAccountAck.Summary sum = ack.ranker[i];
                            // An exact string match, so only the literal "0" is skipped; a value
                            // such as "00" is kept.
                            if (string.Equals(sum.KarmaAccum, "0")) continue;

                            ack.ranker[i].idx = idxCounter;

                            rankMap[sum.nick] = sum.ranking;
                            // Packing writes fewer slots than the reply has, so slots from
                            // idxCounter upward keep whatever an earlier reply left there.
                            karmaAccountRanks[idxCounter] = sum;
                            idxCounter++;
                        }

                        // Stored even when every ranker was skipped, leaving an empty map under
                        // today's key.
                        karmaAcountRankMap[pdt_part] = rankMap;
                    }

                    if (onFunRecv != null)
                    {
                        onFunRecv(null, ack);
                        onFunRecv = null;
                    }
                }
            }
            catch (Exception exsg)
            {
                if (onFunRecv != null)
                {
                    onFunRecv(exsg, null);
                    onFunRecv = null;
                }

                AppLogger.OnException(exsg);
            }
        }

        public StringMap<int> GetGroupKarmaAccountTopRanker(Ranking.OnRecv onRecv = null)
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // The count call runs only when the key exists, because || short-circuits, so it
            // cannot throw here. An empty map, as when every ranker had "0", sends a new request
            // on every call.
            if (!this.karmaAcountRankMap.ContainsKey(pdt_part) || GetGroupKarmaAccountRankCount() == 0)
            {
                SetGroupKarmaAccount(onRecv);
                return null;
            }

            // retry 가 0이 아니면서(캐쉬 사용을 안하고)
            // 순위 정보가 한번도 얻어진 적이 있는 상황에서(없음이 아니라는 뜻)
            // 업데이트 한 시간이 retry 시간을 넘어갔다면 리프레시!!!!
            if (iRefreshMaxMin != 0 && karmaAccountRanks.Count > 0)
            {
                DateTime nowTime = Global.Utils.GlobalTime;
                // Measured from dtRefreshGroupKarmaTime, stamped before the filtering loop runs.
                DateTime CheckTime = dtRefreshGroupKarmaTime.AddMinutes(iRefreshMaxMin);

                if (nowTime > CheckTime)
                {
                    SetGroupKarmaAccount(onRecv);
                    return null;
                }
            }

            // 갱신
            return karmaAcountRankMap[pdt_part];
        }

        // 내 랭킹 정보의 카르마 어카운트 를 얻어온다.
        /////////////////////////////////////////////////////////////////////////////////////////////
        public int GetMyGroupKamaAccountRank()
        {
            if (!Global.Data.User.IsLoaded)
            {
                return 0;
            }

            StringMap<int> ranker = this.GetGroupKarmaAccountTopRanker();
            if (ranker == null)
            {
                // Second GROUP_KARMA_ACCOUNT request with an empty callback, behind the one the
                // getter already sent.
                this.SetGroupKarmaAccount((Exception err, object rankAck) =>
                {
                });

                return 0;
            }

            if (!ranker.ContainsKey(Global.Data.User.Nick))
            {
                return 0;
            }

            return ranker[Global.Data.User.Nick];
        }


        public int GetGroupKarmaAccountRank(string nick)
        {
            StringMap<int> ranker = this.GetGroupKarmaAccountTopRanker();

            int rank = 0;

            if (ranker != null && ranker.ContainsKey(nick))
            {
                rank = ranker[nick];
            }

            return rank;
        }

        /// <summary>
        /// Slots are in packed order, so with isList true position 0 returns the second non-zero
        /// entry, in slot 1.
        /// </summary>
        public GetRank.KarmaAccountAck.Summary GetGroupKarmaAccountRankInfo(int rank, bool isList = false)
        {
            if (isList)
            {
                rank++;
            }

            if (karmaAccountRanks == null || karmaAccountRanks.Count <= rank || rank < 0)
            {
                return null;
            }

            return karmaAccountRanks[rank];
        }

        /// <summary>
        /// 인덱스로 카르마 어카운트 정보를 가져온다.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public GetRank.KarmaAccountAck.Summary GetGroupKarmaAccountInfoByIndex(int nIndex)
        {
            if (karmaAccountRanks == null || karmaAccountRanks.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return karmaAccountRanks[nIndex];
        }

        /// <summary>
        /// 현재 갖고 있는 순위 정보 갯수를 리턴한다.
        /// </summary>
        public int GetGroupKarmaAccountRankCount()
        {
            DateTime now = Global.Utils.GlobalTime;
            string pdt_part = string.Format("{0:yyMMdd}", now);

            // Throws KeyNotFoundException when today's karma map is absent; callers inside this
            // class check the key first.
            return this.karmaAcountRankMap[pdt_part].Count;
        }
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////////
        protected void GetTopRanking<T>(string url, Ranking.OnRecv onRecv) where T : new()
        {
            try
            {
                // The cache key is the plain URL; the version query added below is not part of it,
                // so each file name has a single entry.
                if (topRankMap.ContainsKey(url))
                {
                    App.Net.RankTopList.BaseAck cachedTopRankAck = (App.Net.RankTopList.BaseAck)topRankMap[url];
                    // An entry is served while Global.Utils.Secs() is below the ttl carried by the
                    // file itself; once reached, the file is downloaded again and the entry
                    // replaced.
                    if (Global.Utils.Secs() < cachedTopRankAck.ttl)
                    {
                        AppLogger.Debug("cached : " + url);
                        onRecv(null, cachedTopRankAck);
                        return;
                    }
                }

                // The file time of the current moment is appended as a version query, so every
                // request URL differs even when the file name repeats.
                Singleton<TransQueue>.Inst.AddJob(string.Format("{0}?version={1}", url, DateTime.Now.ToFileTime()),
                    delegate (object sender, string error, string body)
                    {
                        try
                        {
                            // A null or empty body gives the caller a new T with no error and is
                            // not cached, so the next call downloads again.
                            if (body == null || body.Length < 1)
                            {
                                onRecv(null, new T());
                                return;
                            }

                            // Any failure while inflating or decoding lands in the catch below and
                            // reaches onRecv with a null ack, leaving the old cache entry in
                            // place.
                            string json = Zlib.UnZip(body);
                            AppLogger.Debug(json);
                            T ack = NJson.Decode<T>(json);
                            // Stored before onRecv runs, so a callback that asks for the same URL
                            // again gets this object back while its ttl has not passed.
                            topRankMap[url] = ack;
                            onRecv(null, ack);
                        }
                        catch (Exception e)
                        {
                            // Exceptions thrown by onRecv itself also land here, so the callback
                            // may be called a second time with that exception.
                            onRecv(e, null);
                        }
                    }, 0f
                );
            }
            catch (Exception e)
            {
                // Exceptions from the cache lookup, such as a failed BaseAck cast, or from queuing
                // the job are reported here with a null ack.
                onRecv(e, null);
            }
        }
    }
}
