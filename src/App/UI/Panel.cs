/*
 * Registry and router for every UI panel, kept under one UI root that survives scene loads.
 * InitPanel gives each UI_PANEL a prefab path and flags. ShowPanel loads the panel object or
 * reuses a cached one, initializes its BasePanel and records it in Control, on the back-button
 * stack and in the pause and rage counters; ClosePanel undoes that bookkeeping. LoadScene ends and
 * destroys every UI root child except the camera, clears all tables and then switches scene, and
 * StartPanel opens the new scene's base panels. Most other methods pass a game event to a panel
 * only while it is in activePanel, and the tutorial methods wrap a TutorialManager that is created
 * on demand.
 */
using System.Collections;
using System.Collections.Generic;
using App.Enum;
using App.Net;
using Core;
using Core.BigInt;
using Core.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

using Table.Sheet;
using System.Runtime.CompilerServices;
using System;

#region UIControls
namespace App.UI
{
    public class Panel
    {
        /// <summary>
        /// Fixed settings for one kind of panel: the prefab path plus flags. isAutoClose puts the
        /// panel on the back-button stack, isStop pauses the battle while the panel is open, and
        /// isAbleRage counts the panel in rageEvent. Every flag defaults to false, so an entry
        /// given only a path joins none of that bookkeeping.
        /// </summary>
        public class UIPanelData
        {
            public string path;
            public bool isAutoClose;
            public bool isStop;
            public bool isStopCamera;
            public bool isAbleRage;

            public UIPanelData(string path, bool isAutoClose = false, bool isStop = false, bool isStopCamera = false, bool isAbleRage = false)
            {
                this.path = path;
                this.isAutoClose = isAutoClose;
                this.isStop = isStop;
                this.isStopCamera = isStopCamera;
                this.isAbleRage = isAbleRage;
            }
        }

        /// <summary>
        /// Backing field for UIRoot. It is created on first access and kept across scene loads.
        /// </summary>
        GameObject mUIRoot;
        Camera mUICamera;
        GameObject mMainCamera;
        /// <summary>
        /// Backing field for the CoroutineManager property. It is added to the UI root the first
        /// time the property is read.
        /// </summary>
        CoroutineManager mCoroutineManager;
        //시나리오 게임 멈춤 리소스를 가지고있는 오브젝트 갯수
        int GameStop;
        //광고 제거 체크를 위한 값
        int rageEvent;
        /// <summary>
        /// Filled by InitPanel the first time ShowPanel finds the table empty. LoadScene clears it,
        /// so it is rebuilt on the first ShowPanel after each full scene change.
        /// </summary>
        public Dictionary<UI_PANEL, UIPanelData> panelTable = new Dictionary<UI_PANEL, UIPanelData>();


        /// <summary>
        /// Open panels in the order they were added through SetActivePanel; ShowPanel does not add
        /// to this list itself. The IsActivePanel(x) == x checks throughout the class read this
        /// list, and RomoveAllAvtivePanel closes panels starting from its end.
        /// </summary>
        public List<UI_PANEL> activePanel = new List<UI_PANEL>();
        public bool WeaponAlarmFlags;
        /// <summary>
        /// Starts at -999 and is not read or written elsewhere in this class.
        /// </summary>
        public int nPrevDgTicketMax = -999;

        /// <summary>
        /// When set, the next Scenario reload in LoadScene or the next Scenario StageLoadEvt
        /// rebuilds unit info and the character buttons, then resets the flag to false.
        /// </summary>
        public bool PartyFlags;
        /// <summary>
        /// Instantiated panel objects by kind. Entries stay after ClosePanel so that a reopened
        /// panel reuses its object. Only LoadScene empties this table, after it has destroyed the
        /// objects.
        /// </summary>
        public Dictionary<UI_PANEL, GameObject> loadedPanel = new Dictionary<UI_PANEL, GameObject>();

        /// <summary>
        /// BasePanel of each panel shown since the last full scene load. ClosePanel removes the
        /// entry, so code that indexes this table directly, such as StartPanel and GuildInOutEvt,
        /// needs the panel to be open.
        /// </summary>
        public Dictionary<UI_PANEL, BasePanel> Control = new Dictionary<UI_PANEL, BasePanel>();

        /// <summary>
        /// Back-button stack of auto-close panels. ShowPanel pushes onto it, BackBtnCtrl closes the
        /// panel pushed last, and ClosePanel removes a panel by reference.
        /// </summary>
        public List<BasePanel> stackClickUI = new List<BasePanel>();

        /// <summary>
        /// Original alpha of each widget hidden by SetPanelRendererEnableFalse.
        /// SetPanelRendererEnableTrue writes the alphas back and empties the table.
        /// </summary>
        public Dictionary<UIWidget, float> HideIWidget = new Dictionary<UIWidget, float>();

        /// <summary>
        /// The panels that RefreshCharInfo notifies when a character changes.
        /// </summary>
        List<UI_PANEL> InfoPanels = new List<UI_PANEL>
        {
            UI_PANEL.GAME_INFO_PANEL,
            UI_PANEL.GRADE_UP_PANEL
        };

        /// <summary>
        /// Screens created outside panelTable. They never enter activePanel and are shown or hidden
        /// only through their own Show and Close methods below.
        /// </summary>
        GameObject logo;
        GameObject LoadingPanel;
        GameObject NeedUpdate;
        GameObject titleScene;
        GameObject nowStillImg;

        /// <summary>
        /// The running timer coroutine, or null when it is stopped. This null check is the only
        /// running flag that StartUpdateMimicCandy and StopUpdateMimicCandy use.
        /// </summary>
        private IEnumerator updateMimicCandy;

        MonoBehaviour mono;

        /// <summary>
        /// Lock object that serializes the panel refreshes and alarm updates in GuildChatEvt.
        /// </summary>
        object iLock = new object();

        /// <summary>
        /// Set by CreateTutorialManager and set back to null by ClearTutorialManager. Most tutorial
        /// wrappers return false, 0 or null while it is null.
        /// </summary>
        TutorialManager pTutorialManager;

        /// <summary>
        /// Loads the root prefab on first access and marks it DontDestroyOnLoad. Panels parented to
        /// it therefore survive SceneManager loads until LoadScene destroys them itself.
        /// </summary>
        public GameObject UIRoot
        {
            get
            {
                if (mUIRoot == null)
                {
                    mUIRoot = Global.Manager.Resource.LoadDefaultResource("UI/UI Root");
                    MonoBehaviour.DontDestroyOnLoad(mUIRoot);
                }
                return mUIRoot;
            }
        }

        /// <summary>
        /// Found once as the root's child named Camera, which is the one child that LoadScene
        /// keeps, so the cached reference stays valid across full scene loads.
        /// </summary>
        public Camera UICamera
        {
            get
            {
                if (mUICamera == null)
                {
                    mUICamera = UIRoot.transform.Find("Camera").GetComponent<Camera>();
                }

                return mUICamera;
            }
        }

        /// <summary>
        /// Found by name in the current scene and cached. After a scene change destroys the object,
        /// Unity's null comparison reports the cached reference as null, so the next read searches
        /// again.
        /// </summary>
        public GameObject MainCamera
        {
            get
            {
                if (mMainCamera == null)
                {
                    mMainCamera = GameObject.Find("Main Camera");
                }
                return mMainCamera;
            }
        }

        /// <summary>
        /// Added as a component on the UI root the first time it is read, so it shares the root's
        /// lifetime. LoadScene calls AllClear on it before every full scene load.
        /// </summary>
        public CoroutineManager CoroutineManager
        {
            get
            {
                if (mCoroutineManager == null)
                {
                    mCoroutineManager = mUIRoot.AddComponent<CoroutineManager>();
                }
                return mCoroutineManager;
            }
        }

        /// <summary>
        /// Number of open panels flagged isAbleRage. ShowPanel adds one, ClosePanel subtracts one,
        /// and LoadScene resets the count to 0.
        /// </summary>
        public int RageEvnet { get { return rageEvent; } }

        /// <summary>
        /// Registers every panel kind once. Dictionary.Add throws on a repeated key, so this method
        /// runs only while panelTable is empty, which ShowPanel and the two test openers check
        /// first. The flags are positional in the order isAutoClose, isStop, isStopCamera,
        /// isAbleRage; for example, GAME_QUIT_PANEL gets true, true, false and keeps the default
        /// false for isAbleRage.
        /// </summary>
        void InitPanel()
        {
            panelTable.Add(UI_PANEL.LOADING_PANEL, new UIPanelData("UI/LoadingPanel"));
            panelTable.Add(UI_PANEL.LOGIN_PANEL, new UIPanelData("UI/LogInPanel"));
            panelTable.Add(UI_PANEL.MAIN_PANEL, new UIPanelData("UI/MainPanel"));
            panelTable.Add(UI_PANEL.ASSET_PANEL, new UIPanelData("UI/AssetPanel"));
            panelTable.Add(UI_PANEL.SLEEP_MODE_PANEL, new UIPanelData("UI/SleepModePanel"));
            // All four flags true: back button closes it, battle pauses while it is open, and it
            // counts toward rageEvent.
            panelTable.Add(UI_PANEL.GAME_INFO_PANEL, new UIPanelData("UI/GameInfoPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.GAME_QUIT_PANEL, new UIPanelData("UI/Common/GameQuitPanel", true, true, false));
            panelTable.Add(UI_PANEL.TERMS_PANEL, new UIPanelData("UI/Common/TermsPanel"));
            panelTable.Add(UI_PANEL.GRADE_UP_PANEL, new UIPanelData("UI/Common/GradeUpPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.WEAPON_UPGRADE_PANEL, new UIPanelData("UI/Weapon/WeaponUpPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.COLLECTION_PANEL, new UIPanelData("UI/Common/ColletionPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.BUY_ITEM_INFO_PNAEL, new UIPanelData("UI/Shop/BuyItemInfoPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.RETRUN_PANEL, new UIPanelData("UI/Common/ReturnPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.RETRUNED_PANEL, new UIPanelData("UI/Common/ReturnedPanel", true, false, true, false));
            panelTable.Add(UI_PANEL.ACCOUNT_INFO_PANEL, new UIPanelData("UI/Account/AccountInfoPanel2", true, true, false, true));
            panelTable.Add(UI_PANEL.ACHI_PANEL, new UIPanelData("UI/Achi/AchiPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.OFFLINE_REWARD_PANEL, new UIPanelData("UI/Common/OfflineRewardPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.BOX_OPEN_PANEL, new UIPanelData("UI/Shop/BoxOpenPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.OPTION_PANEL, new UIPanelData("UI/Common/OptionPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.NICK_NAME_PANEL, new UIPanelData("UI/Common/NickNamePanel", true, true, false, true));
            panelTable.Add(UI_PANEL.BATTEL_BOX_PANEL, new UIPanelData("UI/BattleBoxInfoPanel"));
            panelTable.Add(UI_PANEL.SYSTEM_POPUP_PANEL, new UIPanelData("UI/Common/SystemPopupPanel"));
            panelTable.Add(UI_PANEL.RETURN_KARMA_PANEL, new UIPanelData("UI/Common/ReturnKarmaPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.COSUTME_INFO_PANEL, new UIPanelData("UI/Character/CostumeInfoPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.CHARACTER_INFO_PANEL, new UIPanelData("UI/Character/CharacterInfoPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.HELP_PANEL, new UIPanelData("UI/HelpPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.GROWUP_GUIDE_PANEL, new UIPanelData("UI/GrowupGuidePanel", true, false, false, true));
            panelTable.Add(UI_PANEL.SUDDENEVENT_POPUP_PANEL, new UIPanelData("UI/Common/SuddenEventNoticePanel"));
            panelTable.Add(UI_PANEL.REWARD_PANEL, new UIPanelData("UI/Reward/RewardPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.QUIZ_PANEL, new UIPanelData("UI/Reward/QuizPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.REWARD_INFO_PANEL, new UIPanelData("UI/Reward/RewardInfoPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.FACEBOOK_SHARE_PANEL, new UIPanelData("UI/Reward/FackbookSharePanel", true, true, true, true));
            panelTable.Add(UI_PANEL.ATTENDANCE_PANEL, new UIPanelData("UI/Reward/AttendancePanel", true, true, true, true));
            panelTable.Add(UI_PANEL.ATTENDANCE_REWARD_PANEL, new UIPanelData("UI/Reward/AttendanceRewardPanel", true, false, false, false));
            panelTable.Add(UI_PANEL.GROUPREWARD_PANEL, new UIPanelData("UI/Reward/GroupRankingRewardPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.REWARD_POPUP_PANEL, new UIPanelData("UI/Reward/RewardPopupPanel", true, false, false, false));

            //던전
            panelTable.Add(UI_PANEL.DUNGEON_PANEL, new UIPanelData("UI/DgPanel", true, false, true, true));
            // The dungeon entries below mix their flags. For example, DUNGEON_PANEL above neither
            // pauses nor blocks, while the reward info and key purchase panels do pause.
            panelTable.Add(UI_PANEL.DUNGEON_REWARD_INFO_PANEL, new UIPanelData("UI/Dungeon/DgRewardInfoPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.DUNGEON_KEY_BUY_PANEL, new UIPanelData("UI/Dungeon/DgKeyBuyPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.DUNGEON_PARTY_PANEL, new UIPanelData("UI/DgPartyPanel", true, false, false, true));
            panelTable.Add(UI_PANEL.DUNGEON_QUIT_PANEL, new UIPanelData("UI/Dungeon/DgQuitPanel", true, false, false, true));
            panelTable.Add(UI_PANEL.DUNGEON_MAIN_PANEL, new UIPanelData("UI/Dungeon/DgMainPanel"));
            // Fork, party-select and auto panels are not auto-close. The back button therefore
            // skips them, and BackBtnCtrl handles the auto panel through the scene switch instead.
            panelTable.Add(UI_PANEL.DUNGEON_FORK_PANEL, new UIPanelData("UI/Dungeon/DgForkPanel", false, false, false, true));
            panelTable.Add(UI_PANEL.DUNGEON_REWARD_RESET_PANEL, new UIPanelData("UI/Dungeon/DgRewardResetPanel", true));
            panelTable.Add(UI_PANEL.DUNGEON_CLEAR_PANEL, new UIPanelData("UI/Dungeon/DgClearPanel", true, false, false, true));
            panelTable.Add(UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL, new UIPanelData("UI/Dungeon/DgClearChainPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.DUNGEON_PARTY_SELECT_PANEL, new UIPanelData("UI/Dungeon/DgPartyListPanel", false, false, false, true));
            panelTable.Add(UI_PANEL.DUNGEON_AUTO_PANEL, new UIPanelData("UI/Dungeon/DgAutoPanel", false, false, false, true));
            panelTable.Add(UI_PANEL.DUNGEON_FAIL_PANEL, new UIPanelData("UI/Dungeon/DgFailPanel", true, false, false, true));
            panelTable.Add(UI_PANEL.DUNGEON_POPUP_PANEL, new UIPanelData("UI/Dungeon/DgPopupPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.DUNGEON_STAGE_BACK_PANEL, new UIPanelData("UI/Dungeon/DgStageBackPopup", true, true, false, true));

            //상점
            panelTable.Add(UI_PANEL.SHOP_PANEL, new UIPanelData("UI/ShopPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.PVP_SHOP_SINGLE_INFO_PANEL, new UIPanelData("UI/Shop/PvPShopSingleInfoPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.GAMESPEED_SHOP_PANEL, new UIPanelData("UI/Shop/GameSpdSalePanel", true, true, true, true));
            panelTable.Add(UI_PANEL.CHARACTER_SHOP_PANEL, new UIPanelData("UI/Shop/CharSalePanel", true, true, true, true));
            panelTable.Add(UI_PANEL.AD_FREE_PANEL, new UIPanelData("UI/Common/FreeADPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.BUFF_SHOP_BUY_PANEL, new UIPanelData("UI/Shop/BuffShopBuyPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.HOTDEAL_PANEL, new UIPanelData("UI/Shop/HotDealPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.SINGLE_WEAPON_BUY_PANEL, new UIPanelData("UI/Shop/SingleWeaponBuyPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.RAID_SHOP_SINGLE_INFO_PANEL, new UIPanelData("UI/Shop/RaidShopSingleInfoPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.SUDDEN_SALE_PANEL, new UIPanelData("UI/Shop/SuddenSalePanel", true, false, false, true));
            panelTable.Add(UI_PANEL.SUDDEN_SALE_PANEL2, new UIPanelData("UI/Shop/SuddenSalePanel2", true, false, false, true));

            //팝업
            panelTable.Add(UI_PANEL.POPUP_PANEL, new UIPanelData("UI/Common/PopupPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.BIG_POPUP_PANEL, new UIPanelData("UI/Common/BigPopupPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.ALERT_PANEL, new UIPanelData("UI/Common/AlertPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.CHAET_PANEL, new UIPanelData("UI/Common/CheatPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.SHORT_TIME_PANEL, new UIPanelData("UI/Common/ShortTimeMsgPanel", true, false, false, true));

            //길드
            panelTable.Add(UI_PANEL.NEW_GUILD_PANEL, new UIPanelData("UI/New Guild/NewGuildPanel", true, false, false, false));
            panelTable.Add(UI_PANEL.NEW_GUILD_CREATE_PANEL, new UIPanelData("UI/New Guild/NewGuildCreatePanel", true, true, false, true));
            panelTable.Add(UI_PANEL.NEW_GUILD_REWARD_INFO_PANEL, new UIPanelData("UI/New Guild/NewGuildRewardInfoPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.NEW_GUILD_JOIN_PANEL, new UIPanelData("UI/New Guild/NewGuildJoinListPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.NEW_GUILD_INFO_PANEL, new UIPanelData("UI/New Guild/NewGuildInfoPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.NEW_GUILD_COMMON_PANEL, new UIPanelData("UI/New Guild/NewGuildCommonPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.NEW_GUILD_USER_INFO_PANEL, new UIPanelData("UI/New Guild/NewGuildUserInfoPanel2", true, true, false, true));
            panelTable.Add(UI_PANEL.NEW_GUILD_MSG_PANEL, new UIPanelData("UI/New Guild/NewGuildMsgPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.NEW_GOLDEN_BELL_SHOP_PANEL, new UIPanelData("UI/New Guild/NewGoldenBellPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.NEW_GOLDEN_BELL_BUY_PANEL, new UIPanelData("UI/New Guild/NewGoldenBuyPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.NEW_GUILD_FAIRY_PANEL, new UIPanelData("UI/New Guild/NewGuildFairyPanel", false));
            panelTable.Add(UI_PANEL.NEW_GUILD_BOX_OPEN_PANEL, new UIPanelData("UI/New Guild/NewGuildBoxOpenPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.NEW_GUILD_CONFIRM_PANEL, new UIPanelData("UI/New Guild/NewGuildConfirmPanel", true, true, false, true));

            //채팅
            panelTable.Add(UI_PANEL.CHATING_PANEL, new UIPanelData("UI/ChatingPanel"));

            //PVP
            panelTable.Add(UI_PANEL.PVP_PANEL, new UIPanelData("UI/PvP/PvPInfoPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.PVP_MAIN_PANEL, new UIPanelData("UI/PvP/PvPMainPanel"));
            panelTable.Add(UI_PANEL.PVP_TICKET_BUY_PANEL, new UIPanelData("UI/PvP/PvPTicketBuyPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.PVP_RESULT_PANEL, new UIPanelData("UI/PvP/PvPResultPanel", false, true, true, true));

            //장비
            panelTable.Add(UI_PANEL.WEAPON_SELECT_PANEL, new UIPanelData("UI/Weapon/WeaponSetSelecter"));
            panelTable.Add(UI_PANEL.WEAPON_SAVE_PANEL, new UIPanelData("UI/Weapon/WeaponSavePanel", true, true, true, true));
            panelTable.Add(UI_PANEL.WEAPONTRANS_PANEL, new UIPanelData("UI/Weapon/WeaponTransPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.WEAPONTRANS_RESULT_PANEL, new UIPanelData("UI/Weapon/WeaponTransResultPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.WEAPON_SAVE_INFO_PANEL, new UIPanelData("UI/Weapon/WeaponSaveInfoPanel", true, true, true, true));

            //랭킹
            panelTable.Add(UI_PANEL.RANK_PANEL, new UIPanelData("UI/Rank/RankInfoPanel", true, true, true, true));

            //통신 팝업
            panelTable.Add(UI_PANEL.SMALL_CONNECTING_PANEL, new UIPanelData("UI/Common/SmallConnectPanel", true, true, true, true));
            // Not auto-close but flagged to pause, so the back button cannot dismiss it while the
            // battle is held for it.
            panelTable.Add(UI_PANEL.CONNECTING_PANEL, new UIPanelData("UI/Common/ConnectPanel", false, true, true, true));

            //예외처리
            panelTable.Add(UI_PANEL.NETWORK_NOT_REACHED, new UIPanelData("UI/Common/PopupPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.APPLICATION_QUIT, new UIPanelData("UI/Common/PopupPanel", true, true, false, true));
            panelTable.Add(UI_PANEL.APPLICATION_UPGRADE, new UIPanelData("UI/Common/PopupPanel", true, true, false, true));

            //공용
            panelTable.Add(UI_PANEL.CONFRIM_PANEL, new UIPanelData("UI/Common/ConfirmPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.BLOCK_PANEL, new UIPanelData("UI/Common/BlockPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.ACTION_POPUP_PANEL, new UIPanelData("UI/Common/ActionPopupPanel", true, true, true, true));
            // Every flag is false, so this popup joins no stack, causes no pause and does not
            // count toward rageEvent.
            panelTable.Add(UI_PANEL.MIMICEVENT_POPUP_PANEL, new UIPanelData("UI/Common/MimicEventPopupPanel", false, false, false, false));
            panelTable.Add(UI_PANEL.LOGOUT_PANEL, new UIPanelData("UI/Common/LogoutPanel"));

            //굿나잇
            panelTable.Add(UI_PANEL.GOODNIGHT_SHOP_PANEL, new UIPanelData("UI/Goodnight/GoodnightShopPanel", true));
            panelTable.Add(UI_PANEL.GOODNIGHT_PANEL, new UIPanelData("UI/Goodnight/GoodnightPanel"));
            panelTable.Add(UI_PANEL.GOODNIGHT_OUT_PANEL, new UIPanelData("UI/Goodnight/GoodnightOutPanel", true));
            panelTable.Add(UI_PANEL.GOODNIGHT_INFO_PANEL, new UIPanelData("UI/Goodnight/GoodnightInfoPanel", true));
            panelTable.Add(UI_PANEL.GOODNIGHT_ALERT_PANEL, new UIPanelData("UI/Goodnight/GoodnightAlertPanel", true));

            //레이드
            panelTable.Add(UI_PANEL.RAID_PANEL, new UIPanelData("UI/Raid/RaidPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.RAID_PARTY_PANEL, new UIPanelData("UI/Raid/RaidPartyPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.RAID_MAIN_PANEL, new UIPanelData("UI/Raid/RaidMainPanel"));
            panelTable.Add(UI_PANEL.RAID_INFO_PANEL, new UIPanelData("UI/Raid/RaidInfoPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.RAID_DAMAGE_RANK_PANEL, new UIPanelData("UI/Raid/RaidDamageRankPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.RAID_RESULT_PANEL, new UIPanelData("UI/Raid/RaidResultPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.RAID_PRACTICEINFO_PANEL, new UIPanelData("UI/Raid/RaidPracticeInfoPanel", true, true, true, true));

            //대화 컨텐츠
            panelTable.Add(UI_PANEL.DIALOGUE_PANEL, new UIPanelData("UI/Dialogue/DialoguePanel"));

            //캐릭터 소개
            panelTable.Add(UI_PANEL.CHARINTRODUCE_PANEL, new UIPanelData("UI/CharIntroducePanel", true));

            //튜토리얼
            panelTable.Add(UI_PANEL.TUTORIAL_PANEL, new UIPanelData("UI/TutorialPanel"));
            panelTable.Add(UI_PANEL.TUTORIAL_INFO_PANEL, new UIPanelData("UI/Tutorial/TutorialInfoPanel", true, true));
            panelTable.Add(UI_PANEL.TUTORIAL_REWARD_PANEL, new UIPanelData("UI/Tutorial/TutorialRewardPanel", true));

            //가위바위보
            panelTable.Add(UI_PANEL.GAME_EVENT_RPS_PANEL, new UIPanelData("UI/GameEvent/EventRPSBasePanel", true, true, true, true));
            panelTable.Add(UI_PANEL.GAME_EVENT_RPS_REWARD_LIST_PANEL, new UIPanelData("UI/GameEvent/EventRPSRewardListPanel", true));
            panelTable.Add(UI_PANEL.GAME_EVENT_RPS_REWARD_PANEL, new UIPanelData("UI/GameEvent/EventRPSRewardPanel", true));

            //원스토어 결제
            panelTable.Add(UI_PANEL.GAME_EVENT_ONESTORE_PAYBACK_PANEL, new UIPanelData("UI/GameEvent/EventOneStorePaybackPanel", true, false, false, true));

            //가챠
            panelTable.Add(UI_PANEL.GAME_EVENT_GOLDENPIG_PANEL, new UIPanelData("UI/GameEvent/EventGoldenPigBasePanel", true, false, false, true));
            panelTable.Add(UI_PANEL.GAME_EVENT_GOLDENPIG_HELP_PANEL, new UIPanelData("UI/GameEvent/EventGoldenPigHelpPanel", true));
            panelTable.Add(UI_PANEL.GAME_EVENT_GOLDENPIG_REWARD_PANEL, new UIPanelData("UI/GameEvent/EventGoldenPigRewardPanel", true));

            //미션
            panelTable.Add(UI_PANEL.MISSION_NEWBIEDAILY, new UIPanelData("UI/Mission/NewbieDailyMissionPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.MISSION_DAILY_SYSTEM, new UIPanelData("UI/Mission/DailyMissionPanel", true, true, true, true));
            panelTable.Add(UI_PANEL.MISSION_DAILY_REFRESH_POPUP, new UIPanelData("UI/Mission/DailyMissionRefreshPopup", true, true, true, true));

            //디버그
            panelTable.Add(UI_PANEL.DEBUG_PANEL, new UIPanelData("UI/Common/DebugPanel", true, true, false, true));
        }

        /// <summary>
        /// Has two paths. Loading Scenario while already in Scenario keeps the UI: the scene
        /// reloads and every active panel refreshes through Reload. Any other load ends and
        /// destroys all UI root children except the camera, resets every table and counter, loads
        /// the scene and then checks pending purchases.
        /// </summary>
        public void LoadScene(string name, bool bDataReset = false)
        {
            // The running battle is stopped first so that it does not keep running while the scene
            // and its panels are taken down.
            if(Global.Manager.Battle != null && Global.Manager.Battle.Now != null)
            {
                Global.Manager.Battle.Now.StopInit();
            }
            
            // Optional reset of cached unit and weapon data, requested by callers through
            // bDataReset.
            if (bDataReset)
            {
                //Resources garbage 청소
                Global.Manager.UI.Data.UnitClear();
                Global.Manager.UI.Data.WeaponClear();
            }

            // Queued PvP data survives only a load of the PvP scene itself. Loading any other
            // scene drops both pvpNext and pvpInfo.
            if (Global.Data != null && Global.Data.User.pvpNext != null)
            {
                if (name != "PvP")
                {
                    Global.Data.User.pvpNext = null;
                    Global.Data.User.pvpInfo = null;
                }
            }
            if (name == "Scenario")
            {
                // Same-scene reload of Scenario. Pending party changes are applied first so the
                // reloaded scene starts with current unit info.
                if (SceneManager.GetActiveScene().name == name)
                {
                    if (PartyFlags)
                    {
                        Global.Manager.UI.Data.SetUnitInfo();
                        UpdateCharBtn();
                        PartyFlags = false;
                    }
                    SceneManager.LoadScene(name);
                    // Panels are not destroyed on this path, so activePanel, loadedPanel, Control
                    // and the counters keep their values, and each open panel refreshes itself
                    // through Reload.
                    for (int i = 0, cnt = activePanel.Count; i < cnt; i++)
                    {
                        Control[activePanel[i]].Reload();
                    }
                    return;
                }
            }

            // Children are collected into a list first and then ended and destroyed in a second
            // loop. The camera is excluded so that UICamera and the root keep working after the
            // reset.
            List<GameObject> childList = new List<GameObject>();
            
            for(int i=0; i< mUIRoot.transform.childCount;i++)
            {
                try
                {
                    GameObject child = mUIRoot.transform.GetChild(i).gameObject;
                    if (child.name != "Camera")
                    {
                        childList.Add(child);
                    }
                }
                catch (System.Exception e)
                {
                    AppLogger.Warn(e.Message);
                }

            }

            foreach (GameObject c in childList)
            {
                // The finally block releases and destroys each child even when its EndScene
                // throws, so no panel object is carried into the next scene.
                try
                {
                    BasePanel basePanel = c.GetComponent<BasePanel>();

                    if (basePanel)
                    {
                        basePanel.EndScene();
                    }

                }
                catch (System.Exception e)
                {
                    AppLogger.Info(e.Message);
                }
                finally
                {
                    Global.Manager.Resource.Release(c, false);
                    UnityEngine.Object.Destroy(c);
                }
            }

            // Unit info is rebuilt before the tables are cleared, so that Scenario starts with
            // current party data.
            if (name == "Scenario")
            {
                Global.Manager.UI.Data.SetUnitInfo();
                UpdateCharBtn();
            }
            // With true, ResetChating also refills the guild chat list from the latest data, not
            // just empties it.
            ResetChating(true);
            // Every registry and counter is reset here. Because panelTable is emptied too, the
            // next ShowPanel calls InitPanel again, and GameStop and rageEvent start over from 0
            // in the new scene.
            activePanel.Clear();
            panelTable.Clear();
            loadedPanel.Clear();
            Control.Clear();
            stackClickUI.Clear();
            GameStop = 0;
            rageEvent = 0;
            Global.Manager.UI.Panel.CoroutineManager.AllClear();
            SceneManager.LoadScene(name);

            // Runs after the load call; ConfirmIAP only acts when the target is Scenario.
            ConfirmIAP(name);
        }

        /// <summary>
        /// Scans the event table and opens the payback panel when three conditions hold: the event
        /// and market numbers match those marked inline, the session flag IsGameEventOneStoreOpen
        /// is still false, and the current time falls inside both the date range and the daily hour
        /// window. Setting the flag before ShowPanel stops later calls from reopening the panel,
        /// and break ends the scan at the first match.
        /// </summary>
        public void SetOneStoreEventDisplay()
        {
            var it = Table.Manager.Inst.Data.pEventController.Items.GetEnumerator();

            while(it.MoveNext())
            {
                int nEventID = it.Current.Value.EventID;

                if (nEventID == 3 /*원스토어 페이백 이벤트*/ && Const.Market == 3/*원스토어에서*/)
                {
                    if(Global.Info.IsGameEventOneStoreOpen == false)
                    {
                        DateTime Start = Convert.ToDateTime(it.Current.Value.StartDay);
                        DateTime End = Convert.ToDateTime(it.Current.Value.EndDay);

                        // The current time is UTC shifted forward nine hours. It is compared with
                        // the parsed StartDay and EndDay, and both ends of that range count as
                        // inside.
                        DateTime NowTime = System.DateTime.UtcNow.AddHours(9);

                        if (NowTime >= Start && NowTime <= End)
                        {
                            // The daily window is today's date plus StartTime and EndTime read as
                            // hour counts. StartTime "10" with EndTime "22" gives 10:00 to 22:00.
                            // double.Parse throws on text that is not a number.
                            DateTime TmpStart = System.DateTime.Today.AddHours(double.Parse(it.Current.Value.StartTime));
                            DateTime TmpEnd = System.DateTime.Today.AddHours(double.Parse(it.Current.Value.EndTime));

                            if (NowTime >= TmpStart && NowTime <= TmpEnd)
                            {
                                Global.Info.IsGameEventOneStoreOpen = true;
                                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GAME_EVENT_ONESTORE_PAYBACK_PANEL);
                                break;
                            }
                        }
                    }
                }
            }

            // The enumerator is disposed by hand because the loop uses MoveNext directly instead
            // of foreach.
            it.Dispose();
        }
        /// <summary>
        /// Opens the base panels for the scene named by the caller. Any name not listed in the
        /// switch opens nothing.
        /// </summary>
        public void StartPanel(string name)
        {
            switch (name)
            {
                case "Scenario":
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.ASSET_PANEL);
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.MAIN_PANEL);
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BATTEL_BOX_PANEL);

                    // 원스토어 이벤트 켠다.
                    SetOneStoreEventDisplay();

                    // Guild buttons appear only once the reborn count reaches the table threshold.
                    // The casts need ASSET_PANEL and MAIN_PANEL in Control, which the ShowPanel
                    // calls above register.
                    if (Global.Data.User.Reborn.count >= Singleton<TableConst>.Instance.Guild_Button_Reborn)
                    {
                        AssetPanel assetControl = ((AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL]);
                        assetControl.SetGuildBtn();

                        MainPanel mainPanelControl = ((MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL]);
                        mainPanelControl.SetGuildBtn();
                    }

                    // Tutorial 12 continues here only when the saved scene index is 7. It moves to
                    // scene 8, then ClearTutorial is requested, and that request is skipped while
                    // a reward wait is pending.
                    if (Global.Manager.UI.Panel.IsStartTutorial(12) && Global.Manager.UI.Panel.GetSceneIndex() == 7)
                    {
                        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.TUTORIAL_PANEL, (int)12, 8);
                        Global.Manager.UI.Panel.ClearTutorial(12);
                    }
                    break;
                // The dungeon-join scene shows no base panels, so the Scenario asset and main
                // panels are closed if they are still open.
                case "DungeonJoin":
                    if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
                        Global.Manager.UI.Panel.ClosePanel(UI_PANEL.ASSET_PANEL);
                    if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                        Global.Manager.UI.Panel.ClosePanel(UI_PANEL.MAIN_PANEL);
                    break;
                case "Dungeon":
                    // Manual dungeon runs get the dungeon HUD and battle box. Auto runs skip both
                    // and only handle tutorial 12.
                    if (Global.Manager.UI.Data.Dungeon.IsAuto == false)
                    {
                        //던전 관련 패널
                        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_MAIN_PANEL);
                        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BATTEL_BOX_PANEL);

                        // A break inside these tutorial checks leaves the whole switch, which ends
                        // StartPanel for this scene.
                        if (Global.Manager.UI.Panel.IsStartTutorial(9) && Global.Manager.UI.Panel.IsTutorialCheckRewardWait(9) == false)
                        {
                            Table.Sheet.Tutorial_New.Item tutorialInfoItem = Table.Manager.Inst.GenData.TutorialInfoList.Find(9);
                            
                            if (tutorialInfoItem == null)
                            {
                                break;
                            }

                            // The tutorial close button is changed only when the current dungeon
                            // is tutorial 9's target and the dungeon main panel actually opened.
                            if (Global.Manager.UI.Data.Dungeon.idx == tutorialInfoItem.Type_Target && IsActivePanel(UI_PANEL.DUNGEON_MAIN_PANEL) == UI_PANEL.DUNGEON_MAIN_PANEL)
                            {
                                loadedPanel[UI_PANEL.DUNGEON_MAIN_PANEL].GetComponent<DgMainPanel>().DungeonNoramlTutorialCloseButton(false);
                            }
                        }
                    }
                    else if(Global.Manager.UI.Panel.IsStartTutorial(12) == true)
                    {
                        // In auto mode, tutorial 12 is shown at scene 6 when the current dungeon
                        // matches the target listed in tutorial 9's table row.
                        Table.Sheet.Tutorial_New.Item tutorialInfoItem = Table.Manager.Inst.GenData.TutorialInfoList.Find(9);

                        if (tutorialInfoItem == null)
                        {
                            break;
                        }

                        if (Global.Manager.UI.Data.Dungeon.idx == tutorialInfoItem.Type_Target)
                        {
                            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.TUTORIAL_PANEL, (int)12, 6);
                        }
                    }
                    break;
                case "PvP":
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.PVP_MAIN_PANEL);
                    break;
                case "Goodnight":
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GOODNIGHT_PANEL);
                    break;
                case "Raid":
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.RAID_MAIN_PANEL);
                    break;
            }
        }

        /// <summary>
        /// Shows the generic popup with the UI_ETC_140 text and the exception message, which is
        /// itself looked up through UIText as a text key.
        /// </summary>
        public void ShowErrorPanel(System.Exception ex)
        {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(ex.Message));
        }

        /// <summary>
        /// Shortcut for panels that need no init arguments; it passes null as the data array.
        /// </summary>
        public void ShowPanel(UI_PANEL panel)
        {
            ShowPanel(panel, null);
        }

        /// <summary>
        /// Opens a panel. Repeat calls while the panel is active are ignored. Otherwise the panel
        /// object is loaded or reused, initialized with the caller's arguments and registered, and
        /// the rage counter, back-button stack and battle pause are updated from the panel's flags.
        /// ShowPanel does not add the panel to activePanel; that list changes only through
        /// SetActivePanel.
        /// </summary>
        public void ShowPanel(UI_PANEL panel, params object[] data)
        {
            // First use after start-up or after LoadScene fills the table; without it the
            // panelTable indexer below would fail.
            if (panelTable.Count == 0) InitPanel();

            // Returning early keeps the counters and the back-button stack from being incremented
            // twice for the same open panel.
            if (IsActive(panel)) return;
            if (panelTable[panel].isAbleRage) rageEvent++;

            // Returns the cached object when the panel was loaded before, so init state from an
            // earlier opening may still be present.
            GameObject gameObject = LoadPanel(panel);
            BasePanel control = gameObject.GetComponent<BasePanel>();
            control.Init(panel, data);
            // Control keeps the first BasePanel registered for a kind until ClosePanel removes it.
            if (!Control.ContainsKey(panel)) Control.Add(panel, control);
            if (panelTable[panel].isAutoClose) stackClickUI.Add(control);


            // A pause happens only after user data and tables are loaded, only for isStop panels,
            // and only while the tutorial named by the TUTORIAL_STAGE_PAUSE constant is not done.
            // Each pause adds one to GameStop, so ClosePanel resumes the battle only after every
            // pausing panel is closed.
            if (Global.Data.User.IsLoaded && Table.Manager.Inst.State == TABLE_LOAD.END)
            {
                if(panelTable[panel].isStop && !Global.Manager.UI.Panel.IsDoneTutorial((int)Table.Manager.Inst.Data.pCONST.Items["TUTORIAL_STAGE_PAUSE"].Value) )
                {
                    Global.Manager.Battle.Now.Pause();
                    GameStop++;
                }
            }
        }

        /// <summary>
        /// Reverses the bookkeeping from ShowPanel for an open panel. The object stays in
        /// loadedPanel so that it can be reused.
        /// </summary>
        public void ClosePanel(UI_PANEL panel)
        {
            // Closing a panel that is not active does nothing, which keeps the counters from being
            // decremented twice.
            if (!IsActive(panel)) {
                return;
            }

            if (panelTable[panel].isAbleRage) rageEvent--;

            // APPLICATION_QUIT requests a quit but still runs the remaining bookkeeping.
            // APPLICATION_UPGRADE opens Const.URL, quits and returns at once.
            if (panel == UI_PANEL.APPLICATION_QUIT)
            {
                Application.Quit();
            }

            if (panel == UI_PANEL.APPLICATION_UPGRADE)
            {
                Application.OpenURL(Const.URL);
                Application.Quit();
                return;
            }
            // LoadPanel returns the cached object here, so this removes the same BasePanel that
            // ShowPanel pushed.
            if (panelTable[panel].isAutoClose)
            {
                GameObject gameObject = LoadPanel(panel);
                BasePanel control = gameObject.GetComponent<BasePanel>();
                stackClickUI.Remove(control);
            }

            RemoveActivePanel(panel);
            Control.Remove(panel);

            if (Global.Data.User.IsLoaded)
            {
                // Example: two isStop panels open make GameStop 2. Closing one leaves 1 and
                // returns; closing the second brings it to 0 and resumes the battle.
                if (panelTable[panel].isStop)
                {
                    GameStop--;
                    
                    if (GameStop > 0)
                        return;

                    Global.Manager.Battle.Now.Resume();
                }
            }
        }

        /// <summary>
        /// Returns null when the kind is not in Control, that is, when it has not been shown since
        /// the last scene load or has been closed.
        /// </summary>
        public BasePanel GetActiveBasePanel(UI_PANEL pl)
        {
            BasePanel control = null;
            if (Control.ContainsKey(pl))
                control = Control[pl];
            return control;
        }

        /// <summary>
        /// Ends every active panel that has a TSBasePanel component. Stepping i and cnt back after
        /// EndPanel relies on EndPanel removing that entry from activePanel before it returns, so
        /// that the next panel has moved into slot i. Panels without the component are skipped.
        /// </summary>
        public void CloseAllSubPanel()
        {
            for (int i = 0, cnt = activePanel.Count; i < cnt; i++)
            {
                TSBasePanel child = LoadPanel(activePanel[i]).GetComponent<TSBasePanel>();
                if (child != null)
                {
                    child.EndPanel();
                    --i;
                    --cnt;
                }
            }
        }

        /// <summary>
        /// List.Find returns default(UI_PANEL) when nothing matches, so comparing the result with
        /// panel is what decides whether the panel is open.
        /// </summary>
        public bool IsActive(UI_PANEL panel)
        {
            UI_PANEL result = activePanel.Find(delegate (UI_PANEL pl) { return pl.Equals(panel); });
            return (result == panel);
        }

        /// <summary>
        /// Returns the cached object or instantiates the prefab from panelTable. The caller needs
        /// panelTable to contain the kind.
        /// </summary>
        public GameObject LoadPanel(UI_PANEL panel)
        {
            if (loadedPanel.ContainsKey(panel)) return loadedPanel[panel];

            // When the resource does not load, null is returned and nothing is cached, so a later
            // call tries again.
            GameObject gameObject = Global.Manager.Resource.LoadUiResource(panelTable[panel].path);
            if (gameObject == null) return null;

            // Parented to the UI root so that the panel outlives scene loads until LoadScene
            // destroys it. Local scale is reset, and local position is set to Vector3.one, which
            // is (1,1,1).
            gameObject.transform.parent = UIRoot.transform;
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector3.one;
            
            loadedPanel.Add(panel, gameObject);
            return gameObject;
        }

        /// <summary>
        /// Appends with no duplicate check. IsActive and IsActivePanel only look for presence, and
        /// RemoveActivePanel removes a single occurrence.
        /// </summary>
        public void SetActivePanel(UI_PANEL panel)
        {
            activePanel.Add(panel);
        }

        /// <summary>
        /// Hides every open panel except sleep mode by setting widget alpha to 0 and recording the
        /// original alphas.
        /// </summary>
        public void SetPanelRendererEnableFalse()
        {
            // The record is cleared first, so a second call before SetPanelRendererEnableTrue
            // records the alphas that are already 0 and the originals are lost. Call the two
            // methods in pairs and in order.
            HideIWidget.Clear();
            UI_PANEL now;
            for (int i = 0; i < activePanel.Count; i++)
            {
                now = activePanel[i];
                // The sleep mode panel stays visible while everything else is hidden.
                if (now == UI_PANEL.SLEEP_MODE_PANEL)
                    continue;
                _FalseEnablePanel(loadedPanel[now].gameObject);
            }
        }

        public void SetPanelRendererEnableTrue()
        {
            _TrueEanblePanel();
        }

        /// <summary>
        /// Covers the object and all of its children. Dictionary.Add throws if a widget is already
        /// recorded in the current pass.
        /// </summary>
        void _FalseEnablePanel(GameObject _Obj)
        {
            UIWidget[] Widgetlist = _Obj.GetComponentsInChildren<UIWidget>();

            for (int i = 0; i < Widgetlist.Length; i++)
            {
                if (Widgetlist[i] == null)
                {
                    continue;
                }
                HideIWidget.Add(Widgetlist[i], Widgetlist[i].alpha);
                Widgetlist[i].alpha = 0.0f;
            }
        }
        /// <summary>
        /// Writes back the alpha each hidden widget had and then empties the record. With nothing
        /// recorded it does nothing.
        /// </summary>
        void _TrueEanblePanel()
        {
            var enumerator = HideIWidget.GetEnumerator();

            while( enumerator.MoveNext() )
            {
                enumerator.Current.Key.alpha = enumerator.Current.Value;
            }

            enumerator.Dispose();
            HideIWidget.Clear();
        }
        /// <summary>
        /// List.Remove removes only the first occurrence of the panel.
        /// </summary>
        public void RemoveActivePanel(UI_PANEL panel)
        {
            activePanel.Remove(panel);
        }

        /// <summary>
        /// Closes every active panel one at a time, starting with the one added last. Each close
        /// starts only after the previous panel reports that it has finished.
        /// </summary>
        public void RomoveAllAvtivePanel()
        {
            if (activePanel.Count == 0)
            {
                return;
            }
            BasePanel cPl = loadedPanel[activePanel[activePanel.Count - 1]].GetComponent<BasePanel>();

            // The callback runs when the top panel finishes closing. It calls this method again
            // for the next panel and clears this panel's callbacks, so a later close does not
            // restart the chain. The chain stops when activePanel is empty, which needs the
            // finished panel to have left that list.
            cPl.onFinshed.Add(new EventDelegate(delegate ()
            {
                RomoveAllAvtivePanel();
                cPl.onFinshed.Clear();
            }));
            loadedPanel[activePanel[activePanel.Count - 1]].GetComponent<BasePanel>().EndPanel();
        }

        /// <summary>
        /// Checks the purchase history after a Scenario load and shows one notice for a pending
        /// purchase.
        /// </summary>
        public void ConfirmIAP(string name)
        {
            if (name == "Scenario")
            {
                var it = Global.Data.User.IAPHistory.GetEnumerator();
                while (it.MoveNext())
                {
                    App.Net.IAP iap = it.Current.Value;
                    // The first history entry with State 2 ends the scan. The popup appears only
                    // while IsShowIapPopUp is false, and setting that flag limits the popup to one
                    // showing until the flag is reset.
                    if (iap.State == 2)
                    {
                        if (!Global.Info.IsShowIapPopUp)
                        {
                            Global.Info.IsShowIapPopUp = true;
                            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_ETC_090"));
                        }

                        it.Dispose();
                        return;
                    }
                }
                it.Dispose();
            }
        }
        /// <summary>
        /// Creates the logo under the UI root on first use; later calls only reactivate it.
        /// </summary>
        public void ShowLogo()
        {
            if (logo == null)
            {
                GameObject parent = this.UIRoot;
                logo = Global.Manager.Resource.LoadDefaultResource("UI/Logo");
                Global.Manager.UI.Util.SetChild(parent, logo);
            }
            logo.SetActive(true);
        }

        /// <summary>
        /// Needs ShowLogo to have run at least once, because logo is null until then.
        /// </summary>
        public void CloseLogo()
        {
            logo.SetActive(false);
        }

        /// <summary>
        /// Created once and kept. setVideoCamera runs only when the panel is created; later calls
        /// just reactivate it.
        /// </summary>
        public void ShowLoadingPanel()
        {
            if (LoadingPanel == null)
            {
                GameObject parent = this.UIRoot;
                LoadingPanel = Global.Manager.Resource.LoadDefaultResource("UI/LoadingPanel");
                Global.Manager.UI.Util.SetChild(parent, LoadingPanel);
                // 비디오 카메라 셋팅
                LoadingPanel.GetComponent<LoadingPanel>().setVideoCamera();
            }
            LoadingPanel.SetActive(true);

        }
        /// <summary>
        /// Returns false when the loading panel has never been created.
        /// </summary>
        public bool GetIsVideoEnd()
        {
            if (LoadingPanel != null)
            {
                return LoadingPanel.GetComponent<LoadingPanel>().GetisVideoEnd();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Needs ShowLoadingPanel to have run first.
        /// </summary>
        public void CloseLoadingPanel()
        {
            LoadingPanel.SetActive(false);

        }
        /// <summary>
        /// This method and the video methods below do nothing until ShowLoadingPanel has created
        /// the loading panel.
        /// </summary>
        public void ShowLoadingProcess(float fPercent)
        {
            if (LoadingPanel != null)
            {
                LoadingPanel.GetComponent<LoadingPanel>().SetLoadingPercent(fPercent);
            }

        }

        public void ShowPlayVideo()
        {
            if (LoadingPanel != null)
            {
                LoadingPanel.GetComponent<LoadingPanel>().StartPlayVideoCoroutine();
            }

        }

        public void DestroyVideo()
        {
            if (LoadingPanel != null)
            {
                LoadingPanel.GetComponent<LoadingPanel>().DestroyVideo();
            }
        }
        public void ShowPlaySkip()
        {
            if (LoadingPanel != null)
            {
                LoadingPanel.GetComponent<LoadingPanel>().SkipOn();
            }
        }

        /// <summary>
        /// One NeedUpdate object is shared by the update, update-fail, network-error and
        /// urgent-notice screens. Each call creates it if needed and switches its mode with the
        /// string passed to setBtn.
        /// </summary>
        public void ShowNeedUpdate()
        {
            if (NeedUpdate == null)
            {
                GameObject parent = this.UIRoot;
                NeedUpdate = Global.Manager.Resource.LoadDefaultResource("UI/NeedUpdate");
                Global.Manager.UI.Util.SetChild(parent, NeedUpdate);
            }
            NeedUpdate.GetComponent<NeedUpdate>().setBtn("NeedUpdate");
            NeedUpdate.SetActive(true);
        }



        /// <summary>
        /// Same shared screen in NeedUpdateFail mode.
        /// </summary>
        public void ShowNeedUpdateFail()
        {
            if (NeedUpdate == null)
            {
                GameObject parent = this.UIRoot;
                NeedUpdate = Global.Manager.Resource.LoadDefaultResource("UI/NeedUpdate");
                Global.Manager.UI.Util.SetChild(parent, NeedUpdate);
            }
            NeedUpdate.GetComponent<NeedUpdate>().setBtn("NeedUpdateFail");
            NeedUpdate.SetActive(true);
        }

        /// <summary>
        /// Needs one of the NeedUpdate show methods to have run first.
        /// </summary>
        public void CloseNeedUpdate()
        {
            NeedUpdate.SetActive(false);
        }

        /// <summary>
        /// Loads and attaches the title screen and stores it in titleScene, replacing any earlier
        /// reference.
        /// </summary>
        public void ShowTitle()
        {
            GameObject parent = this.UIRoot;
            titleScene = Global.Manager.Resource.LoadUiResource("UI/MainTitle");
            Global.Manager.UI.Util.SetChild(parent, titleScene);
            titleScene.SetActive(true);
        }
        /// <summary>
        /// Needs ShowTitle to have run first.
        /// </summary>
        public void ShowTitleLoadEnd()
        {
            titleScene.GetComponent<MainTitle>().EndLoading();
        }
        /// <summary>
        /// Without a title screen the progress is only logged, as now/max, for example "3/10".
        /// </summary>
        public void ShowTitleProcess(int now, int max)
        {
            if (titleScene != null)
                titleScene.GetComponent<MainTitle>().SetProcess(now, max);
            else
                AppLogger.Info(now + "/" + max);
        }
        /// <summary>
        /// Same shared screen in NetworkError mode.
        /// </summary>
        public void ShowNetworkErr()
        {
            if (NeedUpdate == null)
            {
                GameObject parent = this.UIRoot;
                NeedUpdate = Global.Manager.Resource.LoadDefaultResource("UI/NeedUpdate");
                Global.Manager.UI.Util.SetChild(parent, NeedUpdate);
            }
            NeedUpdate.GetComponent<NeedUpdate>().setBtn("NetworkError");
            NeedUpdate.SetActive(true);
        }
        /// <summary>
        /// Same shared screen in UrgentNotice mode; setBtn receives the content text.
        /// </summary>
        public void ShowUrgentNotice(string title, string content)
        {
            if (NeedUpdate == null)
            {
                GameObject parent = this.UIRoot;
                NeedUpdate = Global.Manager.Resource.LoadDefaultResource("UI/NeedUpdate");
                Global.Manager.UI.Util.SetChild(parent, NeedUpdate);
            }
            NeedUpdate.GetComponent<NeedUpdate>().setBtn("UrgentNotice", content);
            NeedUpdate.SetActive(true);
        }

        /// <summary>
        /// Loads the item's prefab under the UI root. Only the most recent image is remembered for
        /// CloseStillImg.
        /// </summary>
        public void ShowStillImg(Table.Sheet.StillImage.Item item)
        {
            nowStillImg = Global.Manager.Resource.LoadUiResource(item.PrefabPath);
            Global.Manager.UI.Util.SetChild(this.UIRoot, nowStillImg);
            nowStillImg.SetActive(true);
        }

        /// <summary>
        /// Hides the current still image and returns it to the resource manager. Needs ShowStillImg
        /// to have run first.
        /// </summary>
        public void CloseStillImg()
        {
            nowStillImg.SetActive(false);
            Global.Manager.Resource.Release(nowStillImg, false);
        }

        /// <summary>
        /// Reply handler for the timed candy request; the reply is not used.
        /// </summary>
        private void LazyRecvMimiCandy(System.Exception ex, ReqBase req)
        {

        }

        /// <summary>
        /// Does nothing while a run is already in progress. Otherwise it creates the coroutine and
        /// starts it on mono, which is created on first use.
        /// </summary>
        private void StartUpdateMimicCandy()
        {
            if (updateMimicCandy != null)
                return;

            updateMimicCandy = IEUpdateMimicCandy();

            if (mono == null)
                mono = new MonoBehaviour();

            mono.StartCoroutine(updateMimicCandy);
        }

        /// <summary>
        /// Stops the coroutine and clears the reference so that StartUpdateMimicCandy can start a
        /// new run.
        /// </summary>
        private void StopUpdateMimicCandy()
        {
            if (updateMimicCandy == null)
                return;

            mono.StopCoroutine(updateMimicCandy);
            updateMimicCandy = null;
        }

        /// <summary>
        /// Sends the candy request every 10 seconds until stopped. The first request goes out 10
        /// seconds after the start.
        /// </summary>
        private IEnumerator IEUpdateMimicCandy()
        {
            while (true)
            {
                yield return new WaitForSeconds(10f);
                Global.Data.Guild.MimicCandy(LazyRecvMimiCandy);
            }
        }

        /// <summary>
        /// Decides whether a share prompt applies. Either opt-out option, or reaching the daily
        /// share limit, returns false. Type 1 needs value to equal an Option in that type's table
        /// list. Other types need a threshold crossed between value and value2: Options [10, 20]
        /// with value 9 and value2 12 match 10, because 9 &lt; 10 ≤ 12.
        /// </summary>
        public bool CheckFacebook(int type, int value, int value2 = 0)
        {
            if (Global.Info.LocalOption.FBShareOndayDeny == true || Global.Info.LocalOption.FBShareEveryDeny == true)
                return false;

            if (Global.Data.User.FbPost.Count >= Singleton<TableConst>.Instance.Daily_FacebookShare_Limit)
                return false;

            List<FacebookShare.Item> item = Table.Manager.Inst.GenData.FacebookShare[type];

            if (type == 1)
            {
                for (int i = 0, cnt = item.Count; i < cnt; i++)
                {
                    if (value == item[i].Option)
                    {
                        return true;
                    }
                }
            }
            else
            {
                for (int i = 0, cnt = item.Count; i < cnt; i++)
                {
                    if (value < item[i].Option && value2 >= item[i].Option)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //실시간 갱신
        public void UpdateProcessBar(float process, float CoolTime, bool isReward)
        {
            // The latest progress and cooldown are cached for GetHelperProcess before the main
            // panel is updated, so the cache stays current even while that panel is closed.
            prevTime = process;
            prevCoolTime = CoolTime;
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().HelperProcess(process, CoolTime, isReward);
            }
        }
        //프로세스바 갱신 추가
        public float GetHelperProcess(float CoolTime)
        {
            // Returns the cached progress only when the cooldown matches the last one exactly.
            // After UpdateProcessBar(3.5f, 10f, false), GetHelperProcess(10f) gives 3.5 and
            // GetHelperProcess(20f) gives 0.
            if (prevCoolTime == CoolTime)
            {
                return prevTime;
            }
            return 0;
        }
        /// <summary>
        /// Written only by UpdateProcessBar; both fields hold 0 until the first update.
        /// </summary>
        float prevTime;
        float prevCoolTime;
        /// <summary>
        /// Sends the character refresh to whichever of the info and grade-up panels is open.
        /// </summary>
        public void RefreshCharInfo(int idx, bool _bSort = true)
        {
            foreach (UI_PANEL pl in InfoPanels)
            {
                if (IsActivePanel(pl) == pl)
                    loadedPanel[pl].GetComponent<BasePanel>().UpdateCharInfo(idx, _bSort);
            }
        }
        /// <summary>
        /// Pushes the new stage number to the asset, main and sleep-mode panels, each only when it
        /// is open.
        /// </summary>
        public void SetStageInfo(int stage)
        {
            //에셋 스테이지 정보
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().SetStageInfo(stage);
            //메인 스테이지 정보
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetRetrunBtnDisplay(stage);

            if (IsActivePanel(UI_PANEL.SLEEP_MODE_PANEL) == UI_PANEL.SLEEP_MODE_PANEL)
                loadedPanel[UI_PANEL.SLEEP_MODE_PANEL].GetComponent<SleepModePanel>().SetStage(stage);
        }

        /// <summary>
        /// The forwarders from here on share one shape: they act only when the target panel is in
        /// activePanel and then call its component on the cached object. When the panel is closed
        /// the event is dropped, not queued.
        /// </summary>
        public void StartSleepModeButtonTwinkle(bool bStart)
        {
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().StartSleepModeButtonTwinkle(bStart);
        }

        public void SetLiveIcon()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetLiveBtnDisplay();
            }
        }

        //단일 유닛 튜닝 루틴
        void UpdateUnit(int charIdx)
        {
            // Unlike most forwarders, this checks only that the info panel has been loaded, so a
            // closed but cached info panel also refreshes its icon.
            if (IsLoadPanel(UI_PANEL.GAME_INFO_PANEL))
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().charIcon.RefrashIcon();
            }
        }
        /// <summary>
        /// Called after unit info is rebuilt so that the main panel's character buttons match it.
        /// </summary>
        void UpdateCharBtn()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetCharInfoBtnGrp();
            }
        }
        /// <summary>
        /// Re-initializes the account icon on the asset panel.
        /// </summary>
        public void SetAccountInfo()
        {
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().accountIcon.Init();
            }
        }

        //이벤트 버튼
        public void SetGameEventBtnDisplay()
        {
            // The event-button methods below update their buttons on the asset panel.
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().SetGameEventBtnDisplay();
            }
        }

        public void SetGameEventOneStoreBtnDisplay()
        {
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().SetOneStoreEventBtnDisplay();
            }
        }

        public void SetPeriodEventBtnDisplay()
        {
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().SetPeriodEventBtnDisplay();
            }
        }

        public void UpdateCharInfo(int charIdx, bool _bSort = true)
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().UpdateCharInfo(charIdx, true);
            }
        }
        /// <summary>
        /// Passes isSkill to the info panel so the caller chooses whether the skill part is
        /// refreshed too.
        /// </summary>
        public void RefreshCharPanelInfo(int charIdx, bool isSkill = true)
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().Refresh(charIdx, isSkill);
            }
        }
        public void RefreshCostumePanelInfo()
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().RefreshCostume();
            }
        }

        public void SetSelectIdx(int idx = 0)
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().SetSelectIdx(idx);
            }
        }

        public void SetWearingIdx(int idx = 0)
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().SetWearingIdx(idx);
            }
        }

        public void RefreshCostumePreview(bool isPreview = false, int costumeIdx = 0)
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().RefreshCostumePreview(isPreview, costumeIdx);
            }
        }

        public void UnselectWeapon(int weaponIdx)
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().UnselectWeapon(weaponIdx);
            }
        }

        public void SetWeaponInfo(int weaponIdx)
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().SetWeaponInfo(weaponIdx);
            }
        }

        /// <summary>
        /// After the info panel, the helper character's button on the main panel is refreshed too,
        /// when a helper exists.
        /// </summary>
        public void EquipWeapon(int weaponIdx)
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().EquipWeapon(weaponIdx);
            }
            if (Global.Data.User.Helper != null)
            {
                int charIdx = Global.Data.User.Helper.Idx;
                if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                {
                    loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetRefrashCharBtn(charIdx);
                }
            }
        }

        /// <summary>
        /// Same two-step refresh as EquipWeapon, with the info panel asked for a normal refresh,
        /// not a forced one.
        /// </summary>
        public void RefrashWeapon(int weaponIdx)
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().RefrashWeapon(weaponIdx, false);
            }
            if (Global.Data.User.Helper != null)
            {
                int charIdx = Global.Data.User.Helper.Idx;
                if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                {
                    loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetRefrashCharBtn(charIdx);
                }
            }
        }

        public void PlayEffectEquipWeapon(int weaponIdx)
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().PlayEffectEquipWeapon(weaponIdx);
            }
        }

        public void RefreshWeaponTransAlarm()
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().RefreshWeaponTransAlarm();
            }
        }

        /// <summary>
        /// Rebuilds weapon data first and then asks the info panel for a forced refresh with index
        /// 0, so the panel reads the rebuilt data.
        /// </summary>
        public void ForceRefrashWeapon()
        {
            Global.Manager.UI.Data.InitWeapon();
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().RefrashWeapon(0, true);
            }
            if (Global.Data.User.Helper != null)
            {
                int charIdx = Global.Data.User.Helper.Idx;
                if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                {
                    loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetRefrashCharBtn(charIdx);
                }
            }
        }

        public void RefreshRankingScore()
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().SetRankingScore();
            }
        }

        /// <summary>
        /// Updates the weapon and hot-deal alarms together on the main panel.
        /// </summary>
        public void RefreshMainPanelAlarm()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetWeaponAlarm();
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetHotDealAlarm();
            }
        }

        /// <summary>
        /// The scene-change and jump methods below pass each transition step to the main panel.
        /// Calls made while that panel is closed have no effect.
        /// </summary>
        public void StartSceneChange()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().StartSceneChange();
            }
        }

        public void EndSceneChange()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().EndSceneChange();
            }
        }

        public void ClearSceneChange()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().ClearSceneChange();
            }
        }

        public void JumpStartSceneChangeLabel(int _index, int _value)
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().JumpSceneChangeLabel(_index, _value);
            }
        }

        public void JumpStartSceneChange()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().JumpStartSceneChange();
            }
        }
        public void JumpEndSceneChange()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().JumpEndSceneChange();
            }
        }

        public void JumpClearSceneChange()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().JumpClearSceneChange();
            }
        }

        /// <summary>
        /// Passes the auto level-up toggle to the main panel.
        /// </summary>
        public void AutoLevelUp(bool _Check)
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AutoLevelUp(_Check);
            }
        }

        public void SetAchiNoti()
        {
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().NotifyAchienement(true);
            }
        }

        /// <summary>
        /// Both the scenario main panel and the dungeon HUD show the speed buff, so each is updated
        /// when it is open.
        /// </summary>
        public void UpdateGameSpdBuff()
        {
            //게임 스피드 갱신
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetGameBuffData();
            }
            if (IsActivePanel(UI_PANEL.DUNGEON_MAIN_PANEL) == UI_PANEL.DUNGEON_MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.DUNGEON_MAIN_PANEL].GetComponent<DgMainPanel>().UpdateGameSpdIcon();
            }
        }

        /// <summary>
        /// Refreshes the premium buff display and the helper skill gauge together.
        /// </summary>
        public void SetPremiumBuffIcon()
        {
            //프리미엄 버프 아이콘 갱신
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetPremiumData();
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetHelperSkillGauge();
            }
        }

        public void StartStageClearImage()
        {
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().StarStageClearImage();
            }
        }

        public void PlayForwardStageGrpAnimation()
        {
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().PlayForwardStageGrpAnimation();
            }
        }

        public List<int> GetcurHaveWeaponList()
        {
            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
            {
                return loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().GetcurHaveWeaponList();
            }

            // Callers must handle null, which is returned whenever the info panel is closed.
            return null;

        }

        public void RankSetRefreshTimeCheck(int type)
        {
            if (IsActivePanel(UI_PANEL.RANK_PANEL) == UI_PANEL.RANK_PANEL)
            {
                loadedPanel[UI_PANEL.RANK_PANEL].GetComponent<RankInfoPanel>().SetRefreshTimeCheck(type);
            }
        }

        /// <summary>
        /// The same flag goes to the rank panel's season reward notice and to the asset panel's
        /// ranking notice.
        /// </summary>
        public void RankSeasonRewardNotiCheck(bool bIsShow)
        {

            if (IsActivePanel(UI_PANEL.RANK_PANEL) == UI_PANEL.RANK_PANEL)
            {
                loadedPanel[UI_PANEL.RANK_PANEL].GetComponent<RankInfoPanel>().ShowSeansonRankRewardNoti(bIsShow);
            }

            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().NotifyStageRanking(bIsShow);
            }
        }

        #region istener


        #region isLoad or isActive

        /// <summary>
        /// Returns pl when it is present and default(UI_PANEL) otherwise, which is why callers
        /// compare the result with the panel they asked about. GuildChatEvt compares it with NONE
        /// instead.
        /// </summary>
        public UI_PANEL IsActivePanel(UI_PANEL pl)
        {
            return activePanel.Find(delegate (UI_PANEL x) { return x.Equals(pl); });
        }

        /// <summary>
        /// True for any panel loaded since the last scene load, whether open or closed.
        /// </summary>
        public bool IsLoadPanel(UI_PANEL pl)
        {
            return loadedPanel.ContainsKey(pl);
        }
        /// <summary>
        /// Returns the panel object only while the panel is open; a cached but closed panel gives
        /// null.
        /// </summary>
        public GameObject GetPanel(UI_PANEL pl)
        {
            if (IsActivePanel(pl) == pl)
            {
                return loadedPanel[pl];
            }
            else
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Handles the end of a dungeon stage; argv must be a DungeonClear.Ack, because the cast
        /// throws otherwise.
        /// </summary>
        public void DungeonClear(int stageIdx, bool isClear, object argv)
        {
            if (isClear)
            {
                App.Net.DungeonClear.Ack ack = (App.Net.DungeonClear.Ack)argv;

                // A positive count shows the clear panel with the ack. A count of zero means the
                // run has to restart: the dungeon level is reset to the saved NowLevel and the
                // DungeonJoin scene is loaded.
                if (ack.count > 0)
                {
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_CLEAR_PANEL, ack);
                    // Tutorial 9 moves to scene 7 and is cleared when this dungeon is its target.
                    // A missing tutorial row returns early, after the clear panel has already been
                    // shown.
                    if (Global.Manager.UI.Panel.IsStartTutorial(9))
                    {
                        Table.Sheet.Tutorial_New.Item tutorialInfoItem = Table.Manager.Inst.GenData.TutorialInfoList.Find(9);

                        if (tutorialInfoItem == null)
                        {
                            return;
                        }

                        if (Global.Manager.UI.Data.Dungeon.idx == tutorialInfoItem.Type_Target)
                        {
                            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.TUTORIAL_PANEL, (int)9, 7);
                            Global.Manager.UI.Panel.ClearTutorial(9);
                        }
                    }
                }
                else
                {
                    //다시시작 해야함
                    App.Net.Dungeon df = Global.Data.User.GetDungeon(Global.Manager.UI.Data.Dungeon.idx);
                    Global.Manager.UI.Data.Dungeon.level = df.NowLevel;
                    Global.Manager.UI.Panel.LoadScene("DungeonJoin");
                }
            }
            else
            {
                // A failed stage shows the fail panel with the ack.
                App.Net.DungeonClear.Ack ack = (App.Net.DungeonClear.Ack)argv;
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_FAIL_PANEL, ack);
            }
        }

        /// <summary>
        /// Like DungeonClear but for chained runs. It uses the chain clear panel, has no tutorial
        /// step, and shows nothing for a failed stage.
        /// </summary>
        public void DungeonClearChain(int stageIdx, bool isClear, object argv)
        {
            if (isClear)
            {
                App.Net.DungeonClear.Ack ack = (App.Net.DungeonClear.Ack)argv;

                if (ack.count > 0)
                {
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL, ack);
                }
                else
                {
                    //다시시작 해야함
                    App.Net.Dungeon df = Global.Data.User.GetDungeon(Global.Manager.UI.Data.Dungeon.idx);
                    Global.Manager.UI.Data.Dungeon.level = df.NowLevel;
                    Global.Manager.UI.Panel.LoadScene("DungeonJoin");
                }
            }
        }

        /// <summary>
        /// The select and unselect calls pass the item choice through to the chain clear panel.
        /// </summary>
        public void SelecteDungeonClearItem( int nIndex, int nType, int nCount, int nValue)
        {
            if (IsActivePanel(UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL) == UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL)
            {
                loadedPanel[UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL].GetComponent<DgClearChainPanel>().SelecteDungeonClearItem(nIndex, nType, nCount, nValue);
            }
        }

        public void UnSelecteDungeonClearItem(int nIndex, int nType, int nCount, int nValue)
        {
            if (IsActivePanel(UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL) == UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL)
            {
                loadedPanel[UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL].GetComponent<DgClearChainPanel>().UnSelecteDungeonClearItem(nIndex, nType, nCount, nValue);
            }
        }

        /// <summary>
        /// Refreshes the party panel's data after tickets change.
        /// </summary>
        public void GetDungeonTicket()
        {
            if (IsActivePanel(UI_PANEL.DUNGEON_PARTY_PANEL) == UI_PANEL.DUNGEON_PARTY_PANEL)
            {
                loadedPanel[UI_PANEL.DUNGEON_PARTY_PANEL].GetComponent<DgPartyPanel>().SetData();
            }
        }

        /// <summary>
        /// The sleep-mode methods below pass events to the sleep panel only while it is open.
        /// </summary>
        public void StageFail()
        {
            if (IsActivePanel(UI_PANEL.SLEEP_MODE_PANEL) == UI_PANEL.SLEEP_MODE_PANEL)
                loadedPanel[UI_PANEL.SLEEP_MODE_PANEL].GetComponent<SleepModePanel>().StageFail();
        }

        public void GetMail()
        {
            if (IsActivePanel(UI_PANEL.SLEEP_MODE_PANEL) == UI_PANEL.SLEEP_MODE_PANEL)
                loadedPanel[UI_PANEL.SLEEP_MODE_PANEL].GetComponent<SleepModePanel>().GetMail();
        }

        public void MaxStage()
        {
            if (IsActivePanel(UI_PANEL.SLEEP_MODE_PANEL) == UI_PANEL.SLEEP_MODE_PANEL)
                loadedPanel[UI_PANEL.SLEEP_MODE_PANEL].GetComponent<SleepModePanel>().MaxStage();
        }

        public void StartSleepMode()
        {
            if (IsActivePanel(UI_PANEL.SLEEP_MODE_PANEL) == UI_PANEL.SLEEP_MODE_PANEL)
                loadedPanel[UI_PANEL.SLEEP_MODE_PANEL].GetComponent<SleepModePanel>().StartData();
        }

        public void EndSleepMode()
        {
            if (IsActivePanel(UI_PANEL.SLEEP_MODE_PANEL) == UI_PANEL.SLEEP_MODE_PANEL)
                loadedPanel[UI_PANEL.SLEEP_MODE_PANEL].GetComponent<SleepModePanel>().EndPanel();
        }
        /// <summary>
        /// Updates the reward list on the auto dungeon panel.
        /// </summary>
        public void RefreshAutoPanelReward(RewardList itemlist)
        {
            if (IsActivePanel(UI_PANEL.DUNGEON_AUTO_PANEL) == UI_PANEL.DUNGEON_AUTO_PANEL)
            {
                loadedPanel[UI_PANEL.DUNGEON_AUTO_PANEL].GetComponent<DgAutoPanel>().ChangeRewardInfo(itemlist);
            }
        }
        #endregion

        /// <summary>
        /// Handles the device back button. It is blocked during forced tutorial steps and in sleep
        /// mode. Otherwise it closes the top auto-close panel, or acts for the current scene when
        /// no such panel is open.
        /// </summary>
        public void BackBtnCtrl()
        {
            if (IsDutyProgressTutorialScene() == true)
                return;

            if (IsActivePanel(UI_PANEL.SLEEP_MODE_PANEL) == UI_PANEL.SLEEP_MODE_PANEL)
                return;

            int count = stackClickUI.Count;
            // No auto-close panel is open, so the action depends on the active scene. Scenario and
            // Goodnight offer the quit panel.
            if (count < 1)
            {
                switch (SceneManager.GetActiveScene().name)
                {
                    case "Scenario":
                        // Call The Quit Panel
                        ShowPanel(UI_PANEL.GAME_QUIT_PANEL);
                        break;
                    // In auto dungeon mode the auto panel is closed if it is open. In manual mode
                    // nothing happens during tutorial 9; otherwise the dungeon quit panel is
                    // offered.
                    case "Dungeon":
                        if (Global.Manager.UI.Data.Dungeon.IsAuto == true)
                        {
                            if (IsActivePanel(UI_PANEL.DUNGEON_AUTO_PANEL) == UI_PANEL.DUNGEON_AUTO_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_AUTO_PANEL].GetComponent<DgAutoPanel>().CloseAutoPanel();
                        }
                        else
                        {
                            if (GetProgressTutorialIndex() == 9)
                            {
                                return;
                            }

                            ShowPanel(UI_PANEL.DUNGEON_QUIT_PANEL);
                        }
                        break;
                    case "Goodnight":
                        ShowPanel(UI_PANEL.GAME_QUIT_PANEL);
                        break;
                }
            }
            else
            {
                // Close TopPanel
                BasePanel bpl = stackClickUI[count - 1];
                // Closes the most recently pushed auto-close panel. The explicit Remove also
                // covers a close button that does not go through ClosePanel; removing an item that
                // is already gone returns false and changes nothing.
                bpl.ClickCloseBtn(null);
                stackClickUI.Remove(bpl);
            }
        }
        #region notify
        /// <summary>
        /// Each case acts only when MAIN_PANEL is open. The achievement, inbox and newbie-mission
        /// cases then update ASSET_PANEL, which must be loaded.
        /// </summary>
        public void NotifyUI(UI_NOTIFY notiType)
        {
            switch (notiType)
            {
                case UI_NOTIFY.DUNGOUN_TICKET:
                    if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetNotify();
                    }
                    break;
                case UI_NOTIFY.ACHIEVEMENT:
                    if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().NotifyAchienement(true);
                    }
                    break;
                case UI_NOTIFY.INBOX:
                    if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().NotifyInbox(true);
                    }
                    break;
                case UI_NOTIFY.NEWBIEMISSION:
                    if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().NotifyNewbieMission(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Marks the main panel's auto dungeon notice and tells an open dungeon panel which run has
        /// completed.
        /// </summary>
        public void NotifyAutoDungeon(DungeonAutoRewardNotice.Ack notify)
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetAutoDungeonNotify(true);
            }

            if (IsActivePanel(UI_PANEL.DUNGEON_PANEL) == UI_PANEL.DUNGEON_PANEL)
            {
                loadedPanel[UI_PANEL.DUNGEON_PANEL].GetComponent<DgPanel>().CompleteAutoDungeon(notify.iCompletedIdx);
            }

        }
        /// <summary>
        /// Empties the shared guild chat list first. With isSet the list is refilled and open chat
        /// views redraw it; without isSet open views reset to an empty state.
        /// </summary>
        public void ResetChating(bool isSet = false)
        {
            Global.Manager.UI.Data.GuildChat.chatList.Clear();

            if (isSet)
            {
                Global.Manager.UI.Data.GuildChat.SetData();

                if (IsActivePanel(UI_PANEL.NEW_GUILD_PANEL) == UI_PANEL.NEW_GUILD_PANEL)
                {
                    NewGuildPanel control = loadedPanel[UI_PANEL.NEW_GUILD_PANEL].GetComponent<NewGuildPanel>();
                    control.GuildinfoPage.GetComponent<NewGuildInfoPage>().RefreshChatList();
                }

                if (IsActivePanel(UI_PANEL.CHATING_PANEL) == UI_PANEL.CHATING_PANEL)
                {
                    ChatingPanel control = loadedPanel[UI_PANEL.CHATING_PANEL].GetComponent<ChatingPanel>();
                    control.RefreshChatList();
                }

            }
            else
            {
                // Without refilling, open views reset their message counters to 0 and their scroll
                // clipping, since the list they read has just been emptied.
                if (IsActivePanel(UI_PANEL.NEW_GUILD_PANEL) == UI_PANEL.NEW_GUILD_PANEL)
                {
                    NewGuildPanel control = loadedPanel[UI_PANEL.NEW_GUILD_PANEL].GetComponent<NewGuildPanel>();
                    control.GuildinfoPage.GetComponent<NewGuildInfoPage>().nowChatCnt = 0;
                    control.GuildinfoPage.GetComponent<NewGuildInfoPage>().chatWrap.ResetClipping();
                }

                if (IsActivePanel(UI_PANEL.CHATING_PANEL) == UI_PANEL.CHATING_PANEL)
                {
                    ChatingPanel control = loadedPanel[UI_PANEL.CHATING_PANEL].GetComponent<ChatingPanel>();
                    control.nowChatCnt = 0;
                    control.wrap.ResetClipping();
                }
            }
        }

        /// <summary>
        /// Passes the auto-setup flag to the party selection list.
        /// </summary>
        public void SetAutoDungeonSetUp(bool bIsSetup)
        {
            if (IsActivePanel(UI_PANEL.DUNGEON_PARTY_SELECT_PANEL) == UI_PANEL.DUNGEON_PARTY_SELECT_PANEL)
            {
                loadedPanel[UI_PANEL.DUNGEON_PARTY_SELECT_PANEL].GetComponent<DgPartyListPanel>().SetAutoDungeonSetUp(bIsSetup);
            }
        }



        #endregion //notify

        #region Shop
        /// <summary>
        /// The shop methods below refresh one tab of the shop panel while it is open.
        /// </summary>
        public void RefreshWeaponShop()
        {
            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
            {
                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().RefreshWeaponShop();
            }
        }
        public void RefreshPremiumShop()
        {
            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
            {
                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().RefreshPremiumShop();
            }
        }

        public void RefreshWeaponShopCharIcon()
        {
            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
            {
                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().RefreshWeaponShopCharIcon();
            }
        }

        public void RefreshBuffShop()
        {
            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
            {
                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().RefreshBuffShop();
            }
        }

        public void RefreshPromotionShop()
        {
            if( IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL )
            {
                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().RefreshPromotionShop();
            }
        }

        /// <summary>
        /// Opens the costume view from a weapon shop item inside the open shop panel.
        /// </summary>
        public void OpenCostumePanelFromWeaponShopItem(int nCharIndex, int costumeIdx)
        {
            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
            {
                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().OpenCostumePanel(nCharIndex, costumeIdx);
            }
        }

        #endregion

        public void RefreshAchiList()
        {
            if (IsActivePanel(UI_PANEL.ACHI_PANEL) == UI_PANEL.ACHI_PANEL)
            {
                loadedPanel[UI_PANEL.ACHI_PANEL].GetComponent<AchiPanel>().RefreshAchiList();
            }
        }

        /// <summary>
        /// Refreshes the tutorial section shown inside the achievement panel.
        /// </summary>
        public void RefreshTutorialInfo()
        {
            if (IsActivePanel(UI_PANEL.ACHI_PANEL) == UI_PANEL.ACHI_PANEL)
            {
                loadedPanel[UI_PANEL.ACHI_PANEL].GetComponent<AchiPanel>().RefreshTutorialInfo();
            }
        }

        /// <summary>
        /// Only in Scenario, every open panel is told which asset type changed; the new value
        /// itself is not passed on.
        /// </summary>
        public void AssetEvt(ASSET type, BigInteger value)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Scenario":
                    for (int i = 0, count = activePanel.Count; i < count; i++)
                    {
                        loadedPanel[activePanel[i]].GetComponent<BasePanel>().UpdateAsset(type);
                    }
                    break;
            }
        }

        /// <summary>
        /// Refreshes the level-up button and the info panels. The info refresh uses sort false so
        /// that the list order stays put during level-ups.
        /// </summary>
        public void PCLevelUpEvt(int charIdx, int level, int type)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Scenario":
                    if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetBtnLevelUp(charIdx);
                    }
                    RefreshCharInfo(charIdx, false);
                    break;
            }
        }
        /// <summary>
        /// param must hold a boxed int, because the cast throws otherwise. 0 drops the event, -1
        /// first resets the unit's base data, and other values go straight to the refresh.
        /// </summary>
        public void PCGradeUpEvent(int charIdx, object param)
        {
            if ((int)param == 0)
                return;

            if ((int)param == -1)
                Global.Manager.UI.Data.Unit[charIdx].ResetBase();

            switch (SceneManager.GetActiveScene().name)
            {
                case "Scenario":
                    if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetBtnGradeUp(charIdx);
                    }
                    RefreshCharInfo(charIdx);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds unit info and then refreshes the character buttons and the info panel icon for
        /// the changed unit.
        /// </summary>
        public void PCUpdate(int charIdx, int unitType)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Scenario":
                    Global.Manager.UI.Data.SetUnitInfo();
                    UpdateCharBtn();
                    UpdateUnit(charIdx);
                    break;
            }
        }
        /// <summary>
        /// A new weapon refreshes the weapon views only in Scenario; the count is not used.
        /// </summary>
        public void AddWeapon(int idx, int count)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Scenario":
                    RefrashWeapon(idx);
                    break;
            }
        }
        /// <summary>
        /// Achievement and newbie-mission events go through NotifyUI so that they share its
        /// MAIN_PANEL check.
        /// </summary>
        public void AchiEvt()
        {
            NotifyUI(UI_NOTIFY.ACHIEVEMENT);
        }

        public void NewbieMissionEvt()
        {
            NotifyUI(UI_NOTIFY.NEWBIEMISSION);
        }

        /// <summary>
        /// On each Scenario stage load, pending party changes are applied and the helper's button
        /// is refreshed.
        /// </summary>
        public void StageLoadEvt(int stage)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Scenario":
                    if (PartyFlags)
                    {
                        Global.Manager.UI.Data.SetUnitInfo();
                        UpdateCharBtn();
                        PartyFlags = false;
                    }

                    if (Global.Data.User.Helper != null && IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetRefrashCharBtn(Global.Data.User.Helper.Idx);
                    }

                    // With PvPAuto set to 1 and a helper present, the main panel's PvP start
                    // button is clicked from code on each stage load.
                    if (Global.Info.PvPAuto == 1 && Global.Data.User.Helper != null && IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().ClickPvPStartBtn(null);
                    }
                    break;
                case "Dungeon":
                    break;
            }
        }
        /// <summary>
        /// Every branch is empty, so this call currently has no effect.
        /// </summary>
        public void StageClearEvt(int stage)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Scenario":
                    break;
                case "Dungeon":
                    break;
            }
        }
        /// <summary>
        /// Dispatches by mode. Scenario refreshes the speed buff icons, dungeon goes through
        /// DungeonClear with argv as the ack, and PvP shows the result panel with argv. Other modes
        /// do nothing.
        /// </summary>
        public void StageEndEvt(int stage, bool isClear, GAME_MODE eMode, object argv = null)
        {
            switch (eMode)
            {
                case GAME_MODE.SCENARIO:
                    UpdateGameSpdBuff();
                    break;
                case GAME_MODE.DUNGEON:
                    DungeonClear(stage, isClear, argv);
                    break;
                case GAME_MODE.PVP:
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.PVP_RESULT_PANEL, argv);
                    break;
            }
        }

        /// <summary>
        /// In Scenario, open sub-panels are ended before the offline reward panel opens in normal
        /// mode.
        /// </summary>
        public void OpenOfflineReward()
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Scenario":
                    CloseAllSubPanel();
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.OFFLINE_REWARD_PANEL, OfflineRewardPanel.TYPE.NOMRAL);
                    break;
            }
        }

        /// <summary>
        /// Adds a reward to the battle box display.
        /// </summary>
        public void SetBattleBoxIcon(int idx, int count)
        {
            if (IsActivePanel(UI_PANEL.BATTEL_BOX_PANEL) == UI_PANEL.BATTEL_BOX_PANEL)
            {
                loadedPanel[UI_PANEL.BATTEL_BOX_PANEL].GetComponent<BattleBoxInfoPanel>().InsertReward(idx, count);
            }
        }

        /// <summary>
        /// Tells the current scene's HUD that a character died. The PvP panel takes no index.
        /// </summary>
        public void DeadPcEvt(int idx)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Dungeon":
                    if (IsActivePanel(UI_PANEL.DUNGEON_MAIN_PANEL) == UI_PANEL.DUNGEON_MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.DUNGEON_MAIN_PANEL].GetComponent<DgMainPanel>().DeadPC(idx);
                    }
                    break;
                case "PvP":
                    if (IsActivePanel(UI_PANEL.PVP_MAIN_PANEL) == UI_PANEL.PVP_MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.PVP_MAIN_PANEL].GetComponent<PvPMainPanel>().SetDeadPC();
                    }
                    break;
                case "Raid":
                    if (IsActivePanel(UI_PANEL.RAID_MAIN_PANEL) == UI_PANEL.RAID_MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.RAID_MAIN_PANEL].GetComponent<RaidMainPanel>().SetDeadPC(idx);
                    }
                    break;
            }
        }

        /// <summary>
        /// In Scenario, any non-null argv updates the rush stage info with the user's current
        /// stage; the content of argv is not read.
        /// </summary>
        public void SkillEvt(object sender, object argv = null)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Scenario":
                    if (argv != null)
                    {
                        int stageNumber = Global.Data.User.Stage;

                        if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
                        {
                            loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().SetRushStageInfo(stageNumber);
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The count is not used; the event only sets the inbox notice.
        /// </summary>
        public void InboxEvt(int cnt)
        {
            NotifyUI(UI_NOTIFY.INBOX);
        }

        /// <summary>
        /// Handles new guild chat. It returns early when there is no guild data or no messages,
        /// records the messages, refreshes open chat views, and raises notice alarms when the
        /// newest message comes from a different member than the last one seen.
        /// </summary>
        public void GuildChatEvt()
        {
            if (Global.Data.Guild.Data == null)
                return;

            if (Global.Data.Guild.ChatList.Count == 0)
                return;

            //채팅데이터 받아심.
            //Data에 기록
            Global.Manager.UI.Data.GuildChat.SetData();


            // The panel refresh and the GuildMid update run under one lock, so concurrent calls do
            // not interleave the comparison and the write.
            lock (iLock)
            {
                UI_PANEL chatPanel = IsActivePanel(UI_PANEL.CHATING_PANEL);
                UI_PANEL guildPanel = IsActivePanel(UI_PANEL.NEW_GUILD_PANEL);


                if (loadedPanel.ContainsKey(UI_PANEL.NEW_GUILD_PANEL) && IsActivePanel(UI_PANEL.NEW_GUILD_PANEL) == UI_PANEL.NEW_GUILD_PANEL)
                {
                    loadedPanel[UI_PANEL.NEW_GUILD_PANEL].GetComponent<NewGuildPanel>().GuildinfoPage.GetComponent<NewGuildInfoPage>().RefreshChatList();
                }


                if (chatPanel == UI_PANEL.CHATING_PANEL)
                {
                    ChatingPanel control = loadedPanel[UI_PANEL.CHATING_PANEL].GetComponent<ChatingPanel>();
                    control.RefreshChatList();
                }

                // ChatList has at least one entry, as checked above, so lastIdx - 1 is a valid
                // index.
                int lastIdx = Global.Data.Guild.ChatList.Count;
                GuildChatList.Item lastChat = Global.Data.Guild.ChatList[lastIdx - 1];

                string lastMemberId = lastChat.mid;
                string lastuuid = lastChat.uuid;
                // Alarms fire only when the sender changes. The chat alarm also needs both chat
                // views closed. The guild alarm needs the guild panel closed and a last message
                // whose uuid differs from the user's own GuildUUID.
                if (lastMemberId != Global.Info.GuildMid)
                {
                    Global.Info.GuildMid = lastMemberId;
                    if (chatPanel == UI_PANEL.NONE && guildPanel == UI_PANEL.NONE && Global.Manager.UI.Panel.Control.ContainsKey(UI_PANEL.ASSET_PANEL))
                    {
                        AssetPanel control = (AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL];
                        control.SetChatingNotiAlarm(true);
                    }
                    if (guildPanel == UI_PANEL.NONE && !Global.Data.User.GuildUUID.Equals(lastuuid) && Global.Manager.UI.Panel.Control.ContainsKey(UI_PANEL.MAIN_PANEL))
                    {
                        MainPanel control = (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
                        control.SetGuildNotiAlarm(true);
                    }
                }

            }
        }

        /// <summary>
        /// Refreshes the guild panel and the member info panel when guild data changes, provided
        /// the data exists.
        /// </summary>
        public void GuildDataUpdateEvt()
        {
            if (Global.Data.Guild.Data == null)
                return;

            if (IsActivePanel(UI_PANEL.NEW_GUILD_PANEL) == UI_PANEL.NEW_GUILD_PANEL)
            {
                loadedPanel[UI_PANEL.NEW_GUILD_PANEL].GetComponent<NewGuildPanel>().SetData();
            }

            if (IsActivePanel(UI_PANEL.NEW_GUILD_USER_INFO_PANEL) == UI_PANEL.NEW_GUILD_USER_INFO_PANEL)
            {
                loadedPanel[UI_PANEL.NEW_GUILD_USER_INFO_PANEL].GetComponent<NewGuildUserInfoPanel>().SetData();
            }
        }

        /// <summary>
        /// Resets the chat views and refreshes the guild button. The cast needs ASSET_PANEL in
        /// Control, so the asset panel must have been shown.
        /// </summary>
        public void GuildInOutEvt(GUILD_MEM_GRD grade)
        {
            ResetChating(false);
            AssetPanel assetControl = ((AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL]);
            assetControl.SetGuildBtn();
        }

        /// <summary>
        /// While the system popup is open, new entries are queued into it; otherwise it is opened
        /// with the type and parameter as init arguments.
        /// </summary>
        public void SystemPopupEvt(SYSTEMPOPUP_TYPE type, int param)
        {
            if (IsActivePanel(UI_PANEL.SYSTEM_POPUP_PANEL) == UI_PANEL.SYSTEM_POPUP_PANEL)
            {
                loadedPanel[UI_PANEL.SYSTEM_POPUP_PANEL].GetComponent<SystemPopupPanel>().InsertSystemPopup(type, param);
            }
            else
            {
                ShowPanel(UI_PANEL.SYSTEM_POPUP_PANEL, type, param);
            }
        }

        /// <summary>
        /// Only the raid HUD reacts when a character enters battle.
        /// </summary>
        public void BattleEnterPcEvt(int idx)
        {
            switch (SceneManager.GetActiveScene().name)
            {
                case "Raid":
                    if (IsActivePanel(UI_PANEL.RAID_MAIN_PANEL) == UI_PANEL.RAID_MAIN_PANEL)
                    {
                        loadedPanel[UI_PANEL.RAID_MAIN_PANEL].GetComponent<RaidMainPanel>().SetBattleEnterPc(idx);
                    }
                    break;
            }

        }

        #region Tutorial
        /// <summary>
        /// 해당 패널을 열고 튜토리얼을 중단하는 곳은 따로 적지 않았음 각 화면에 True False 반환을 적용
        /// </summary>
        /// <param name="goAttach">튜토리얼 표시 바닥판</param>
        /// <param name="strTutorial">텍스트</param>
        /// <param name="iTargetIndex">캐릭터: 캐릭터 번호 몬스터:첫몬스타 번호 아이템: 아이템아이디</param>
        /// <param name="iCount">캐릭터: 타입 몬스터: 몬스타 생성 갯수 </param>
        /// <param name="nTutorialIndex">튜토리얼 인덱스</param>
        /// <param name="nSceneIndex">튜토리얼 씬 인덱스</param>
        public void AttachTutorial(GameObject goAttach, string strTutorial, int nTutorialIndex, int nSceneIndex, int iTargetIndex = 0, int iCount = 0)
        {
            // Progress is recorded first, even when the switch finds no matching panel. The switch
            // picks the panel and its attach hook from the tutorial name and scene index, and most
            // hooks run only while their panel is open. Some steps also request ClearTutorial:
            // Arm_Equip 6 clears 4, Character_Skillup 9 clears 7, Arm_Levelup 6 clears 5,
            // Arm_Transcendence 3 clears 15 and NickName 5 clears 14.
            SetProgressTutorialInfo(nTutorialIndex,nSceneIndex);

            switch (strTutorial)
            {
                case "Character_Levelup":
                    if (nSceneIndex == 2)
                    {
                        if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                            loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachCharLevelUpTutorial(goAttach, iTargetIndex, iCount);                     
                    }
                    break;
                case "Box_Get":
                    // Box_Get reads the battle box panel from loadedPanel with no open check, so
                    // that panel must already be loaded.
                    if( nSceneIndex == 2)
                    {
                        loadedPanel[UI_PANEL.BATTEL_BOX_PANEL].GetComponent<BattleBoxInfoPanel>().AttachArmBoxTutorial(goAttach);
                    }
                    break;
                case "Arm_Equip":
                    switch(nSceneIndex)
                    {
                        case 2:
                            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachWeaponEnterTutorial(goAttach);
                            break;
                        case 3:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachCharSelect(goAttach, iTargetIndex);
                            break;
                        case 4:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachWeaponSelect(goAttach, iTargetIndex);
                            break;
                        case 5:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachWeapoinEquip(goAttach, iTargetIndex);
                            break;
                        case 6:
                            // The tutorial is cleared before the close hook is attached, and the
                            // info panel's weapon list scroll is turned back on.
                            ClearTutorial(4);
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                            {
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachCloseTutorialGameinfo(goAttach);
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().TutorialWeaponListScrollEnable(true);
                            }
                            
                            break;
                    }
                    break;
                case "Helper_Skill1use":
                    if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                        loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachHelperFirstSkill(goAttach);
                    break;
                case "Reborn":
                    switch (nSceneIndex)
                    {
                        case 2:
                            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachRebornTutorial(goAttach);                        
                            break;
                        case 3:
                            if (IsActivePanel(UI_PANEL.RETRUN_PANEL) == UI_PANEL.RETRUN_PANEL)
                                loadedPanel[UI_PANEL.RETRUN_PANEL].GetComponent<RetrunPanel>().AttachRebornClick(goAttach);
                            break;
                    }
                    break;
                case "Character_Skillup":
                    switch(nSceneIndex)
                    {
                        case 1:
                            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachGradeUpTutorial(goAttach);
                            break;
                        case 3:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachShowKarma(goAttach);
                            break;
                        case 4:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachCharSelectGrade(goAttach, iTargetIndex);
                            break;
                        case 5:
                            {
                                // Skill steps 5 and 6 look up the skill named by iTargetIndex and
                                // attach to its owning character.
                                Table.Sheet.Active.Item activeSkill = Table.Manager.Inst.GetSkillInfo(iTargetIndex);
                                int nSelectCharIndex = activeSkill.charIdx;
                                if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                {
                                    loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachCharInfoGradeUpClick(goAttach, nSelectCharIndex, iCount);
                                }
                            }
                            
                            break;
                        case 6:
                            {
                                Table.Sheet.Active.Item activeSkill = Table.Manager.Inst.GetSkillInfo(iTargetIndex);
                                int nSelectCharIndex = activeSkill.charIdx;
                                if (IsActivePanel(UI_PANEL.GRADE_UP_PANEL) == UI_PANEL.GRADE_UP_PANEL)
                                    loadedPanel[UI_PANEL.GRADE_UP_PANEL].GetComponent<GradeUpPanel>().AttachGradeUpClick(goAttach, nSelectCharIndex, iCount);
                            }
                            break;
                        case 7:
                            if (IsActivePanel(UI_PANEL.GRADE_UP_PANEL) == UI_PANEL.GRADE_UP_PANEL)
                                loadedPanel[UI_PANEL.GRADE_UP_PANEL].GetComponent<GradeUpPanel>().AttachGradeUpClose(goAttach);
                            break;
                        case 8:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachCharSkillLevelup(goAttach, iTargetIndex, iCount);
                            break;
                        case 9:
                            ClearTutorial(7);
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachCloseTutorialGameinfo(goAttach);
                            break;
                    }
                    break;
                case "Dungeon_Normalplay":
                    switch(nSceneIndex)
                    {
                        case 1:
                            {
                                // A missing row for tutorial 9 returns from the method. When the
                                // target dungeon's MaxLevel is above 1, the tutorial is cleared
                                // and no hook is attached; that break leaves only the inner
                                // switch.
                                Table.Sheet.Tutorial_New.Item tutorialInfoItem = Table.Manager.Inst.GenData.TutorialInfoList.Find(9);

                                if (tutorialInfoItem == null)
                                {
                                    return;
                                }

                                if (Global.Data.User.GetDungeon(tutorialInfoItem.Type_Target).MaxLevel > 1)
                                {
                                    ClearTutorial(9);
                                    break;
                                }
                                if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                    loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachDungeonEnter(goAttach);
                            }
                            break;
                        case 2:
                            if (IsActivePanel(UI_PANEL.DUNGEON_PANEL) == UI_PANEL.DUNGEON_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_PANEL].GetComponent<DgPanel>().AttachDgNormalSelectItem(goAttach, iTargetIndex);
                            break;
                        case 3:
                            if (IsActivePanel(UI_PANEL.DUNGEON_PARTY_SELECT_PANEL) == UI_PANEL.DUNGEON_PARTY_SELECT_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_PARTY_SELECT_PANEL].GetComponent<DgPartyListPanel>().AttachPartyClickTutorial(goAttach);
                            break;
                        case 4: // ChangeParty (iIndex == 3 인덱스부터 센다 0 베이스)
                            if (IsActivePanel(UI_PANEL.DUNGEON_PARTY_SELECT_PANEL) == UI_PANEL.DUNGEON_PARTY_SELECT_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_PARTY_SELECT_PANEL].GetComponent<DgPartyListPanel>().ChangeTutorial(goAttach);
                            break;
                        case 5:
                            if (IsActivePanel(UI_PANEL.DUNGEON_PARTY_PANEL) == UI_PANEL.DUNGEON_PARTY_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_PARTY_PANEL].GetComponent<DgPartyPanel>().AttachDungeonJoin(goAttach);
                            break;
                        case 6:
                            break;
                        case 7:
                            if (IsActivePanel(UI_PANEL.DUNGEON_CLEAR_PANEL) == UI_PANEL.DUNGEON_CLEAR_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_CLEAR_PANEL].GetComponent<DgClearPanel>().AttachDungeonClearTutorial(goAttach);
                            break;
                    }
                    break;
                case "Item_Get1":
                    switch (nSceneIndex)
                    {
                        case 1:
                            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachShopSpeed(goAttach);
                            break;
                        case 2:
                            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
                                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().AttachShopBuffClick(goAttach);
                            break;
                        case 4:
                            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
                                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().AttachBuffShopList(goAttach, iTargetIndex);
                            break;
                        case 5:
                            if (IsActivePanel(UI_PANEL.BUFF_SHOP_BUY_PANEL) == UI_PANEL.BUFF_SHOP_BUY_PANEL)
                                loadedPanel[UI_PANEL.BUFF_SHOP_BUY_PANEL].GetComponent<BuffShopBuyPanel>().AttachBuffItemBuy(goAttach);
                            break;
                        case 6:
                            if (IsActivePanel(UI_PANEL.BUFF_SHOP_BUY_PANEL) == UI_PANEL.BUFF_SHOP_BUY_PANEL)
                                loadedPanel[UI_PANEL.BUFF_SHOP_BUY_PANEL].GetComponent<BuffShopBuyPanel>().AttachBuffClose(goAttach);
                            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
                                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().TutorialBuffItemClear();
                            break;
                    }
                    break;
                case "Item_Get2":
                    switch (nSceneIndex)
                    {
                        case 1:
                            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachShopWeapon(goAttach);
                            break;
                        case 2:
                            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
                                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().AttachShopWeaponClick(goAttach);
                            break;
                        case 4:
                            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
                                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().AttachWeaponShopList(goAttach, iTargetIndex);
                            break;
                        case 5:
                            if (IsActivePanel(UI_PANEL.BUY_ITEM_INFO_PNAEL) == UI_PANEL.BUY_ITEM_INFO_PNAEL)
                                loadedPanel[UI_PANEL.BUY_ITEM_INFO_PNAEL].GetComponent<BuyItemInfoPanel>().AttachWeaponBuyItemClick(goAttach);
                            break;
                        case 6:
                            if (IsActivePanel(UI_PANEL.BOX_OPEN_PANEL) == UI_PANEL.BOX_OPEN_PANEL)
                                loadedPanel[UI_PANEL.BOX_OPEN_PANEL].GetComponent<BoxOpenPanel>().AttachBoxOpenClose(goAttach);
                            if (IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL.SHOP_PANEL)
                                loadedPanel[UI_PANEL.SHOP_PANEL].GetComponent<ShopPanel>().TutorialWeaponItemClear();
                            break;
                    }
                    break;
                case "Dungeon_Autoplay":
                    switch(nSceneIndex)
                    {
                        case 1:
                            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachDungeonEnter(goAttach);
                            break;
                        case 2:
                            if (IsActivePanel(UI_PANEL.DUNGEON_PANEL) == UI_PANEL.DUNGEON_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_PANEL].GetComponent<DgPanel>().AttachDgNormalSelectItem(goAttach, iTargetIndex);
                            break;
                        case 3:
                            if (IsActivePanel(UI_PANEL.DUNGEON_PARTY_PANEL) == UI_PANEL.DUNGEON_PARTY_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_PARTY_PANEL].GetComponent<DgPartyPanel>().AttachAutoSetup(goAttach);
                            break;
                        case 4:
                            if (IsActivePanel(UI_PANEL.DUNGEON_PARTY_PANEL) == UI_PANEL.DUNGEON_PARTY_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_PARTY_PANEL].GetComponent<DgPartyPanel>().AttachAddKey(goAttach);
                            break;
                        case 5:
                            if (IsActivePanel(UI_PANEL.DUNGEON_PARTY_PANEL) == UI_PANEL.DUNGEON_PARTY_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_PARTY_PANEL].GetComponent<DgPartyPanel>().AttachAutoJoin(goAttach);
                            break;
                        case 7:
                            if (IsActivePanel(UI_PANEL.DUNGEON_AUTO_PANEL) == UI_PANEL.DUNGEON_AUTO_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_AUTO_PANEL].GetComponent<DgAutoPanel>().AttachDgAutoClose(goAttach);
                            break;
                    }
                    break;
                case "Dungeon_Autoplay_GetReward":
                    switch (nSceneIndex)
                    {
                        case 1:
                            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachDungeonEnter(goAttach);
                            break;
                        case 2:
                            if (IsActivePanel(UI_PANEL.DUNGEON_PANEL) == UI_PANEL.DUNGEON_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_PANEL].GetComponent<DgPanel>().AttachDgNormalSelectItem(goAttach, iTargetIndex);
                            break;
                        case 4:
                            if(IsActivePanel(UI_PANEL.DUNGEON_AUTO_PANEL) == UI_PANEL.DUNGEON_AUTO_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_AUTO_PANEL].GetComponent<DgAutoPanel>().AttachDgReward(goAttach);
                            break;
                        case 5:
                            if(IsActivePanel(UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL) == UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL)
                                loadedPanel[UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL].GetComponent<DgClearChainPanel>().AttachAutoRewardClick(goAttach);
                            break;
                    }
                    break;
                case "Howtoplay":
                    if(nSceneIndex == 1)
                    {
                        if(IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
                        {
                            loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().AttachHelpClick(goAttach);
                        }
                    }
                    break;
                case "Slimebox":
                    // Scene 2 of this tutorial shows the slime box panel on the tutorial panel.
                    if(nSceneIndex == 2)
                    {
                        TutorialSlimeBox(true);
                    }
                    break;
                case "Camera_ViewChange":
                    if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                        loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachChangeCamera(goAttach);
                    break;
                case "NickName":
                    switch(nSceneIndex)
                    {
                        case 1:
                            // A user who already has a nickname gets the tutorial cleared instead
                            // of being pointed at the account button.
                            if (Global.Data.User.Nick != string.Empty)
                            {
                                ClearTutorial(14);
                            }
                            else
                            {
                                if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
                                    loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().AttachAccount(goAttach);                         
                            }
                            break;
                        case 2:
                            if (IsActivePanel(UI_PANEL.ACCOUNT_INFO_PANEL) == UI_PANEL.ACCOUNT_INFO_PANEL)
                                loadedPanel[UI_PANEL.ACCOUNT_INFO_PANEL].GetComponent<AccountInfoPanel>().AttachAccount(goAttach); 
                            break;
                        case 3:
                            if (IsActivePanel(UI_PANEL.NICK_NAME_PANEL) == UI_PANEL.NICK_NAME_PANEL)
                                loadedPanel[UI_PANEL.NICK_NAME_PANEL].GetComponent<NickNamePanel>().AttachNickName(goAttach);
                            break;
                        case 4:
                            if (IsActivePanel(UI_PANEL.NICK_NAME_PANEL) == UI_PANEL.NICK_NAME_PANEL)
                                loadedPanel[UI_PANEL.NICK_NAME_PANEL].GetComponent<NickNamePanel>().AttachConfirmNickName(goAttach);
                            break;
                        case 5:
                            ClearTutorial(14);
                            if (IsActivePanel(UI_PANEL.NICK_NAME_PANEL) == UI_PANEL.NICK_NAME_PANEL)
                                loadedPanel[UI_PANEL.NICK_NAME_PANEL].GetComponent<NickNamePanel>().AttachNickNameClose(goAttach);
                            break;
                        case 6:
                            if (IsActivePanel(UI_PANEL.ACCOUNT_INFO_PANEL) == UI_PANEL.ACCOUNT_INFO_PANEL)
                                loadedPanel[UI_PANEL.ACCOUNT_INFO_PANEL].GetComponent<AccountInfoPanel>().AttachAccountClose(goAttach);
                            break;
                    }
                    break;
                case "Arm_Levelup":
                    switch (nSceneIndex)
                    {
                        case 1:
                            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachWeaponEnterTutorial(goAttach);
                            break;
                        case 2:
                            {
                                // Finds the first character whose UnitType equals the target
                                // weapon's base Type and selects that character's ID. nType stays
                                // 0 when none matches.
                                int nType = 0;

                                foreach(var pair in Table.Manager.Inst.Data.pCharacter.Items)
                                {
                                    if (Global.Manager.UI.Data.Weapon.items[iTargetIndex].Base.Type == pair.Value.UnitType)
                                    {
                                        nType = pair.Value.ID;
                                        break;
                                    }
                                }

                                if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                    loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachCharSelect(goAttach, nType);
                            }
                            break;
                        case 3:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachWeaponLv(goAttach, iTargetIndex);
                            break;
                        case 4:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachTutorialWeaponUpBtn(goAttach);
                            break;
                        case 5:
                            if (IsActivePanel(UI_PANEL.WEAPON_UPGRADE_PANEL) == UI_PANEL.WEAPON_UPGRADE_PANEL)
                                loadedPanel[UI_PANEL.WEAPON_UPGRADE_PANEL].GetComponent<WeaponUpPanel>().AttachWeaponUp(goAttach);
                            break;
                        case 6:
                            // The tutorial is cleared first. The info panel's weapon list scroll
                            // is re-enabled inside the upgrade panel's check, so GAME_INFO_PANEL
                            // must be loaded too.
                            ClearTutorial(5);
                            if (IsActivePanel(UI_PANEL.WEAPON_UPGRADE_PANEL) == UI_PANEL.WEAPON_UPGRADE_PANEL)
                            {
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().TutorialWeaponListScrollEnable(true);
                                loadedPanel[UI_PANEL.WEAPON_UPGRADE_PANEL].GetComponent<WeaponUpPanel>().AttachWeaponUpClose(goAttach);
                            }    
                            break;
                        case 7:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachCloseTutorialGameinfo(goAttach);
                            break;
                    }
                    break;
                case "Arm_Transcendence":
                    switch (nSceneIndex)
                    {
                        case 1:
                            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().AttachWeaponEnterTutorial(goAttach);
                            break;
                        case 2:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachWeaponListTransBtn(goAttach);
                            break;
                        case 3:
                            ClearTutorial(15);
                            if(IsActivePanel(UI_PANEL.WEAPONTRANS_PANEL) == UI_PANEL.WEAPONTRANS_PANEL)
                            {
                                loadedPanel[UI_PANEL.WEAPONTRANS_PANEL].GetComponent<WeaponTrans.WeaponTransPanel>().AttachWeaponTransClose(goAttach);
                            }
                            break;
                        case 4:
                            if (IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL.GAME_INFO_PANEL)
                                loadedPanel[UI_PANEL.GAME_INFO_PANEL].GetComponent<GameInfoPanel>().AttachCloseTutorialGameinfo(goAttach);
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// 튜토리얼 확인을 위해 메인 패널에 튜토리얼 자체를 확인할 수 있는 인덱스를 만들어 놈
        /// </summary>
        /// <param name="nTutorialIndex">튜토리얼 인덱스</param>
        /// <param name="nSceneIndex">튜토리얼 씬 인덱스</param>
        public void SetMainPanelTutorialIndex(int nTutorialIndex, int nSceneIndex)
        {
            // Forwards the tutorial and scene numbers to the main panel, which keeps its own copy.
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetTutorialIndex(nTutorialIndex, nSceneIndex);
        }

        /// <summary>
        /// Tells the main panel which tutorial is now waiting for its reward click.
        /// </summary>
        public void SetRewardWaitClickCheck( int nTutorialIndex)
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().RewardClickCheck(nTutorialIndex);
        }
        /// <summary>
        /// Moves the open tutorial panel to the given scene; the second argument is always passed
        /// as true here.
        /// </summary>
        public void TutorialNextScene( int nNextSceneIdx, bool bIsCheck = true )
        {
            if(IsActivePanel(UI_PANEL.TUTORIAL_PANEL) == UI_PANEL.TUTORIAL_PANEL)
            {
                loadedPanel[UI_PANEL.TUTORIAL_PANEL].GetComponent<TutorialPanel>().ChangeNextScene(nNextSceneIdx, true, bIsCheck);
            }
        }

        /// <summary>
        /// Skipped while the tutorial waits for its reward request. Otherwise the open tutorial
        /// panel clears it and the main panel's tutorial info depth is lowered.
        /// </summary>
        public void ClearTutorial(int nDoneTutorial)
        {
            if( IsTutorialCheckRewardWait(nDoneTutorial) == true )
                return;

            if (IsActivePanel(UI_PANEL.TUTORIAL_PANEL) == UI_PANEL.TUTORIAL_PANEL)
                loadedPanel[UI_PANEL.TUTORIAL_PANEL].GetComponent<TutorialPanel>().ClearTutorial(nDoneTutorial);


            SetTutorialInfoDepth(false);
        }

        /// <summary>
        /// Raises or lowers the main panel's tutorial info layer.
        /// </summary>
        public void SetTutorialInfoDepth(bool bIsShow)
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetTutorialInfoDepth(bIsShow);
        }
        /// <summary>
        /// 해당 튜토리얼의 최종 백엔드 완료 처리
        /// </summary>
        public void TutorialRewardReq( int nTutorialIndex )
        {
            // Sends the reward request through the main panel, so nothing is sent while that panel
            // is closed.
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().TutorialRewardReq( nTutorialIndex );
        }
        /// <summary>
        /// 현재는 메인 스크린에서만 존재 / 튜토리얼 3번 페이지 진입지 패널 처리 
        /// </summary>
        /// <param name="bIsVisible">보이냐 마느냐</param>
        public void TutorialSlimeBox(bool bIsVisible)
        {
            if(IsActivePanel(UI_PANEL.TUTORIAL_PANEL) == UI_PANEL.TUTORIAL_PANEL)
            {
                loadedPanel[UI_PANEL.TUTORIAL_PANEL].GetComponent<TutorialPanel>().TutorialSlimeBox(bIsVisible);
            }
        }
        /// <summary>
        /// 깊이 가 변경될 대상 / 보여지는지
        /// </summary>
        public void ChangeTutorialDepthSorting( GameObject go , bool bIsShow , int iValue = 0 )
        {
            // Gives go a UIPanel if it has none and sets both its depth and its sortingOrder: the
            // value itself when shown, one less when hidden. An iValue of 0 means the table
            // constant is used. For example, iValue 40 gives 40 and 40 when shown and 39 and 39
            // when hidden. The object is deactivated during the change and is left active
            // afterwards, whatever its state was before.
            go.SetActive(false);

            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel == null)
            {
                panel = go.AddComponent<UIPanel>();
            }

            int iDefaultValue = (int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
            int iSortValue = (iValue == 0) ? iDefaultValue : iValue;

            panel.depth = (bIsShow) ? iSortValue : (iSortValue-1) ;
            panel.sortingOrder = (bIsShow) ? iSortValue : (iSortValue - 1);
            go.SetActive(true);
        }
        /// <summary>
        /// 메인 씬 최초 생성시
        /// </summary>
        public void CreateTutorialManager()
        {
            // Creates and initializes the manager only once; repeat calls keep the existing one.
            if( pTutorialManager == null)
            {
                pTutorialManager = new TutorialManager();
                pTutorialManager.Init();
            }
        }
        /// <summary>
        /// 메인 씬 종료시 
        /// </summary>
        public void ClearTutorialManager()
        {
            // After this call the guarded wrappers return neutral values. GetProgressTutorialIndex
            // and GetSceneIndex have no null check, so call them only while a manager exists.
            pTutorialManager = null;
        }

        public void AddDoneTutorial(int nTutorialIndex)
        {
            // Does nothing while no manager exists.
            if (pTutorialManager == null)
            {
                return;
            }

            pTutorialManager.AddDoneTutorial(nTutorialIndex);
        }

        public int FindNotDoneTutorial()
        {
            // Returns 0 when no manager exists.
            if( pTutorialManager == null)
            {
                return 0;
            }

            return pTutorialManager.FindNotDoneTutorial();
        }

        /// <summary>
        /// 강제 진행 진행중인 튜토리얼을 체크하기 위해 정보 클래스에 집어넣음
        /// </summary>
        /// <param name="nTutorialIndex">튜토리얼 활성화 인덱스</param>
        /// <param name="nSceneIndex">튜토리얼 텍스트 연동 인덱스</param>
        public void SetProgressTutorialInfo(int nTutorialIndex, int nSceneIndex)
        {
            // Negative indices, or a missing manager, are ignored. The main panel's copy is
            // updated before the manager's own record.
            if( nTutorialIndex < 0 || nSceneIndex < 0 || pTutorialManager == null)
            {
                return;
            }
            SetMainPanelTutorialIndex(nTutorialIndex, nSceneIndex);
            pTutorialManager.SetProgressInfo(nTutorialIndex, nSceneIndex);
        }
        /// <summary>
        /// 진행중인 튜토리얼이 무엇인지 텍스트를 받기 위한 인덱스
        /// </summary>
        public int GetProgressTutorialIndex()
        {
            // No null check: this throws if CreateTutorialManager has not run.
            return pTutorialManager.GetProgressTutorialIndex();
        }

        public int GetSceneIndex()
        {
            // No null check, like GetProgressTutorialIndex.
            return pTutorialManager.GetSceneIndex();
        }

        /// <summary>
        /// 튜토리얼 강제 진행 대기 체크
        /// </summary>
        public bool IsTutorialCheckRewardWait( int nTutorialIndex )
        {
            // Returns false without a manager, so ClearTutorial and StartPanel then proceed as if
            // nothing were waiting.
            if (pTutorialManager == null)
            {
                return false;
            }

            return pTutorialManager.CheckRewardWait(nTutorialIndex);
        }

        /// <summary>
        /// 강제 진행을 리워드 요청 해야할떄까지 못하게 지연 걸어두는 함수
        /// </summary>
        public void TutorialAddRewardWait(int nTutorialIndex)
        {
            // Registers the reward wait and also lets the main panel know which tutorial is
            // waiting.
            if (pTutorialManager == null)
            {
                return;
            }

            pTutorialManager.AddRewardWait(nTutorialIndex);
            SetRewardWaitClickCheck(nTutorialIndex);
        }

        public bool IsStartTutorial(int nTutorialIndex)
        {
            // Returns false without a manager, so the tutorial branches in StartPanel and
            // DungeonClear are skipped.
            if (pTutorialManager == null)
                return false;

            return pTutorialManager.IsStartTutorial(nTutorialIndex);
        }
        /// <summary>
        /// 튜토리얼 수행 체크 여부 ( 보상받았는지 체크라고 생각하면 됨)
        /// </summary>
        /// <param name="nTutorialIndex">튜토리얼 인덱스</param>
        public bool IsDoneTutorial(int nTutorialIndex)
        {
            // Returns false without a manager. In that case ShowPanel treats the pause tutorial as
            // not done, so isStop panels pause the battle.
            if (pTutorialManager == null)
                return false;

            return pTutorialManager.IsDoneTutorial(nTutorialIndex);
        }
        public Dictionary<int,int> GetTutorialInfo()
        {
            // Returns null without a manager; callers must check.
            if(pTutorialManager == null)
            {
                return null;
            }

            return pTutorialManager.GetTutorialInfo();
        }

        /// <summary>
        /// ETP 튜토리얼 와선도 초기화 시킬때
        /// </summary>
        public void RemoveETCTutorial(int nTutorialIndex)
        {
            // After the tutorial is removed, an open tutorial panel checks again what it should
            // show.
            if (pTutorialManager == null)
                return;

            pTutorialManager.RemoveETCTutorial(nTutorialIndex);

            if( IsActivePanel(UI_PANEL.TUTORIAL_PANEL) == UI_PANEL.TUTORIAL_PANEL )
            {
                loadedPanel[UI_PANEL.TUTORIAL_PANEL].GetComponent<TutorialPanel>().CheckShowTutorial();
            }
        }
        /// <summary>
        /// 튜토리얼 강제 진행 진행중인지 체크
        /// </summary>
        public bool IsDutyProgressTutorialScene()
        {
            // Returns false whenever the tutorial panel is closed, which lets BackBtnCtrl act.
            if(IsActivePanel(UI_PANEL.TUTORIAL_PANEL) == UI_PANEL.TUTORIAL_PANEL)
            {
                return loadedPanel[UI_PANEL.TUTORIAL_PANEL].GetComponent<TutorialPanel>().IsDutyProgressTutorialScene();
            }

            return false;
        }
        #endregion
        #region Debug
        /// <summary>
        /// 디버그 패널 플로팅 텍스트 출력
        /// </summary>
        public void SetTextDebugPanel( string strMsg, int nType)
        {
            // The debug methods below act only while the debug panel is open.
            if (IsActivePanel(UI_PANEL.DEBUG_PANEL) == UI_PANEL.DEBUG_PANEL)
                loadedPanel[UI_PANEL.DEBUG_PANEL].GetComponent<DebugPanel>().SetTextDebugPanel(strMsg, nType);
        }
        /// <summary>
        /// 디버그 플로팅 판넵 숨김
        /// </summary>
        public void HideDebugPanel()
        {
            if (IsActivePanel(UI_PANEL.DEBUG_PANEL) == UI_PANEL.DEBUG_PANEL)
                loadedPanel[UI_PANEL.DEBUG_PANEL].GetComponent<DebugPanel>().HidePanel();
        }
        #endregion

        #region Dungeon
        public void DungeonMonsterInfo(int nIndex, string str)
        {
            // Passes monster info text to the dungeon HUD.
            if (IsActivePanel(UI_PANEL.DUNGEON_MAIN_PANEL) == UI_PANEL.DUNGEON_MAIN_PANEL)
                loadedPanel[UI_PANEL.DUNGEON_MAIN_PANEL].GetComponent<DgMainPanel>().DungeonMonsterInfo(nIndex, str);
        }
        #endregion

        #region Game Event
        public void SetRPSGameEventState(int nState)
        {
            // Passes the game state number to the open event panel.
            if (IsActivePanel(UI_PANEL.GAME_EVENT_RPS_PANEL) == UI_PANEL.GAME_EVENT_RPS_PANEL)
                loadedPanel[UI_PANEL.GAME_EVENT_RPS_PANEL].GetComponent<EventRPSBasePanel>().SetGameEventState(nState);
        }
        #endregion

        #region Bunny(Promotion) Sale
        public void SetPromotionSaleBtn()
        {
            // Rechecks the promotion sale button on the asset panel.
            if (IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().CheckPromotionSale();
        }

        public void RefreshPromotionSaleList()
        {
            if( IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL )
            {
                // The sale list is rebuilt before the button check so that the check reads the new
                // list.
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().SetPromotionSale();
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().CheckPromotionSale();
            }
        }
        #endregion

        #region Sudden Event

        public void SetSuddenSaleBtnDisplay()
        {
            // The sudden-sale methods below update the main panel's sale button and alarm.
            if(IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetSuddenSaleBtnDisplay();
            }
        }

        public void SetSuddenSaleAlarm()
        {
            if (IsActivePanel(UI_PANEL.MAIN_PANEL) == UI_PANEL.MAIN_PANEL)
            {
                loadedPanel[UI_PANEL.MAIN_PANEL].GetComponent<MainPanel>().SetSuddenSaleAlarm();
            }
        }

        public void SetSuddenEventNotice( SUDDEN_EVENT_SALE_CATEGORY type)
        {
            // Opens the notice only when it is not already open, passing the category as the init
            // argument.
            if(IsActivePanel(UI_PANEL.SUDDENEVENT_POPUP_PANEL) != UI_PANEL.SUDDENEVENT_POPUP_PANEL)
            {
                ShowPanel(UI_PANEL.SUDDENEVENT_POPUP_PANEL, type );
            }
        }
        #region TESTCODE
        /// <summary>
        /// Repeats the registration half of ShowPanel for SUDDEN_SALE_PANEL but leaves out
        /// BasePanel.Init and the battle pause. Once user data and tables are loaded, it gives the
        /// chosen category and item index to the panel's SetTestItem.
        /// </summary>
        public void ShowSuddenSalePopupTest( int nCategory , int nItemIndex )
        {
            if (panelTable.Count == 0) InitPanel();

            if (IsActive(UI_PANEL.SUDDEN_SALE_PANEL)) return;
            if (panelTable[UI_PANEL.SUDDEN_SALE_PANEL].isAbleRage) rageEvent++;

            GameObject gameObject = LoadPanel(UI_PANEL.SUDDEN_SALE_PANEL);
            BasePanel control = gameObject.GetComponent<BasePanel>();
            if (!Control.ContainsKey(UI_PANEL.SUDDEN_SALE_PANEL)) Control.Add(UI_PANEL.SUDDEN_SALE_PANEL, control);
            if (panelTable[UI_PANEL.SUDDEN_SALE_PANEL].isAutoClose) stackClickUI.Add(control);


            if (Global.Data.User.IsLoaded && Table.Manager.Inst.State == TABLE_LOAD.END)
            {
                ((SuddenSalePanel)loadedPanel[UI_PANEL.SUDDEN_SALE_PANEL].GetComponent<SuddenSalePanel>()).SetTestItem(nCategory, nItemIndex);
            }

        }

        /// <summary>
        /// Same as ShowSuddenSalePopupTest for SUDDEN_SALE_PANEL2.
        /// </summary>
        public void ShowSuddenSale2PopupTest(int nCategory, int nItemIndex)
        {
            if (panelTable.Count == 0) InitPanel();

            if (IsActive(UI_PANEL.SUDDEN_SALE_PANEL2)) return;
            if (panelTable[UI_PANEL.SUDDEN_SALE_PANEL2].isAbleRage) rageEvent++;

            GameObject gameObject = LoadPanel(UI_PANEL.SUDDEN_SALE_PANEL2);
            BasePanel control = gameObject.GetComponent<BasePanel>();
            if (!Control.ContainsKey(UI_PANEL.SUDDEN_SALE_PANEL2)) Control.Add(UI_PANEL.SUDDEN_SALE_PANEL2, control);
            if (panelTable[UI_PANEL.SUDDEN_SALE_PANEL2].isAutoClose) stackClickUI.Add(control);


            if (Global.Data.User.IsLoaded && Table.Manager.Inst.State == TABLE_LOAD.END)
            {
                ((SuddenSalePanel2)loadedPanel[UI_PANEL.SUDDEN_SALE_PANEL2].GetComponent<SuddenSalePanel2>()).SetTestItem(nCategory, nItemIndex);
            }

        }
        #endregion

        #endregion

        #region Golden Bell Shop

        public void OpenGoldenBellShop()
        {
            // Acts whenever the guild panel has been loaded, even if it is closed, and opens its
            // shop view.
            if (loadedPanel.ContainsKey(UI_PANEL.NEW_GUILD_PANEL))
            {
                loadedPanel[UI_PANEL.NEW_GUILD_PANEL].GetComponent<NewGuildPanel>().InitShop(true);
            }
        }

        #endregion

        #region GuildCandy

        public void UpdateGuildCandyAssetPanel()
        {
            // Sends the candy request; RecvMimiCandy updates the asset panel when the reply
            // arrives.
            Global.Data.Guild.MimicCandy(RecvMimiCandy);
        }

        private void RecvMimiCandy(System.Exception ex, ReqBase req)
        {
            // A request error is logged and nothing is updated. Exceptions from the panel update
            // are logged too and not rethrown, so the callback never throws to its caller.
            try
            {
                // err
                if (ex != null)
                {
                    AppLogger.OnException(ex);
                    
                    return;
                }

                // The update runs for a loaded asset panel, open or closed.
                if (loadedPanel.ContainsKey(UI_PANEL.ASSET_PANEL))
                {
                    loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().SetCandyInfo();
                }
            }
            catch (System.Exception e)
            {
                AppLogger.OnException(e);

                return;
            }
        }

        public void ResetGuildCandyAssetPanel()
        {
            // Resets the candy display on a loaded asset panel.
            if (loadedPanel.ContainsKey(UI_PANEL.ASSET_PANEL))
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().ResetCandyInfo();
            }
        }

        public void CheckShowCandyInfo()
        {
            // Asks a loaded asset panel whether its candy info should be shown.
            if (loadedPanel.ContainsKey(UI_PANEL.ASSET_PANEL))
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().CheckShowCandyInfo();
            }
        }

        public void ResetGuildInfoData()
        {
            // LoadPanel returns the cached guild panel here, since IsActive has just confirmed
            // that it is open.
            if (Global.Manager.UI.Panel.IsActive(UI_PANEL.NEW_GUILD_PANEL))
            {
                GameObject go = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.NEW_GUILD_PANEL);
                NewGuildPanel control = go.GetComponent<NewGuildPanel>();
                control.GuildinfoPage.GetComponent<NewGuildInfoPage>().ResetData();
            }

        }

        #endregion

        #region daily mission
        /// <summary>
        /// Builds the display text for a daily mission from its table row. The Name entry is used
        /// as a format string, filled with a count, a character name or a kill target depending on
        /// the mission type.
        /// </summary>
        public string GetDailyMissionName(App.Net.DailyMission pItem)
        {
            string strMissionName = string.Empty;

            // A null mission gives an empty string.
            if (pItem == null)
                return strMissionName;

            Table.Sheet.DailyMission.Item pMissionItem = Table.Manager.Inst.Data.pDailyMission.Items[pItem.index];
            Table.Sheet.ArmsBoxDesc.Item pItemBox = Table.Manager.Inst.GenData.ArmsBoxDesc[pMissionItem.RewardArmBox];

            // A TargetValue of 0 means no target. Most types format TypeValue with "n0", so 12000
            // becomes "12,000" where the culture groups with commas; costume types use ToDisplay
            // instead, and TryDungeon uses Name unchanged.
            if (pMissionItem.TargetValue == 0)
            {
                switch (pMissionItem.MissionType)
                {
                    case (int)DAILYMISSIONTYPE.TryDungeon:
                        strMissionName = pMissionItem.Name;
                        break;
                    case (int)DAILYMISSIONTYPE.ObtainCostume:
                    case (int)DAILYMISSIONTYPE.ObtainCostumeAtk:
                        strMissionName = string.Format(pMissionItem.Name, ((long)pMissionItem.TypeValue).ToDisplay(false));
                        break;
                    default:
                        strMissionName = string.Format(pMissionItem.Name, ((long)pMissionItem.TypeValue).ToString("n0"));
                        break;
                }
            }
            else
            {
                // A set TargetValue names a character for level-up and grade-up missions, or is
                // shown as a number for dungeon kills.
                string strCharName = string.Empty;
                switch (pMissionItem.MissionType)
                {
                    case (int)DAILYMISSIONTYPE.LevelupCharacter:
                        Table.Sheet.Character.Item pCharacter = Table.Manager.Inst.Data.pCharacter.Items[pMissionItem.TargetValue];
                        strCharName = pCharacter.Name;
                        break;
                    case (int)DAILYMISSIONTYPE.GradeUpCharacter:
                        Table.Sheet.Character.Item pCharacter2 = Table.Manager.Inst.Data.pCharacter.Items[pMissionItem.TargetValue];
                        strCharName = pCharacter2.Name;
                        break;
                    case (int)DAILYMISSIONTYPE.DungeonKill:
                        strCharName = pMissionItem.TargetValue.ToString();
                        break;
                }

                // Name is formatted with the target text as {0} and TypeValue as {1}. Mission
                // types not listed above keep the plain Name.
                if (strCharName != string.Empty)
                    strMissionName = string.Format(pMissionItem.Name, strCharName, ((long)pMissionItem.TypeValue).ToString("n0"));
                else
                    strMissionName = pMissionItem.Name;
            }

            return strMissionName;
        }

        public int GetDailyMissionRecount(DAILYMISSION_CLASS nClass)
        {
            // Returns 0 when the daily mission panel is closed.
            if ( IsActivePanel(UI_PANEL.MISSION_DAILY_SYSTEM) == UI_PANEL.MISSION_DAILY_SYSTEM)
                return loadedPanel[UI_PANEL.MISSION_DAILY_SYSTEM].GetComponent<DailyMissionPanel>().GetDailyMissionRecount(nClass);

            return 0;
        }

        public void SetDailyMissionNormalCount(int iValue)
        {
            // The daily mission methods below act only while that panel is open;
            // NotifyDailyMission updates the asset panel instead.
            if (IsActivePanel(UI_PANEL.MISSION_DAILY_SYSTEM) == UI_PANEL.MISSION_DAILY_SYSTEM)
                loadedPanel[UI_PANEL.MISSION_DAILY_SYSTEM].GetComponent<DailyMissionPanel>().SetNormalRecount(iValue);
        }

        public void ClickDailyMissionRefreshBtn(int nIndex)
        {
            if (IsActivePanel(UI_PANEL.MISSION_DAILY_SYSTEM) == UI_PANEL.MISSION_DAILY_SYSTEM)
                loadedPanel[UI_PANEL.MISSION_DAILY_SYSTEM].GetComponent<DailyMissionPanel>().RefreshBtn(nIndex);
        }

        public void NotifyDailyMission(bool bIsShow)
        {
            if( IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL )
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().NotifyDailyMission(bIsShow);
        }

        public void DailyMissionEndPanel()
        {
            if( IsActivePanel(UI_PANEL.MISSION_DAILY_SYSTEM) == UI_PANEL.MISSION_DAILY_SYSTEM )
                loadedPanel[UI_PANEL.MISSION_DAILY_SYSTEM].GetComponent<DailyMissionPanel>().EndPanel();
        }
        #endregion

        #region Gold Pig

        public void NotifyGoldPigEvent(bool bIsShow)
        {
            // Shows or hides the event notice on the asset panel.
            if( IsActivePanel(UI_PANEL.ASSET_PANEL) == UI_PANEL.ASSET_PANEL)
            {
                loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().NotifyGoldenPigEvent(bIsShow);
            }
        }

        public void RefreshGoldPigEvent()
        {
            if( IsActivePanel(UI_PANEL.GAME_EVENT_GOLDENPIG_PANEL) == UI_PANEL.GAME_EVENT_GOLDENPIG_PANEL )
            {
                loadedPanel[UI_PANEL.GAME_EVENT_GOLDENPIG_PANEL].GetComponent<EventGoldenPigBasePanel>().SetRefreshInfo();
            }
        }

        public void CheckGoldenPigEvent( int nStage)
        {
            // Passes the stage number to the open event panel for its stage check.
            if (IsActivePanel(UI_PANEL.GAME_EVENT_GOLDENPIG_PANEL) == UI_PANEL.GAME_EVENT_GOLDENPIG_PANEL)
            {
                loadedPanel[UI_PANEL.GAME_EVENT_GOLDENPIG_PANEL].GetComponent<EventGoldenPigBasePanel>().CheckStage(nStage);
            }
        }
        #endregion
        public bool isChatingOpen()
        {
            // Reads the chat panel's state whenever the panel is loaded, open or not, and returns
            // true only for state 2.
            if (IsLoadPanel(UI_PANEL.CHATING_PANEL))
            {
                int state = loadedPanel[UI_PANEL.CHATING_PANEL].GetComponent<ChatingPanel>().state;
                if (state == 2)
                {
                    return true;
                }
            }
            return false;
        }


    }
}
#endregion
