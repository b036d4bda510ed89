/*
 * Keeps the current user's guild state on the client and wraps each guild server call. A request
 * is built, gets the caller's OnRecv callback through SetTags, and is queued on
 * Singleton<Net.ApiTrans> with PushSync or Push. Its ...Ack handler (or an inline lambda) reads
 * the callback back from Tags, checks for "success", decodes the JSON reply with NJson, updates
 * data or Global.Data.User, and then calls the callback. Get fetches the cached Net.Guild only
 * while bRefreshInfo is set, so many handlers set the flag and chain into Get to hand callers
 * fresh data. Init wipes all membership state when the server reports the user is not in a guild,
 * a quit is pushed, or the user's own kick message arrives in chat.
 */
using Core.Utils;
using System;
using System.Collections.Generic;

namespace App.Data
{
    // 길드 정보
    public class Guild
    {
        // 길드 정보 갱신이 필요한 상태인지
        public bool bRefreshInfo = true;

        protected string localFile = string.Empty;

        // 길드 화면 On/Off
        protected bool visible = false;
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
                // Opening the guild screen always forces a refetch. Closing it only stores the
                // flag, but ChatAck reads that flag to decide whether to refetch while the screen
                // is shown.
                if (visible)
                {
                    bRefreshInfo = true;
                    Get(null);
                }
            }
        }

        // 길드 정보
        protected Net.Guild data;
        /// <summary>
        /// Stays null until the first successful GetAck, and is null again after Init or Clear. The
        /// handlers that write into data.bell, data.candy, data.joins or data.guildGold expect it
        /// to be loaded.
        /// </summary>
        public Net.Guild Data
        {
            get
            {
                return data;
            }
        }

        public delegate void OnChatRecvDelegatee();
        /// <summary>
        /// Raised by ChatAck after a batch brings at least one new message that is not EDIT_INFO.
        /// </summary>
        public event OnChatRecvDelegatee ChatRecvEvt;
        public void OnChatRecv()
        {
            if (ChatRecvEvt != null)
                ChatRecvEvt();
        }

        public delegate void OnUpdateDataDelegatee();
        /// <summary>
        /// Raised at the end of every successful GetAck, after the caller's callback has run.
        /// </summary>
        public event OnUpdateDataDelegatee UpdateDataEvt;
        public void OnUpdateData()
        {
            if (UpdateDataEvt != null)
                UpdateDataEvt();
        }

        public delegate void OnMemNotifyDelegatee(Enum.GUILD_MEM_GRD grade);
        /// <summary>
        /// Raised with QUIT by Init and with APPROVE by ApproveRecv once the guild has been fetched
        /// after an approval push.
        /// </summary>
        public event OnMemNotifyDelegatee MemNotifyEvt;
        public void OnMemNotify(Enum.GUILD_MEM_GRD grade)
        {
            if (MemNotifyEvt != null)
                MemNotifyEvt(grade);
        }

        // 길드 목록 요청 req
        protected Net.GuildList.Req pListReq = new Net.GuildList.Req();
        // < 페이지번호, 길드목록 >
        protected Dictionary<int, Net.GuildList.ItemList> findMap = new Dictionary<int, Net.GuildList.ItemList>();

        /// <summary>
        /// ex is null on success. pAck can be null even then: JoinAck for a pending application,
        /// Get when no refresh is needed, and Get's catch all call back with no ack.
        /// </summary>
        public delegate void OnRecv(Exception ex, Net.AckBase pAck = null);

        // 길드 채팅 서버에서 마지막 수신 mid
        protected string lastMid = string.Empty;

        // 길드 채팅 리스트
        protected Net.GuildChatList.ChatList chatList = new Net.GuildChatList.ChatList();
        public Net.GuildChatList.ChatList ChatList
        {
            get
            {
                return chatList;
            }
        }

        // 길드 채팅 받은 mid
        protected Dictionary<string, bool> chatMap = new Dictionary<string, bool>();

        // 길드 채팅에서 갱신이 필요하지 않은 이벤트
        protected Dictionary<Enum.GUILD_MSG_TYPE, bool> pIgnoreEvt;

        // 요청하는 mid
        protected string sendMid = string.Empty;

        /// <summary>
        /// Chat messages of type JOIN_REQ or TEXT never set bRefreshInfo in ChatAck. Any other type
        /// arriving in a dir 1 response does.
        /// </summary>
        public Guild()
        {
            pIgnoreEvt = new Dictionary<Enum.GUILD_MSG_TYPE, bool>();
            pIgnoreEvt[Enum.GUILD_MSG_TYPE.JOIN_REQ] = true;
            pIgnoreEvt[Enum.GUILD_MSG_TYPE.TEXT] = true;
        }

        /// <summary>
        /// Full reset for when membership ends. Unlike Clear, it also zeroes the user's guild id
        /// and UUID, raises QUIT through MemNotifyEvt and closes every sub panel. Callers are
        /// CheckAckResult, OnMemNotify for QUIT, OutAck and ChatAck.
        /// </summary>
        protected void Init()
        {
            chatList.Clear();
            chatMap.Clear();

            Global.Data.User.Guild = 0;
            Global.Data.User.GuildUUID = string.Empty;

            data = null;
            lastMid = string.Empty;
            Global.Info.GuildMid = string.Empty;

            bRefreshInfo = true;
            LastImpeach = 0L;

            Global.Info.ResetGuild();

            OnMemNotify(Enum.GUILD_MEM_GRD.QUIT);

            Global.Manager.UI.Panel.CloseAllSubPanel();
        }

        /// <summary>
        /// Drops the cached guild, chat and refresh state but leaves Global.Data.User's guild id
        /// and UUID as they are. It raises no event and closes no panels.
        /// </summary>
        public void Clear()
        {
            Global.Info.GuildMid = string.Empty;
            Global.Info.ResetGuild();
            chatList.Clear();
            chatMap.Clear();

            data = null;
            lastMid = string.Empty;
            bRefreshInfo = true;
            LastImpeach = 0L;

            Global.Info.ResetGuild();
        }

        protected void CheckAckResult(string result)
        {
            // Only "__guild_not_joined" changes anything, by running Init. Every other result is
            // ignored here, so callers still report failures themselves.
            switch (result)
            {
                // 길드에서 추방 당함
                case "__guild_not_joined":
                    this.Init();
                    break;

                default:
                    break;
            }
        }

        // Net.Guild.Season.state values (int), as MimicEventPopupPanel reads them
        public static class DataSeason
        {
            public static class EVENT_STEP
            {
                public const int PERSUATION = 1;        // 신청: the mimic event
                public const int PICK_UP_BELL = 2;      // fairy fruit / golden bell
                public const int END_PREV_SEASON = 3;   // rewards of the past season
            }
        }

        /// <summary>
        /// MimicCandyAck writes this field directly, so the setter's panel check below runs only
        /// when Season is assigned from outside.
        /// </summary>
        protected Net.Guild.Season season;

        public Net.Guild.Season Season
        {
            get
            {
                return this.season;
            }
            set
            {
                // The candy-info check runs only when an existing season is replaced by one with a
                // different state. The very first assignment, when season is still null, just
                // stores the value.
                if (this.season != null && this.season.state != value.state)
                {
                    Global.Manager.UI.Panel.CheckShowCandyInfo();
                }
                this.season = value;
            }
        }

        /// <summary>
        /// Set from bReward == 1 in GetAck and set to true after MimicRewardAck. While it is true,
        /// EnableMimicReward returns false.
        /// </summary>
        public bool IsMimicReward
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the impeach value from the last GetAck. Vote sets it to the current seconds, and
        /// Init and Clear reset it to 0.
        /// </summary>
        public long LastImpeach
        {
            get;
            set;
        }

        /// <summary>
        /// A stage qualifies only when it is beyond NowMax, season and data are loaded, the user
        /// has a guild, and the stage's reward has a nonzero MimicCandy. Example: stageNo 51,
        /// NowMax 50, state 1, now 900, end 1000, Mimic equal to Guild gives true. The same case
        /// with stageNo 50 gives false. An unknown state or any exception also gives false.
        /// </summary>
        public bool IsEnableMimic(int stageNo)
        {
            try
            {
                if (stageNo <= Global.Data.User.NowMax) return false;
                if (this.season == null || this.data == null) return false;
                if (Global.Data.User.Guild == 0) return false;
                if (!Global.Data.User.StageReward.ContainsKey(stageNo) ||
                    Global.Data.User.StageReward[stageNo].MimicCandy == 0) return false;

                long now = Global.Utils.Secs();
                switch (this.season.state)
                {
                    case 1:    //준비중
                        return now < this.season.end && Global.Data.User.Mimic == Global.Data.User.Guild;
                    case 2:    //진행중
                        return false;
                    case 3:    //지난 시즌까지만 허용
                        // Besides returning true after the season has ended, state 3 writes the
                        // user's guild id into Mimic as a side effect of the check.
                        if (this.season.end < now)
                            Global.Data.User.Mimic = Global.Data.User.Guild;
                        return this.season.end < now;
                }
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
            }
            return false;
        }

        public bool EnableMimicReward
        {
            get
            {
                // A reward already taken disables it outright.
                if (IsMimicReward.Equals(true))
                    return false;

                // The user's own member entry is found by GuildUUID in the guild held by
                // Global.Data.Guild. Its candy map is filled by MimicCandyAck.
                var join = Global.Data.Guild.Data.joins.Find(x => x.uuid == Global.Data.User.GuildUUID);
                if (join == null) return false;
                if (join.candy == null) return false;
                return true;
            }
        }

        // 길드 찾기 처음부터
        public void FindFirst(string name, OnRecv onRecv)
        {
            try
            {
                // Every search reuses the single pListReq, so the name set here stays in effect
                // for later FindNext calls.
                pListReq.name = name;
                pListReq.pageNo = 1;
                pListReq.SetTags(onRecv);

                Singleton<Net.ApiTrans>.Inst.PushSync(pListReq, ListAck);

                // Pages cached from an earlier search are dropped so they don't mix with results
                // for the new name.
                findMap.Clear();
                return;
            }
            catch (Exception ex)
            {
                onRecv(ex);
            }
        }

        // 길드 찾기 다음 페이지
        public void FindNext(OnRecv onRecv)
        {
            try
            {
                // Advances the shared request in place. Example: FindFirst queues page 1, and two
                // FindNext calls then queue pages 2 and 3. The page number is already advanced
                // before the reply arrives, even if that request fails.
                pListReq.pageNo++;
                pListReq.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(pListReq, ListAck);
                return;
            }
            catch (Exception ex)
            {
                onRecv(ex);
            }
        }

        // 현재 페이지 번호
        public int FindPageNo
        {
            get
            {
                return pListReq.pageNo;
            }
        }

        // 페이지 번호로 리스트 얻기
        public Net.GuildList.ItemList GetFindList(int pageNo)
        {
            try
            {
                // Returns null for any page whose ListAck has not stored a result yet.
                if (findMap.ContainsKey(pageNo))
                    return findMap[pageNo];
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // 현재 페이지 번호에 해당하는 길드 리스트 가져오기
        public Net.GuildList.ItemList FindList
        {
            get
            {
                return GetFindList(FindPageNo);
            }
        }

        // 길드 목록 응답
        protected void ListAck(string result, string reply, Net.ReqBase reqBase)
        {
            // reqBase is the shared pListReq, and its Tags carry the most recently set callback.
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    compl(new Exception(result));
                    return;
                }

                var pAck = NJson.Decode<Net.GuildList.Ack>(reply);
                // The page is stored under pListReq.pageNo as it stands when the reply is handled.
                findMap[pListReq.pageNo] = pAck.iList;
                compl(null, pAck);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 간단한 길드 정보 요청
        public void SummaryReq(long gid, OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildSummary.Req(gid);
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, SummaryAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 간단한 길드 정보 응답
        protected void SummaryAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    compl(new Exception(result));
                    return;
                }

                var pAck = NJson.Decode<Net.GuildSummary.Ack>(reply);
                // Sorts the members of the returned guild only. The cached data is left alone.
                pAck.guild.joins.SortByLv(pAck.guild);

                compl(null, pAck);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 길드 설립 요청
        public void OpenReq(Net.GuildOpen.Req req, OnRecv onRecv)
        {
            try
            {
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, OpenAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드 설립 응답
        protected void OpenAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    compl(new Exception(result));
                    return;
                }

                var pAck = NJson.Decode<Net.GuildOpen.Ack>(reply);
                // The server's remaining diamond count replaces the local balance before the guild
                // is fetched.
                Global.Data.User.Assets[Enum.ASSET.DIAMOND].SetCost(pAck.remain.value);

                // Chains into Get, so compl gets either the GetAck result or an immediate null-ack
                // callback if no refresh is pending.
                Get(compl);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 해당 길드가 유저 가가입 상태인지
        public bool IsJoinReq(long gid)
        {
            try
            {
                // WaitGuild maps a guild id to the second at which the pending application
                // expires.
                if (!Global.Data.User.WaitGuild.ContainsKey(gid))
                    return false;

                var secs = Global.Data.User.WaitGuild[gid];
                // Example: an application sent at 1000 stores 260200 (1000 + 259200). The check is
                // true at 200000 and false from 260200 on.
                return Global.Utils.Secs() < secs;
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
                return false;
            }
        }

        // 길드에 가입 요청
        public void Join(long gid, OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildJoin.Req(gid);
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, JoinAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드에 가입 요청 응답
        protected void JoinAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    compl(new Exception(result));
                    return;
                }

                var pAck = NJson.Decode<Net.GuildJoin.Ack>(reply);
                // Grade 4 takes the path that forces a refresh and fetches the guild. Any other
                // grade is treated as a pending application.
                if (pAck.grade == 4)
                {
                    this.bRefreshInfo = true;
                    Get(compl);
                    return;
                }
                var req = (Net.GuildJoin.Req)reqBase;

                // 가입 대기 유저 목록에 보관
                var now = Global.Utils.Secs();
                var data = Global.Data.User.WaitGuild;
                // 1 * 24 * 60 * 60 * 3 = 259200 seconds, which IsJoinReq compares against the
                // current seconds.
                data[req.gid] = now + (1 * 24 * 60 * 60 * 3);     // 3일 보관 - 변하지 않음

                // Completes with no ack because nothing but the local wait entry changed.
                compl(null);
                return;
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 해당 길드에 가입 승인/거절 여부 알림 Push
        public void OnMemNotify(Net.GuildMemNotify.Ack notify)
        {
            try
            {
                // Grades other than APPROVE and QUIT are ignored.
                switch ((Enum.GUILD_MEM_GRD)notify.grade)
                {
                    case Enum.GUILD_MEM_GRD.APPROVE:
                        Global.Data.User.Guild = notify.gid;
                        // Approval by one guild drops every pending application to other guilds.
                        Global.Data.User.WaitGuild.Clear();

                        // ApproveRecv re-raises APPROVE only after the fetch completes. If
                        // bRefreshInfo is false, Get calls back at once and APPROVE fires without
                        // a server fetch.
                        Get(ApproveRecv);
                        break;
                    case Enum.GUILD_MEM_GRD.QUIT:
                        Init();
                        break;
                }
            }
            catch (Exception ex)
            {
                AppLogger.OnException(ex, false);
            }
        }

        // 길드 정보 얻기랑 같이하는 가입 승인 갱신
        protected void ApproveRecv(Exception ex, Net.AckBase pAck = null)
        {
            try
            {
                // A failed fetch is only logged, so listeners get no APPROVE event in that case.
                if (ex != null)
                {
                    AppLogger.OnException(ex, false);
                    return;
                }

                OnMemNotify(Enum.GUILD_MEM_GRD.APPROVE);
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }

        // 길드 정보 요청 데이터가 달라졌으면 bRefreshInfo = true 상태로 설정필요
        public void Get(OnRecv onRecv)
        {
            try
            {
                // Without a pending refresh, the callback runs at once with no error and no ack,
                // and data stays as cached.
                if (!bRefreshInfo)
                {
                    if (onRecv != null)
                        onRecv(null);
                    return;
                }

                var req = new Net.GuildGet.Req(0);
                // The flag is cleared before queuing, so repeated calls while this request is in
                // flight complete immediately instead of sending duplicates.
                bRefreshInfo = false;
                req.SetTags(onRecv);

                Singleton<Net.ApiTrans>.Inst.Push(req, GetAck);
                return;
            }
            catch (Exception)
            {
                // A thrown exception is reported the same way as the no-refresh case, as
                // onRecv(null) with no error.
                if (onRecv != null)
                    onRecv(null);
                return;
            }
        }
        void InitJoinCandy()
        {
        }

        // 길드 정보 응답
        protected void GetAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                // Runs before the success check, so a "__guild_not_joined" reply resets everything
                // through Init, which also sets bRefreshInfo again. Other failures leave the flag
                // false until something sets it.
                CheckAckResult(result);

                if (result != "success")
                {
                    if (compl != null)
                        compl(new Exception(result));
                    return;
                }
                var req = (Net.GuildGet.Req)reqBase;
                var pAck = NJson.Decode<Net.GuildGet.Ack>(reply);

                Global.Data.User.Guild = pAck.guild.gid;
                Global.Data.User.Mimic = pAck.mimicGid;
                Global.Data.User.GuildUUID = pAck.uuid;
                req.version = pAck.version;

                // Captured before data is replaced. The follow-up below runs only on the first
                // load after startup, Init or Clear.
                bool firstUpdate = (data == null);
                this.data = pAck.guild;
                data.joins.SortByLv(data);
                this.IsMimicReward = (pAck.bReward == 1);
                this.LastImpeach = pAck.impeach;

                // The caller's callback sees the new data before the chat and candy follow-ups are
                // queued and before UpdateDataEvt fires.
                if (compl != null)
                    compl(null, pAck);

                if (firstUpdate == true)
                {
                    this.lastMid = pAck.guild.lastMid;
                    // Seeds chat paging from the guild's lastMid and loads with direction 2.
                    // ChatAck never raises the refresh flag for that direction.
                    GetChatList(direction: 2);

                    // Fetches the season and candy state with a callback that does nothing.
                    MimicCandy((ex, ack) => { });
                }

                OnUpdateData();
            }
            catch (Exception e)
            {
                if (compl != null)
                    compl(e);
            }
        }

        // 길드 탈퇴 요청
        public void Out(OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildOut.Req();
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, OutAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드 탈퇴 응답
        protected void OutAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    compl(new Exception(result));
                    return;
                }

                // The local state is reset before compl runs, so the caller already sees the user
                // as guildless.
                Init();

                compl(null);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 길드원 설정 변경
        public void EditMem(Enum.GUILD_MEM_GRD grade, string uuid, OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildMemEdit.Req();
                req.uuid = uuid;
                // The grade enum is sent as its integer value.
                req.grade = (int)grade;
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, EditMemAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드원 설정 변경 응답
        protected void EditMemAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    CheckAckResult(result);
                    compl(new Exception(result));
                    return;
                }

                // A member change alters the guild, so a refresh is forced and compl receives the
                // refreshed GetAck result.
                bRefreshInfo = true;
                Get(compl);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 길드 변경
        public void EditInfo(Net.GuildInfoEdit.Req req, OnRecv onRecv)
        {
            try
            {
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, EditMemAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드 변경 응답
        protected void EditInfoAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    CheckAckResult(result);
                    compl(new Exception(result));
                    return;
                }

                Get(compl);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 채팅 전송
        public void SendChat(string message)
        {
            try
            {
                var req = new Net.GuildChatSend.Req(message);
                // No callback is attached, and the local chatList is not changed here. Messages
                // enter it only through ChatAck.
                Singleton<Net.ApiTrans>.Inst.Push(req, null);
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }

        // 길드 요정의 하루 1회 받을 수 있는 수량 요청
        public void PotionReq()
        {
            try
            {
                var req = new Net.GuildPotionReq.Req();
                // Fire-and-forget, so any reply or failure is not handled in this class.
                Singleton<Net.ApiTrans>.Inst.Push(req, null);
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }


        // 채팅 리시브 요청
        public void GetChatList(int direction = 1)
        {
            try
            {
                // Chat paging needs the guild to be loaded first.
                if (data == null) 
                    return;

                // The lock on data makes the check and update of sendMid a single step for callers
                // that share the same data instance.
                lock (data)
                {
                    // A request goes out only when none is pending for the current lastMid.
                    // ChatAck's finally clears sendMid. Example: lastMid "g.5" with empty sendMid
                    // sends a request and sets sendMid to "g.5", and a second call before the
                    // reply sends nothing. While lastMid is empty, as after Init, the two match
                    // and nothing is sent.
                    if (sendMid != lastMid)
                    {
                        var req = new Net.GuildChatList.Req();
                        req.dir = direction;
                        req.mid = lastMid;

                        sendMid = lastMid;
                        Singleton<Net.ApiTrans>.Inst.Push(req, ChatAck);
                    }
                }

                return;
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
                return;
            }
        }

        // 채팅 도착 응답
        protected void ChatAck(string result, string reply, Net.ReqBase reqBase)
        {
            try
            {
                if (result != "success")
                {
                    // A failed fetch only checks for the not-joined case. The finally below still
                    // clears sendMid.
                    CheckAckResult(result);
                    return;
                }

                var req = (Net.GuildChatList.Req)reqBase;
                var pAck = NJson.Decode<Net.GuildChatList.Ack>(reply);

                bool chatRecv = false;
                for (int i = 0; i < pAck.chats.Count; i++)
                {
                    var item = pAck.chats[i];

                    // 이전 메세지 무시
                    if (chatMap.ContainsKey(item.mid))
                        continue;
                    chatMap[item.mid] = true;

                    var type = (Enum.GUILD_MSG_TYPE)item.type;

                    // 길드 채팅에서 갱신이 필요한지 체크
                    if (req.dir == 1 && pIgnoreEvt.ContainsKey(type) == false)
                        bRefreshInfo = true;

                    // 길드창 정보 갱신이 필요하면 UI 갱신
                    // 정보 수정시 길드 채팅 무시
                    if (type != Enum.GUILD_MSG_TYPE.EDIT_INFO)
                    {
                        chatRecv = true;
                        chatList.Add(item);
                    }

                    // 유저가 탈퇴창에 있고 해당 길드에서 추방 메세지 수신시
                    if (type == Enum.GUILD_MSG_TYPE.QUIT && item.uuid == Global.Data.User.GuildUUID)
                    {
                        Init();
                        return;
                    }
                }

                // Also runs when every message in the batch was a duplicate, so the list is
                // re-sorted and lastMid refreshed even when nothing new is shown.
                if (pAck.chats.Count > 0 && chatList.Count > 0)
                {
                    chatList.Sort((x, y) =>
                    {
                        var ret = x.date.CompareTo(y.date);
                        if (ret != 0)
                            return ret;
                        // Ties on date are broken by the number after the first '.' in mid,
                        // compared as integers. Example: "x.9" sorts before "x.10", although a
                        // string compare would put it after. A mid without a '.' throws, and the
                        // catch logs it.
                        var num1 = Convert.ToInt32(x.mid.Split('.')[1]);
                        var num2 = Convert.ToInt32(y.mid.Split('.')[1]);
                        return num1 - num2;
                    });

                    // Keeps the newest 200 after sorting. Example: 195 stored plus 10 new gives
                    // 205, and the 5 oldest are removed.
                    while (chatList.Count > 200)
                        chatList.RemoveAt(0);

                    // The newest mid becomes the starting point sent by the next GetChatList.
                    lastMid = chatList[chatList.Count - 1].mid;

                    if (chatRecv)
                        OnChatRecv();
                }

                // 정보 갱신 필요하면 갱신
                if (bRefreshInfo && Visible) Get(null);

                return;
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
                return;
            }
            finally
            {
                // Clearing sendMid on every exit, including failures and the kick return, lets
                // GetChatList send again.
                sendMid = string.Empty;
            }
        }

        // 길드 서신 전송 요청
        public void SendInbox(string title, string body, OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildInboxSend.Req();
                req.title = title;
                req.body = body;
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, SendInboxAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드 서신 전송 응답
        protected void SendInboxAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    CheckAckResult(result);
                    compl(new Exception(result));
                    return;
                }

                // The decoded ack is passed straight to the caller, and no local state changes.
                compl(null, NJson.Decode<Net.GuildInboxSend.Ack>(reply));
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 길드 특수 상자 요청
        public void GoldenBell(int idx, OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildGoldenBell.Req(idx);
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, GoldenBellAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드 특수 상자 요청 응답
        protected void GoldenBellAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    CheckAckResult(result);
                    compl(new Exception(result));
                    return;
                }

                var req = (Net.GuildGoldenBell.Req)reqBase;
                var pAck = NJson.Decode<Net.GuildGoldenBell.Ack>(reply);

                // The remaining-asset entry names its asset by index, and that balance is
                // overwritten with the server value.
                Global.Data.User.Assets[(Enum.ASSET)pAck.remain.idx].SetCost(pAck.remain.value);
                // The bell slot chosen by the request is written locally before the guild is
                // fetched again.
                data.bell[req.idx] = pAck.uuid;

                Get(compl);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 길드 모의전 보상 요청
        public void MimicReward(OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildMimicReward.Req();
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, MimicRewardAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드 모의전 보상 요청 응답
        protected void MimicRewardAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                if (result != "success")
                {
                    CheckAckResult(result);
                    compl(new Exception(result));
                    return;
                }

                var pAck = NJson.Decode<Net.GuildMimicReward.Ack>(reply);
                foreach (var av in pAck.gains)
                {
                    // Each gain key is a weapon id stored as a string and converted to int. Its
                    // value is the count added to the weapon inventory.
                    Global.Data.User.AddWeaponInven(Convert.ToInt32(av.Key), (int)av.Value);
                }
                data.guildGold = pAck.guildGold;
                // Marks the reward as taken, which turns EnableMimicReward false.
                this.IsMimicReward = true;
                compl(null, pAck);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 길드 모의전 캔디 요청
        public void MimicCandy(OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildMimicCandy.Req();
                req.SetTags(onRecv);
                // Uses Push rather than PushSync, the same queue call that GetAck's first-load
                // follow-up goes through.
                Singleton<Net.ApiTrans>.Inst.Push(req, MimicCandyAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드 모의전 캔디 요청 응답
        protected void MimicCandyAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                // "__guild_not_reward_period" is treated as a partial success: the reply is still
                // decoded for its season.
                if (result != "__guild_not_reward_period" && result != "success")
                {
                    CheckAckResult(result);
                    compl(new Exception(result));
                    return;
                }

                var pAck = NJson.Decode<Net.GuildMimicCandy.Ack>(reply);
                this.season = pAck.season;

                // In that case the method returns without calling compl, so the caller's callback
                // never runs.
                if (result == "__guild_not_reward_period")
                    return;

                // The guild's candy map is rebuilt from the reply. A null candy entry leaves it
                // empty.
                data.candy.Clear();
                if (pAck.candy != null)
                {
                    foreach (var av in pAck.candy)
                    {
                        data.candy[av.Key] = (int)av.Value;
                    }
                }

                // Only the user's own member entry gets the join map. Other members' candy is left
                // as it was.
                var join = data.joins.Find(x => x.uuid.Equals(Global.Data.User.GuildUUID));
                if (join != null)
                {
                    join.candy = pAck.join;
                }

                // Each key of the join map is an asset index converted to int, and that asset's
                // balance is overwritten with its value.
                foreach (var av in pAck.join)
                {
                    var asset = (Enum.ASSET)Convert.ToInt32(av.Key);
                    Global.Data.User.Assets[asset].SetCost(av.Value.ToString());
                }
                compl(null, pAck);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }
        /// <summary>
        /// Empties the candy map of every member in the cached guild. It needs data and each
        /// member's candy map to be non-null.
        /// </summary>
        public void MimicCandyClear()
        {
            foreach (var join in data.joins)
            {
                var candy = join.candy;
                candy.Clear();
            }
        }

        // 길드 모의전 참가 길드 수
        public void MimicJoins(OnRecv onRecv)
        {
            try
            {
                // Outside season state 2 the count is reported as 0 right away, with no server
                // call.
                if (season.state != 2)
                {
                    var ack = new Net.GuildMimicJoins.Ack();
                    ack.count = 0;

                    onRecv(null, ack);
                    return;
                }

                // A count already cached for this season index is reused. Example: season.idx 12
                // and mimicJoinsSeason 12 answer from data.mimicJoins.
                if (data.mimicJoinsSeason == season.idx)
                {
                    var ack = new Net.GuildMimicJoins.Ack();
                    ack.count = data.mimicJoins;

                    onRecv(null, ack);
                    return;
                }

                var req = new Net.GuildMimicJoins.Req();
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.PushSync(req, MimicJoinsAck);
                return;
            }
            catch (Exception e)
            {
                onRecv(e);
            }
        }

        // 길드 모의전 참가 길드 수
        protected void MimicJoinsAck(string result, string reply, Net.ReqBase reqBase)
        {
            var compl = (OnRecv)reqBase.Tags;
            try
            {
                // The count is cached together with the season index current when the reply
                // arrives, which is what MimicJoins checks later.
                var pAck = NJson.Decode<Net.GuildMimicJoins.Ack>(reply);

                data.mimicJoins = pAck.count;
                data.mimicJoinsSeason = season.idx;

                compl(null, pAck);
            }
            catch (Exception e)
            {
                compl(e);
            }
        }

        // 길드장 투표
        public void Vote(int idx, int value)
        {
            try
            {
                var req = new Net.GuildVote.Req();
                req.idx = idx;
                req.value = value;

                // Fire-and-forget vote. LastImpeach is set to now as soon as the request is
                // queued, without waiting for a reply. Any exception is swallowed.
                Singleton<Net.ApiTrans>.Inst.Push(req, null);
                LastImpeach = Global.Utils.Secs();
            }
            catch (Exception)
            {

            }
        }

        // 해당 길드원 레이드 참여수 증가
        public void AddRaidJoinNum(string uuid)
        {
            try
            {
                // The member is looked up by uuid in the guild held by Global.Data.Guild. An
                // unknown uuid does nothing.
                var guildData = Global.Data.Guild.Data.joins.Find(x => x.uuid == uuid);
                if (guildData == null) return;

                var lastDate = Global.Utils.ToLocalTime(guildData.raidDate);
                var now = Global.Utils.ToLocalTime();

                // The count restarts when the last raid date falls on a different local day than
                // today. Example: raidNum 3 with a raidDate from yesterday becomes 1.
                if (lastDate.Year != now.Year || lastDate.Month != now.Month || lastDate.Date != now.Date)
                {
                    guildData.raidNum = 0;
                }
                guildData.raidNum++;
            }
            catch (Exception e)
            {
                DebugX.LogError(e);
            }
        }
        // 길드 상점 과일가게 구매 요청
        public void GuildFruitShop(int index, OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildFruitShop.Req(index);
                req.SetTags(onRecv);
                // Handles the reply inline rather than through a separate Ack method. A failed
                // result is thrown so the inner catch reports it through onRecv.
                Singleton<Net.ApiTrans>.Inst.Push(req, ((result, reply, reqBase1) =>
                {
                    try
                    {
                        if (result != "success") throw new Exception(result);

                        var pAck = NJson.Decode<Net.GuildFruitShop.Ack>(reply);
                        // The returned uuid is stored in the bell slot for the bought index, and
                        // the diamond balance is overwritten with the remaining value.
                        this.data.bell[req.Index] = pAck.uuid;
                        Global.Data.User.Assets[Enum.ASSET.DIAMOND].SetCost(pAck.remain.value);

                        onRecv(null, pAck);
                    }
                    catch (Exception e) { onRecv(e); }
                }));
            }
            catch (Exception e) { onRecv(e); }
        }

        // 길드 장터시즌 상점 구매 요청
        public void BuyGuildMasterShop(int index, OnRecv onRecv)
        {
            try
            {
                var req = new Net.BuyGuildMasterShop.Req(index);
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.Push(req, ((result, reply, reqBase) =>
                {
                    try
                    {
                        if (result != "success") throw new Exception(result);

                        var pAck = NJson.Decode<Net.BuyGuildMasterShop.Ack>(reply);
                        // Shop history is keyed by GuildShopIdx. A new purchase adds an entry, and
                        // a repeat replaces the old one.
                        if (!this.data.historys.ContainsKey(pAck.history.GuildShopIdx))
                            this.data.historys.Add(pAck.history.GuildShopIdx, pAck.history);
                        else
                            this.data.historys[pAck.history.GuildShopIdx] = pAck.history;

                        // sellType 1 makes value the new diamond balance and 3 makes it the new
                        // guild gold. Any other sellType changes no balance.
                        if (pAck.sellType == 1)
                            Global.Data.User.Assets[Enum.ASSET.DIAMOND].SetCost(pAck.value);
                        else if (pAck.sellType == 3)
                            this.data.guildGold = pAck.value;

                        onRecv(null, pAck);
                    }
                    catch (Exception e) { onRecv(e); }
                }));
            }
            catch (Exception e) { onRecv(e); }
        }

        // 길드 장터 시즌 상점 구매 기록 요청
        public void GetGuildShopHistory(OnRecv onRecv)
        {
            try
            {
                var req = new Net.GetGuildShopHistory.Req();
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.Push(req, ((result, reply, reqBase) =>
                {
                    try
                    {
                        if (result != "success") throw new Exception(result);

                        var pAck = NJson.Decode<Net.GetGuildShopHistory.Ack>(reply);

                        // The cached history is replaced by the server's list. A duplicate
                        // GuildShopIdx in that list throws on Add and is logged and passed to
                        // onRecv.
                        if (this.data.historys != null) this.data.historys.Clear();
                        for (int i = 0; i < pAck.history.Count; i++)
                            this.data.historys.Add(pAck.history[i].GuildShopIdx, pAck.history[i]);

                        onRecv(null, pAck);
                    }
                    catch (Exception e)
                    {
                        AppLogger.OnException(e, false);
                        onRecv(e);
                    }
                }));
            }
            catch (Exception e) { onRecv(e); }
        }
        // 길드 골드 상승 요청
        public void GuildGoldUp(OnRecv onRecv)
        {
            try
            {
                var req = new Net.GuildGoldUp.Req();
                req.SetTags(onRecv);
                Singleton<Net.ApiTrans>.Inst.Push(req, ((result, reply, reqBase) =>
                {
                    try
                    {
                        if (result != "success") throw new Exception(result);

                        // Only the decoded ack is passed on. No cached guild field is updated
                        // here.
                        var pAck = NJson.Decode<Net.GuildGoldUp.Ack>(reply);
                        onRecv(null, pAck);
                    }
                    catch (Exception e)
                    {
                        AppLogger.OnException(e, false);
                        onRecv(e);
                    }
                }));
            }
            catch (Exception e) { onRecv(e); }
        }
    }
}
