/*
 * Gathers shared UI helpers: formatting second counts and date spans as localized strings, parsing
 * colors, attaching prefab instances, collecting named child transforms, shuffling lists, and
 * resolving icons, prices and stats from the loaded table data. Most text goes through UIText,
 * which reads the UI text table and falls back to the earlyUICode dictionary when reading the
 * table throws. The time formatters call UIText through Global.Manager.UI.Util rather than this
 * instance, so they depend on that global being set. InitUtil must run before UIText's fallback or
 * GetTitleLoge can succeed, because it fills both dictionaries they read.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

using Core.Utils;

using JsonFx.Json;

using Table;
using Table.Sheet;

using App.Manager;

namespace App.UI
{
    public class Util
    {
        /// <summary>
        /// Code-to-text map loaded by InitUtil from InitData/InitUICode; UIText uses it only when
        /// reading the text table throws.
        /// </summary>
        Dictionary<string, string> earlyUICode;
        /// <summary>
        /// Language-to-title map loaded by InitUtil from InitData/LogoTitle and read by
        /// GetTitleLoge.
        /// </summary>
        Dictionary<string, string> logoTitle;
        /// <summary>
        /// Name fragments that decide which children GetAllChild collects; a child qualifies if its
        /// name contains any of them anywhere, not only as a prefix.
        /// </summary>
        List<string>                apply;

        public Util()
        {
            apply = new List<string>();
            apply.Add("LB");
            apply.Add("GO");
            apply.Add("SP");
        }

        public void InitUtil()
        {
            // Resources.Load returns null for a missing asset, so a missing InitData file makes
            // the following .text access throw.
            TextAsset file = Resources.Load<TextAsset>("InitData/InitUICode");
            earlyUICode = NJson.Decode<Dictionary<string, string>>(file.text);

            TextAsset file2 = Resources.Load<TextAsset>("InitData/LogoTitle");
            logoTitle = NJson.Decode<Dictionary<string, string>>(file2.text);
        }

        /// <summary>
        /// Prefab 세팅
        /// </summary>
        public GameObject SetChild(GameObject parent, GameObject go, int layer = -1)
        {
            if (go != null && parent != null) 
            {
                // Reparents the object and resets its local position, rotation and scale, so it
                // sits exactly at the parent's origin whatever its old world placement was.
                Transform t = go.transform;
                t.parent = parent.transform;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                
                // -1 inherits the parent's layer, 0 to 31 are used as given, and any other value
                // leaves the object's own layer unchanged.
                if (layer == -1)
                {
                    go.layer = parent.layer;
                }
                else if (layer > -1 && layer < 32)
                {
                    go.layer = layer;
                }

                // Toggling off then on leaves the object active, and if it was already active,
                // Unity runs its OnDisable and OnEnable callbacks again under the new parent.
                go.SetActive(false);
                go.SetActive(true);
            }
            // With a null parent or object nothing is changed and the object is returned as
            // passed.
            return go;
        }

        /// <summary>
        /// 색상변경
        /// </summary>
        public Color32 ConvertColor(string str)
        {
            // Null or empty input yields fully transparent black instead of throwing.
            if (str == null || str.Length == 0)
            {
                Color32 col = new Color32(0, 0, 0, 0);
                return col;
            }

            // Expects four comma-separated integers in R,G,B,A order, such as "255,128,0,255";
            // fewer than four parts throws, and the cast to byte keeps only the low 8 bits of each
            // value.
            string[] array = str.Split(',');
            Color32 color = new Color32((byte)Convert.ToInt32(array[0]), (byte)Convert.ToInt32(array[1]), (byte)Convert.ToInt32(array[2]), (byte)Convert.ToInt32(array[3]));
            return color;
        }

        /// <summary>
        /// 16진수 texture색상변경
        /// </summary>
        public Color32 ConvertColorHex(string str)
        {
            byte[] col = new byte[4];
            // Reads exactly eight hex digits as RRGGBBAA with no leading '#', so "FF000080" gives
            // 255, 0, 0, 128; a shorter string makes Substring throw.
            for(int i=0; i<4; ++i)
            {
                col[i] = Convert.ToByte(str.Substring(i*2, 2), 16);
            }
            return new Color32(col[0], col[1], col[2], col[3]);
        }

        /// <summary>
        /// 초->시간표시
        /// </summary>
        public string ConvetSecToTimeString(long sec, int type = 1)
        {
            // Hours are not reduced modulo a day, so 90000 seconds formats as "25:00:00" under
            // type 1.
            int hour = (int)sec / 3600;
            int moniute = ((int)sec % 3600) / 60;
            int second = ((int)sec % 3600) % 60;

            // Adding the int 0 to a string prepends "0", padding single digits to two, so 5
            // becomes "05".
            string hourStr = hour.ToString().Length < 2 ? 0 + hour.ToString() : hour.ToString();
            string moniuteStr = moniute.ToString().Length < 2 ? 0 + moniute.ToString() : moniute.ToString();
            string secondStr = second.ToString().Length < 2 ? 0 + second.ToString() : second.ToString();
            switch (type)
            {
                case 1:
                    return hourStr + ":" + moniuteStr + ":" + secondStr;
                case 2:
                    return moniuteStr + ":" + secondStr;
                case 3:
                    // Type 3 drops seconds by rounding minutes up: 3661 seconds is 1 h 1 m 1 s,
                    // which becomes "01:02".
                    if (second > 0)
                    {
                        moniute++;
                        moniuteStr = moniute.ToString().Length < 2 ? 0 + moniute.ToString() : moniute.ToString();
                    }
                    return hourStr + ":" + moniuteStr;
                default:
                    break;
            }

            // Any type other than 1, 2 or 3 returns an empty string.
            return string.Empty;
        }

        /// <summary>
        /// 초->시간표시(단위변경)
        /// </summary>
        public string ConvertSecToTimeUnitString(long sec)
        {
            // Only the largest nonzero unit is shown: 90000 seconds gives day 1 and returns "1"
            // plus the text for UI_ETC_148, and 59 seconds falls through to the seconds branch.
            int day = (int)sec / 86400;
            // Total hours, not the remainder after days; it is only read when day is 0, so the two
            // agree there.
            int hour = (int)sec / 3600;
            int moniute = ((int)sec % 3600) / 60;
            int second = ((int)sec % 3600) % 60;

            string time = string.Empty;
            if (day > 0)
            {
                time = day + " " + Global.Manager.UI.Util.UIText("UI_ETC_148");
            }
            else if (hour > 0)
            {
                time = hour + " " + Global.Manager.UI.Util.UIText("UI_ETC_149");
            }
            else if(moniute > 0)
            {
                time = moniute + " " + Global.Manager.UI.Util.UIText("UI_ETC_150");
            }
            else
            {
                time = second + " " + Global.Manager.UI.Util.UIText("UI_ETC_151");
            }

            return time;
        }

        /// <summary>
        /// 초->시간표시(단위변경)
        /// </summary>
        public string ConvertSecToTimeTypeString(long sec, int type)
        {
            // Unlike the methods above, this keeps the values as long without casting, so spans
            // beyond int range still divide correctly.
            long day = sec / 86400;
            long hour = sec / 3600;
            long moniute = (sec % 3600) / 60;
            string time = string.Empty;

            switch (type)
            {
                case 1: // day hour
                    if (day > 0)
                    {
                        time += day + " " + Global.Manager.UI.Util.UIText("UI_ETC_121");
                        // Recomputes hour as the remainder after whole days, so 90000 seconds
                        // shows as 1 day and 1 hour rather than 1 day and 25 hours.
                        hour = (sec % 86400) / 3600;
                        time += hour + " " + Global.Manager.UI.Util.UIText("UI_ETC_122");
                    }
                    else if (hour > 0)
                    {
                        time += hour + " " + Global.Manager.UI.Util.UIText("UI_ETC_122");
                        time += moniute + " " + Global.Manager.UI.Util.UIText("UI_ETC_123");
                    }
                    else
                    {
                        // Below one hour only minutes are shown, so anything under 60 seconds
                        // reads as 0 minutes.
                        time = moniute + " " + Global.Manager.UI.Util.UIText("UI_ETC_123");
                    }
                    break;
                case 2: // day / hour / minute
                    if (day > 0)
                    {
                        time = day + " " + Global.Manager.UI.Util.UIText("UI_ETC_121");
                    }
                    else if (hour > 0)
                    {
                        time = hour + " " + Global.Manager.UI.Util.UIText("UI_ETC_122");
                    }
                    else
                    {
                        time = moniute + " " + Global.Manager.UI.Util.UIText("UI_ETC_123");
                    }
                    break;
            }
            // Types other than 1 and 2 fall through the switch and return an empty string.
            return time;
        }

        /// <summary>
        /// 초->시간표시(단위변경)
        /// </summary>
        public string ConvertTimeToLang(DateTime now, DateTime prev, bool isDisplay = true)
        {
            string time = string.Empty;
            // The span is now minus prev, so a prev in the future gives a negative span whose
            // components are all zero or negative.
            TimeSpan time_span = now - prev;

            // Tests the seconds component, not the total; for a negative span this is false unless
            // the seconds part happens to be 0, and then no unit below passes its > 0 test, so the
            // seconds branch shows the zero or negative seconds value.
            if (time_span.Seconds >= 0)
            {
                // Each nonzero component is appended in turn, so 1 day, 0 hours and 5 minutes
                // yields two parts with the hours skipped; seconds are shown only when no larger
                // unit was added.
                if (time_span.Days > 0)
                {
                    time += time_span.Days + " " + Global.Manager.UI.Util.UIText("UI_ETC_121") + " ";
                }

                if (time_span.Hours > 0)
                {
                    time += time_span.Hours + " " + Global.Manager.UI.Util.UIText("UI_ETC_122") + " ";
                }

                if (time_span.Minutes > 0)
                {
                    time += time_span.Minutes + " " + Global.Manager.UI.Util.UIText("UI_ETC_123") + " ";
                }

                if (time == string.Empty)
                {
                    time += time_span.Seconds + " " + Global.Manager.UI.Util.UIText("UI_Character_024") + " ";
                }
            }
            else
            {
                time += 0 + " " + Global.Manager.UI.Util.UIText("UI_Character_024") + " ";
            }

            if (isDisplay)
                time = time + " " + Global.Manager.UI.Util.UIText("UI_ETC_124");

            return time;
        }

        /// <summary>
        /// Short form of ConvertTimeToLang that shows only the largest nonzero unit; with
        /// isRemoveSecond, any span under a minute or with negative seconds becomes the UI_Chat_10
        /// text instead.
        /// </summary>
        public string ConvertTimeToLangShort(DateTime now, DateTime prev, bool isDisplay = true, bool isRemoveSecond = false)
        {
            string time = string.Empty;
            TimeSpan timeSpan = now - prev;

            // Set when the UI_Chat_10 text is used so the UI_ETC_124 suffix is not appended after
            // it.
            bool isNow = false;
            if (timeSpan.Seconds >= 0)
            {
                if (timeSpan.Days > 0)
                    time = timeSpan.Days + " " + Global.Manager.UI.Util.UIText("UI_ETC_121") + " ";
                else if (timeSpan.Hours > 0)
                    time = timeSpan.Hours + " " + Global.Manager.UI.Util.UIText("UI_ETC_122") + " ";
                else if (timeSpan.Minutes > 0)
                    time = timeSpan.Minutes + " " + Global.Manager.UI.Util.UIText("UI_ETC_123") + " ";
                else
                {
                    if (isRemoveSecond)
                    {
                        isNow = true;
                        time = Global.Manager.UI.Util.UIText("UI_Chat_10") + " ";
                    }
                    else
                        time += timeSpan.Seconds + " " + Global.Manager.UI.Util.UIText("UI_Character_024") + " ";
                }  
            }
            else
            {
                if (isRemoveSecond)
                {
                    time = Global.Manager.UI.Util.UIText("UI_Chat_10") + " ";
                    isNow = true;
                }
                else
                    time += 0 + " " + Global.Manager.UI.Util.UIText("UI_Character_024") + " ";
            }                

            if (isDisplay && !isNow)
                time = time + " " + Global.Manager.UI.Util.UIText("UI_ETC_124");

            return time;
        }

        /// <summary>
        /// 미래 시간 계산
        /// </summary>
        public string ConvertLaterTimeToLang(DateTime now, DateTime later, bool isDisplay = true)
        {
            string time = string.Empty;
            // Mirrors ConvertTimeToLang with the span taken as later minus now, so a later time
            // already passed falls into the same zero or negative handling.
            TimeSpan time_span = later - now;

            if (time_span.Seconds >= 0)
            {
                if (time_span.Days > 0)
                {
                    time += time_span.Days + " " + Global.Manager.UI.Util.UIText("UI_ETC_121") + " ";
                }

                if (time_span.Hours > 0)
                {
                    time += time_span.Hours + " " + Global.Manager.UI.Util.UIText("UI_ETC_122") + " ";
                }

                if (time_span.Minutes > 0)
                {
                    time += time_span.Minutes + " " + Global.Manager.UI.Util.UIText("UI_ETC_123") + " ";
                }

                if (time == string.Empty)
                {
                    time += time_span.Seconds + " " + Global.Manager.UI.Util.UIText("UI_Character_024") + " ";
                }
            }
            else
            {
                time += 0 + " " + Global.Manager.UI.Util.UIText("UI_Character_024") + " ";
            }

            if (isDisplay)
                time = time + " " + Global.Manager.UI.Util.UIText("UI_ETC_124");

            return time;
        }

        /// <summary>
        /// 상품가격 알아오기 
        /// </summary>
        /// <param name="idx">상품 번호</param>
        public string GetGoodsCountryPrice(int idx)
        {     
            try
            {
                // Prices are indexed by the user's nation code, then market, then product index;
                // any missing key throws into the catch below.
                string curncyCode = Global.Data.User.Nation;
                int     mrkt     = Global.Data.User.Market;
                return Singleton<Table.Manager>.Inst.GenData.Iaps[curncyCode][mrkt][idx].Price;                                                
            }
            catch (Exception e)
            {
                // Every failure, including table data not yet loaded, is logged and turned into
                // the "Unknown" string rather than propagated.
                AppLogger.OnException(e, false);
            }

            return "Unknown";
        }

        /// <summary>
        /// Returns every qualifying descendant at any depth, keyed by GameObject name; the parent
        /// itself is never included.
        /// </summary>
        public Dictionary<string, UnityNode> GetAllChild(Transform parent)
        {
            Dictionary<string, UnityNode> datas = new Dictionary<string, UnityNode>();
            SetChild(parent, datas);
            return datas;
        }

        /// <summary>
        /// Depth-first walk that adds a child before descending into it, so a matching child is
        /// stored even when its own children also match.
        /// </summary>
        private void SetChild(Transform parent, Dictionary<string, UnityNode> datas)
        {
            int childCnt = parent.childCount;
            for (int i = 0; i < childCnt; i++)
            {
                Transform trans = parent.GetChild(i);
                try
                {
                    int cnt = apply.Count;
                    for (int j = 0; j < cnt; j++)
                    {
                        if (trans.gameObject.name.Contains(apply[j]))
                        {
                            // Dictionary.Add throws on a name seen earlier; the catch then logs a
                            // warning and the recursion below is skipped, so that duplicate
                            // child's whole subtree is left out.
                            datas.Add(trans.gameObject.name, new UnityNode(trans));
                            break;
                        }
                    }
                    SetChild(trans, datas);
                }
                catch
                {
                    AppLogger.Warn(string.Format("__GameObject.Name.Rock. Parent_Namt:{0} Name:{1}", parent.gameObject.name, trans.gameObject.name));
                }
            }
        }

        /// <summary>
        /// Shuffles in place with list.Count random swaps; Random.Range with int bounds excludes
        /// the upper bound, so both indices stay valid, and an empty list is left untouched.
        /// </summary>
        public void ShuffleList<T>(List<T> list)
        {
            int maxIndex;
            int changeIndex;

            T holder;

            for (int i = 0; i < list.Count; i++)
            {
                maxIndex = UnityEngine.Random.Range(0, list.Count);
                changeIndex = UnityEngine.Random.Range(0, list.Count);

                // The two indices may be equal, in which case the swap leaves the list unchanged
                // for that step.
                holder = list[maxIndex];
                list[maxIndex] = list[changeIndex];
                list[changeIndex] = holder;
            }
        }

        /// <summary>
        /// Returns the table text for the code when present; an unknown code is returned as is, so
        /// missing translations show their key.
        /// </summary>
        public string UIText(string code)
        {
            try
            {
                // 초기데이터
                if (Singleton<Table.Manager>.Inst.Data.pUIText.Items.ContainsKey(code))
                {
                    return Singleton<Table.Manager>.Inst.Data.pUIText.Items[code].Text;
                }

                return code;
            }
            catch (Exception e)
            {
                AppLogger.Warn("UIText Error : {0}, code : {1}", e.Message, code);

                // Only reached when reading the table throws, such as before table data is loaded;
                // earlyUICode must already be filled by InitUtil.
                if (earlyUICode.ContainsKey(code))
                {
                    return earlyUICode[code];
                }

                return code;
            }
        }

        public string GetTitleLoge()
        {
            try
            {
                // Falls back to the "EN" entry for an unlisted language; if even that key is
                // missing, the catch returns the "KO" entry.
                if (logoTitle.ContainsKey(Global.Info.Language))
                    return logoTitle[Global.Info.Language];
                else
                    return logoTitle["EN"];
            }
            catch (Exception e)
            {
                AppLogger.Warn("UIText Error : {0}, local : {1}", e.Message, Global.Info.Language);
                return logoTitle["KO"];
            }
        }

        private string EscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+",  "%20");
        }
        
        /// <summary>
        /// 특수문자 체크
        /// </summary>
        public bool CheckSpecialText(string name)
        {
            // The character class matches '[', '~', '/', whitespace, '!', '@', '#', '$', '%', '^',
            // '&', '*', '(', ')', '=', '+', '|', backslash, ':', ';', '?', '"', '<', '>' and the
            // single quote; characters such as '-', '_', '.' and ']' are not in it.
            string pattern = "[[~/\\s!@\\#$%^&*\\()\\=+|\\\\/:;?\"<>']";

            Regex regex = new Regex(pattern);

            // True when any one such character appears anywhere in the name; Regex.IsMatch throws
            // on a null name.
            return regex.IsMatch(name);
        }

        public string GetStrGuildGrade(int grade)
        {
            string strGrade = string.Empty;
            
            // A grade outside the four listed members matches no case and yields an empty string.
            switch ((App.Enum.GUILD_MEM_GRD)grade)
            {
                case App.Enum.GUILD_MEM_GRD.MASTER:
                    strGrade += Global.Manager.UI.Util.UIText("UI_GUILD_018");
                    break;
                case App.Enum.GUILD_MEM_GRD.ADMIN:
                    strGrade += Global.Manager.UI.Util.UIText("UI_GUILD_019");
                    break;
                case  App.Enum.GUILD_MEM_GRD.ELITE:
                    strGrade += Global.Manager.UI.Util.UIText("UI_GUILD_020");
                    break;
                case  App.Enum.GUILD_MEM_GRD.NORMAL:
                    strGrade += Global.Manager.UI.Util.UIText("UI_GUILD_021");
                    break;
                    
            }

            return strGrade;
        }

        // 무기를 퀵슬롯에 넣었을 경우 캐릭터를 반환한다
        public Unit GetUnitByWeapon(int weaponIdx)
        {
            if (!Singleton<Table.Manager>.Inst.Data.pArms.Items.ContainsKey(weaponIdx))
            {
                return null;
            }
            string weaponIdxStr = weaponIdx.ToString();
            // Drops the last three digits of the weapon index and adds 1000, so weapon 12345 maps
            // to unit 1012; an index of three or fewer digits leaves an empty string, which
            // Convert.ToInt32 rejects.
            int unitIdx = 1000 + Convert.ToInt32(weaponIdxStr.Substring(0, weaponIdxStr.Length - 3));           

            // The Unit indexer throws if the derived unit index is absent from the data.
            return Global.Manager.UI.Data.Unit[unitIdx];
        }

        // 캐릭터 아이콘
        public string GetCharcterIcon(int charIdx, bool isCloseIcon = false)
        {
            string iconRes = string.Empty;
           
            if(!Global.Manager.UI.Data.Unit.ContainsKey(charIdx))
            {
                return string.Empty;
            }
            Unit charactor = Global.Manager.UI.Data.Unit[charIdx];
            // With no Base record the costume cannot be checked, so the character's default icons
            // are used.
            if (charactor.Base == null)
            {                
                if (!isCloseIcon)
                {
                    iconRes = charactor.Desc.CharacterIcon;
                }
                else
                {
                    iconRes = charactor.Desc.CharacterIcon_Close;
                }
                return iconRes;
            }
            // Costume 0 means the default icons; any other value is looked up in the costume
            // table, and an index missing there throws.
            if(charactor.Base.Costume == 0)
            {
                if (!isCloseIcon)
                {
                    iconRes = charactor.Desc.CharacterIcon;
                }
                else
                {
                    iconRes = charactor.Desc.CharacterIcon_Close;
                }
            }
            else
            {
                Table.Sheet.Costume.Item costumeData = Singleton<Table.Manager>.Inst.Data.pCostume.Items[charactor.Base.Costume];
                if (!isCloseIcon)
                {
                    iconRes = costumeData.CharacterIcon;
                }
                else
                {
                    iconRes = costumeData.CharacterIcon_Close;
                }
            }

            return iconRes;
        }

        // 캐릭터 아이콘만 가져오기
        public string GetCharacterIconOnly(int charIdx, bool isCloseIcon = false)
        {
            string iconRes = string.Empty;

            if (!Singleton<Table.Manager>.Inst.Data.pCharacter.Items.ContainsKey(charIdx))
            {
                return string.Empty;
            }
            if (!isCloseIcon)
            {
                iconRes = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[charIdx].CharacterIcon;
            }
            else
            {
                iconRes = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[charIdx].CharacterIcon_Close;
            }            

            return iconRes;
        }
        
        public string GetStageRankMedalIconName(int rank)
        {
            // Returns the first entry in dictionary enumeration order whose Rank_Min to Rank_Max
            // range contains the rank, so overlapping ranges resolve by that order; no match
            // returns an empty string.
            foreach (var item in Singleton<Table.Manager>.Inst.Data.pStageRanking.Items)
            {
                var iconName = item.Value;
                if (iconName.Rank_Min <= rank && rank <= iconName.Rank_Max)
                {
                    return iconName.Rank_Icon;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The lists are passed by ref so that null inputs can be replaced with new lists visible
        /// to the caller; existing lists are appended to, not cleared.
        /// </summary>
        public void SeparateHolyStat(int weaponIdx, ref StatsList haveList, ref StatsList levelList)
        {
            if (haveList == null)
                haveList = new StatsList();

            if (levelList == null)
                levelList = new StatsList();

            // The indexer throws for a weapon with no passive list.
            Table.Ganerate.ArmsPassiveList passiveList = Singleton<Table.Manager>.Inst.GenData.ArmsPassive[weaponIdx];

            for (int i = 0; i < passiveList.Count; ++i)
            {
                // Passives with OpenLevel above 1 go to levelList and the rest go to haveList;
                // each gets its own Stats object taken from the shared pool.
                if (passiveList[i].OpenLevel > 1)
                {
                    Stats tnpStats = Global.Pool.Stats.GetObject(null);
                    tnpStats.Init(passiveList[i]);
                    levelList.Add(tnpStats);
                }
                else
                {
                    Stats tnpStats = Global.Pool.Stats.GetObject(null);
                    tnpStats.Init(passiveList[i]);
                    haveList.Add(tnpStats);
                }
            }
        }

    }
}
