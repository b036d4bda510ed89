/*
 * Builds and refreshes an account information panel. On the first Init it caches every child node
 * by name, creates the account icon and close button prefabs, wires click handlers and fills the
 * section titles. On every Init it hides the optional groups and then refills the normal layout
 * from global user, guild, ranking and table data. Most sections are built as one string from
 * localized table text plus stat values, then written to a single label. An icon browser shows one
 * table group of account icons at a time in a pool of 16 reused items, and a tapped icon shows a
 * bubble that a coroutine hides after 2.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core.Utils;
using Core.BigInt;
using Table;

/// <summary>
/// Every node lookup below indexes nodes by child name, so a renamed or missing child in the panel
/// prefab throws a KeyNotFoundException at that call rather than being skipped.
/// </summary>
public class AccountInfoPanel : TSBasePanel
{
  //*-----------------------------------------------------------------------------------
  //* enum
  //*-----------------------------------------------------------------------------------
  public enum VIEW_TYPE
  {
    /// <summary>
    /// Init only ever applies the first layout, through SetNormalType; the other values have
    /// matching setup methods that only switch group visibility.
    /// </summary>
    NOMARL = 0,
    VIEW,
    COMMEND,
    JOIN
  }

  //*-----------------------------------------------------------------------------------
  //* var (instance)
  //*-----------------------------------------------------------------------------------
  
  private Dictionary <string, App.UI.UnityNode> nodes;

  //* Object
  private GameObject      goActIcon;
  /// <summary>
  /// Created in SetBasePrefab and parented under CloseBtnGrp; SetEvent attaches ClickCloseBtn to
  /// it, so SetBasePrefab must run first.
  /// </summary>
  private GameObject      goCloseBtn;
  /// <summary>
  /// nowBubble and nowCoroutine form a pair: the icon whose bubble is showing and the coroutine
  /// that will hide it. Each place that stops the coroutine also hides the bubble first.
  /// </summary>
  private GameObject      nowBubble;
  private IEnumerator     nowCoroutine;

  /// <summary>
  /// Pool of 16 icon items, filled once on the first SetAccountIconList call and reused for every
  /// group after that.
  /// </summary>
  List<GameObject>        AccountIconPrefabs = null;

  /// <summary>
  /// Cached from the node map in Init; SetAccountIconList uses these cached fields, while the click
  /// handlers fetch the buttons again by node name.
  /// </summary>
  private UIButton prevButton;
  private UIButton nextButton;

  /// <summary>
  /// Set by either Attach method and cleared by the nickname or close click, so a single flag
  /// covers both tutorial pointers.
  /// </summary>
  private bool bIsTutorial = false;
  /// <summary>
  /// Key into the AccountIcon table's items; groups are expected at consecutive integer keys,
  /// because prev and next test iconGroup - 1 and iconGroup + 1.
  /// </summary>
  private int iconGroup = 1;


  //*-----------------------------------------------------------------------------------
  //* function
  //*-----------------------------------------------------------------------------------

  // Init
  public override void Init(App.Enum.UI_PANEL panel, object[] data)
  {
    // The base class runs first so mainPanel is set before it is searched below.
    base.Init(panel, data);

    // nodes acts as the first-run marker: prefabs, events, the icon pool and titles are built
    // once, and a later Init on the same panel only resets and refills the content.
    if (nodes == null)
    {
      nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);

      SetBasePrefab();
      SetEvent();

      AccountIconPrefabs = new List<GameObject>();

      // Picks the starting icon group from the party level only on the first Init; reopening the
      // panel keeps whichever group the user last browsed to.
      iconGroup = Singleton<Table.Manager>.Inst.GenData.AccountIcon.GetIconGrpNum(Global.Data.User.PartyLv);
      prevButton = nodes["GOPrevBtn"].GameObject.GetComponent<UIButton>();
      nextButton = nodes["GONextBtn"].GameObject.GetComponent<UIButton>();

      SetSubTitleLabel();
    }

    // Hides all four optional groups first, so each layout method turns on exactly the groups it
    // needs.
    UnableGrp();
    SetNormalType();
  }

  // SetBasePrefab
  protected override void SetBasePrefab()
  {
    base.SetBasePrefab();

    // The local name is kept as written; it holds the CloseBtnGrp transform under BtnGrp.
    Transform trfAccount  = mainPanel.transform.Find("AccountIconGrp");
    Transform trfClsoe      = mainPanel.transform.Find("BtnGrp").Find("CloseBtnGrp");

    goActIcon     = Global.Manager.Resource.LoadUiResource("UI/Account/AccountIcon");
    goCloseBtn    = Global.Manager.Resource.LoadUiResource("UI/Button/CloseBtn");

    Global.Manager.UI.Util.SetChild(trfAccount.gameObject, goActIcon);
    Global.Manager.UI.Util.SetChild(trfClsoe.gameObject, goCloseBtn);
  }

  // UnableGrp
  private void UnableGrp()
  {
    // Resets every optional group to hidden; SetNormalType then shows three of them, leaving
    // GOUserInfoGrp hidden.
    nodes["GONickNameGrp"].GameObject.SetActive(false);
    nodes["GOAccountDescGrp"].GameObject.SetActive(false);
    nodes["GOUserInfoGrp"].GameObject.SetActive(false);
    nodes["GOIconGrp"].GameObject.SetActive(false);
  }

  // SetNormalType
  private void SetNormalType()
  {
    nodes["GONickNameGrp"].GameObject.SetActive(true);
    nodes["GOIconGrp"].GameObject.SetActive(true);
    nodes["GOAccountDescGrp"].GameObject.SetActive(true);

    // SetAccountIconList runs before SetMainIcon, and each setter writes its own label, so the
    // order of the rest does not matter for the result.
    SetAccountIconList();
    SetMainIcon();
    SetLevelLabel();
    SetNickName();
    SetBasicInfo();
    SetBattleInfo();
    SetEcononmy();
    SetCandy();
    SetVpoint();
    SetGuildInfo();
    SetStageRankMedal();
  }

  // SetViewType
  private void SetViewType()
  {
    // Shows the icon and user-info groups only; unlike SetNormalType it fills no labels.
    nodes["GOIconGrp"].GameObject.SetActive(true);
    nodes["GOUserInfoGrp"].GameObject.SetActive(true);
  }

  // SetCommendType
  private void SetCommendType()
  {
    nodes["GOUserInfoGrp"].GameObject.SetActive(true);
  }

  // SetJoinType
  private void SetJoinType()
  {
    nodes["GOUserInfoGrp"].GameObject.SetActive(true);
  }

  // SetUIText
  private void SetLevelLabel()
  {
    // Shows the localized level caption and the party level, for example "<caption> : 25" when
    // PartyLv is 25.
    nodes["LBActLevel"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_001"].Text + " : " +Global.Data.User.PartyLv;
  }

  // SetUIText
  public void SetNickName()
  {
    // A user with no nickname gets placeholder text and the GOImpartGrp group shown; setting a
    // nickname hides that group the next time this runs.
    if (Global.Data.User.Nick == string.Empty)
    {
      nodes["LBNickName"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_103"].Text;
      nodes["GOImpartGrp"].GameObject.SetActive(true);
    }
    else
    {
      nodes["LBNickName"].Label.text = Global.Data.User.Nick;
      nodes["GOImpartGrp"].GameObject.SetActive(false);
    }
  }

  //  SetStageRankMedal
  public void SetStageRankMedal()
  {
    // The medal is hidden first, so it stays hidden when the rank maps to no icon name (null or
    // empty).
    nodes["SPMedal"].GameObject.SetActive(false);

    var strIcon = Global.Manager.UI.Util.GetStageRankMedalIconName(Global.Data.Ranking.GetMyStageRank());
    if (!string.IsNullOrEmpty(strIcon))
    {
      nodes["SPMedal"].Sprite.gameObject.SetActive(true);
      nodes["SPMedal"].Sprite.spriteName = strIcon;
    }
  }

  // SetUIText
  private void SetCandy()
  {
    // Users without a guild, meaning a zero Guild id or an empty GuildUUID, leave the candy labels
    // untouched.
    if (Global.Data.User.Guild == 0 || Global.Data.User.GuildUUID == string.Empty)
      return;

    IEnumerator<KeyValuePair<int, Table.Sheet.GuildCandy.Item>> etorCandy = Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items.GetEnumerator();

    // Label suffix counter: the first table row fills LBCandy1, the second LBCandy2, and so on in
    // the table's enumeration order. The panel must have one label for every row.
    int candyItem = 1;

    // Expects Guild.Data.joins to hold an entry whose uuid equals the user's GuildUUID; the candy
    // map comes from that entry.
    App.Net.StringMap<int>       candys =  Global.Data.Guild.Data.joins.Find(x => x.uuid == Global.Data.User.GuildUUID).candy;

    while(etorCandy.MoveNext()) {
      var assetKey = (App.Enum.ASSET)etorCandy.Current.Key;

      // A row whose asset key is missing from the map, or a null map, shows 0 instead of failing.
      BigInteger candyValue = candys != null && candys.ContainsKey((int)assetKey) ? (BigInteger)candys[(int)assetKey] : new BigInteger("0");

      nodes["LBCandy" + candyItem++].Label.text = candyValue.ToDisplay();
    }

    etorCandy.Dispose();
  }

  // SetUIText
  private void SetVpoint()
  {
  }

  // SetUIText
  private void SetBasicInfo()
  {
    string strText = string.Empty;

    // Each line reads "<localized caption> : <value>", and a blank line separates it from the
    // idle-rate block that follows.
    strText += (Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_003"].Text + " : " + Global.Data.User.MaxLv)+ "\n"; // 역대레벨
    strText += (Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_004"].Text + " : " + Global.Data.User.Reborn.count)+ "\n"; // 진행버튼수
    strText += (Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_005"].Text + " : " + Global.Data.User.Assets[App.Enum.ASSET.KARMA_ACCUM].Value.ToDisplay())+ "\n\n"; // 전진진행도
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_SLEEPMODE_32"].Text+ "\n";

    // A last value of zero or below is treated as no recorded run, so both per-minute rates show 0
    // instead of the stored figures.
    long lastTime = Global.Data.User.Reborn.last;
    if (lastTime > 0)
    {
      strText += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_02") + " : + " + (new BigInteger(Global.Data.User.Reborn.karmaPerMin).ToDisplay()) + "\n"; // 분당 획득 업적
      strText += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_04") + " : " + Global.Data.User.Reborn.stagePerMin + "\n"; // 분당 스테이지
    }
    else
    {
      strText += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_02") + " : + 0 \n";
      strText += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_04") + " : 0 \n";
    }


    strText += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_40")+ "\n\n"; // 평균 스테이지 진행 속도

    // The caption and MaxEnableLv are joined with no separator, unlike the lines above.
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_069"].Text + Global.Info.MaxEnableLv+ "\n"; // 최대 스테이지 

    //오프라인 이동속도
    App.Net.Stats st = Global.Data.User.GetPlayerStats ();

    //PlayerShopBuff Data 로 찾지 말고 ShopBuffData에 있는 매개변수용 data로 만들어줌
    App.Net.Shop shopbuff = Global.Manager.UI.Data.BuffShop[8]. BuffShopItem;

    // Offline movement bonus as a percentage: the stat and the shop buff are fractions that are
    // added and scaled. For example, 0.3 + 0.2 gives Rate 50, Base 1.5 and a displayed multiplier
    // of 1.5.
    float Rate = (st[App.Enum.STATS.MOV_SPD_OFFLINE_UP] + Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.MOV_SPD_OFFLINE_UP]) * 100;
    double Base = 1 + (Rate / 100);
    // Rounded to one decimal only for display; the unrounded Base is what the time estimate below
    // divides by.
    double movSpeed = System.Math.Round (Base, 1);

    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_034"].Text+ " : " + Rate + "% " + string.Format (Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_207"].Text, movSpeed)+ "\n";

    // Bracketed colour markup for the label: text after this tag is tinted until the label ends or
    // a [-] closes it.
    strText += "[33A99DFF]";

    // When the current stage has reached MaxEnableLv, a fixed message is shown instead of a time
    // estimate.
    if(Global.Info.MaxEnableLv <= Global.Data.User.Stage)
    {
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items ["UI_ETC_209"].Text;
    }
    else
    {
      // Remaining stages divided by the speed multiplier, times 60, gives seconds. For example,
      // 300 stages left at Base 1.5 gives 300 / 1.5 * 60 = 12000 seconds, which is added to the
      // current local time and shown as a relative time.
      float term = (Global.Info.MaxEnableLv - Global.Data.User.Stage) / (float)(Base) * 60;

      strText += Singleton<Table.Manager> .Inst.Data.pUIText.Items ["UI_ETC_208"].Text + " : ";
      strText += Global.Manager.UI.Util.ConvertLaterTimeToLang (Global.Utils.ToLocalTime (), Global.Utils.ToLocalTime ().AddSeconds (term));
    }

    nodes["LBBasic"].Label.text = strText;
  }

  // SetUIText
  private void SetBattleInfo()
  {
    // Attack, defence, HP, crit, crit power, hit, dodge, attack delay, movement and level lines
    // always appear; PVP, raid, crit-evasion and crit-defence lines appear only when that stat is
    // above zero.
    App.Net.Stats       stats = Global.Data.User.GetPlayerStats();
    string              strText = string.Empty;
                        
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_017"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.ATK, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.ATK])) + "\n";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_018"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.DEF, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.DEF])) + "\n";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_016"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.HP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.HP])) + "\n";

    // PVP
    if (stats[App.Enum.STATS.PVP_ATK] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_045"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.PVP_ATK, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.PVP_ATK])) + "\n";
    if (stats[App.Enum.STATS.PVP_DEF] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_046"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.PVP_DEF, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.PVP_DEF])) + "\n";
    if (stats[App.Enum.STATS.PVP_HP] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_047"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.PVP_HP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.PVP_HP])) + "\n";

    // SPECIAL
    if (stats[App.Enum.STATS.RAID_ATK] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_053"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.RAID_ATK, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.RAID_ATK])) + "\n";
    if (stats[App.Enum.STATS.RAID_DEF] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_054"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.RAID_DEF, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.RAID_DEF])) + "\n";
    if (stats[App.Enum.STATS.RAID_HP] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_055"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.RAID_HP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.RAID_HP])) + "\n";

    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_019"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.CRIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.CRIT])) + "\n";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_020"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.CPOW, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.CPOW])) + "\n";

    // EVD CRIT
    if (stats[App.Enum.STATS.EVD_CRIT] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_043"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.EVD_CRIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.EVD_CRIT])) + "\n";
    // CRIC DEF
    if (stats[App.Enum.STATS.CPOW_DEF] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_044"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.CPOW_DEF, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.CPOW_DEF])) + "\n";

    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_021"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.HIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.HIT])) + "\n";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_022"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.DOD, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.DOD])) + "\n";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_023"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.ATTDELAY, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.ATTDELAY])) + "\n";

    // Displayed movement speed is the stat plus the shop movement buff, still formatted under the
    // MOVSPD stat type.
    float movSpeed = stats[App.Enum.STATS.MOVSPD] + Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.MOV_SPD_MOVE_UP];

    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_024"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.MOVSPD, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(movSpeed)) + "\n";

    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_027"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.LEVEL_UP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats[App.Enum.STATS.LEVEL_UP])) + "\n";

    // The level-down value likewise adds the shop buff for monster level reduction. This is the
    // last line, so it has no trailing newline.
    float dLevelDown = stats[App.Enum.STATS.LEVEL_DOWN] + Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.MON_LVL_DOWN];

    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_032"].Text + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.GROUP, App.Enum.STATS.LEVEL_DOWN, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(dLevelDown));

    nodes["LBBattle"].Label.text = strText;
  }

  // SetUIText
  private void SetEcononmy()
  {
    App.Net.Stats           stats                 = Global.Data.User.GetPlayerStats();
    int                     nAccountLv            = Singleton<Table.Manager>.Inst.GenData.AccountLv.PartyLv;
    // The table stores the arms box rate as a fraction; for example 0.05 is shown as 5%.
    float                   fArmBoxRate           = Singleton<Table.Manager>.Inst.GenData.AccountLv[nAccountLv].Armsbox_Desc * 100.0f;
    int                     accountLevelMaxLv     = Singleton<Table.Manager>.Inst.GenData.AccountLv[nAccountLv].Char_Lv_Max;
    // Each part is cast to int before the sum, so fractions are dropped separately: 1.7 and 0.5
    // give 1 + 0 = 1.
    int                     q_Time                = (int)stats[App.Enum.STATS.QUEST_TIME] + (int)Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.FEVER_TIME_DOWN];
    string                  strText               = string.Empty;

    strText += "[33A99DFF]";
    // Rebirth reward sums the stat, the shop buff and the account-level soul increase before it is
    // formatted as a price-type stat.
    float soul  = stats[App.Enum.STATS.REBIRTH_REWARD] + Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.KARMA_UP] + Singleton<Table.Manager>.Inst.GenData.AccountLv.SoulIncrease;
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_117"].Text + " " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.REBIRTH_REWARD, App.UI.Data.STATS_UNIT_TYPE.CHAR, (BigInteger)soul)+"\n";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_118"].Text + " " + fArmBoxRate + "%\n";
    // Max character level is the table constant plus the MAX_CHAR_LV stat bonus; [-] ends the
    // colour block opened at the top.
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_033"].Text  + " : " + (Singleton<TableConst>.Instance.CHAR_MAX_LEVEL + stats[App.Enum.STATS.MAX_CHAR_LV]) + "[-]\n";
    strText += "\n[D2B1FFFF]";
    strText += Global.Manager.UI.Util.UIText("UI_ETC_147") + " : " + Global.Data.User.DanceReward.Count + "/" + Global.Data.User.DanceMaxReward;

    // While the game speed dia bonus is active, the box plus value from the constants is appended
    // after the count, for example "3/10(+2)".
    if (Global.Manager.UI.Data.GameSpeed.diaBonus)
    {
      strText += "(+" + Singleton<TableConst>.Instance.STAGE_BOX_Plus_Value + ")";
    }

    strText += "[-]";
    strText += "\n\n[FFFFFF]";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_010"].Text  + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.QUEST_REWARD, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stats[App.Enum.STATS.QUEST_REWARD]) + "\n";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_011"].Text  + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.QUEST_PRICE, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stats[App.Enum.STATS.QUEST_PRICE]) + "\n";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_012"].Text  + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.HERO_PRICE, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stats[App.Enum.STATS.HERO_PRICE]) + "\n";
    strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_013"].Text  + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.QUEST_TIME, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)q_Time) + "\n";

    // The offline-limit and sleep-karma lines appear only when their stat is above zero.
    if (stats[App.Enum.STATS.OFF_LIMIT] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_051"].Text  + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.OFF_LIMIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stats[App.Enum.STATS.OFF_LIMIT]) + "\n";
    if (stats[App.Enum.STATS.SLEEP_KARMA] > 0)
      strText += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_052"].Text  + " : " + Global.Manager.UI.Data.GetStatsString(App.Enum.STAT_TARGET.PRICE, App.Enum.STATS.SLEEP_KARMA, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stats[App.Enum.STATS.SLEEP_KARMA]) + "\n";

    strText += "[33A99DFF]";

    nodes["LBEcononmy"].Label.text = strText;
  }

  // SetAccountIconList
  private void SetAccountIconList()
  {
    int AccLevel = Global.Data.User.PartyLv;

    // The enumerator is taken before the pool exists, but it is only advanced after the pool is
    // filled.
    var etor = Singleton<Table.Manager>.Inst.GenData.AccountIcon.items[iconGroup].GetEnumerator ();

    // Both buttons are enabled only when a neighbouring group key exists in the table; group 1
    // with no key 0 leaves prev disabled.
    if(!Singleton<Table.Manager>.Inst.GenData.AccountIcon.items.ContainsKey(iconGroup+1))
    {
      if (nextButton)
      {
        nextButton.isEnabled = false;

        GameObject enable = nextButton.transform.Find("SPNextEnable").gameObject;
        enable.SetActive(true);
        GameObject disable = nextButton.transform.Find("SPNextDisable").gameObject;
        disable.SetActive(false);
      }
    }
    else
    {
      if (nextButton)
      {
        nextButton.isEnabled = true;

        GameObject enable = nextButton.transform.Find("SPNextEnable").gameObject;
        enable.SetActive(true);
        GameObject disable = nextButton.transform.Find("SPNextDisable").gameObject;
        disable.SetActive(false);
      }
    }

    if(!Singleton<Table.Manager>.Inst.GenData.AccountIcon.items.ContainsKey(iconGroup-1))
    {
      if (prevButton)
      {
        prevButton.isEnabled = false;

        GameObject enable = prevButton.transform.Find("SPPrevEnable").gameObject;
        enable.SetActive(true);
        GameObject disable = prevButton.transform.Find("SPPrevDisable").gameObject;
        disable.SetActive(false);
      }
    }
    else
    {
      if (prevButton)
      {
        prevButton.isEnabled = true;

        GameObject enable = prevButton.transform.Find("SPPrevEnable").gameObject;
        enable.SetActive(true);
        GameObject disable = prevButton.transform.Find("SPPrevDisable").gameObject;
        disable.SetActive(false);
      }
    }

    // The 16 items are created and parented under GOIconListGrp only once; each item gets the same
    // click handler, which receives the clicked GameObject.
    if(AccountIconPrefabs.Count < 1)
    {
      for (int i = 0; i < 16; i++)
      {
        GameObject temp = Global.Manager.Resource.LoadUiResource("UI/Account/AccountIconItem");

        Global.Manager.UI.Util.SetChild(nodes["GOIconListGrp"].GameObject, temp);

        AccountIconPrefabs.Add(temp);

        UIEventListener.Get(temp).onClick = ClickAccountIcon;
      }

    }

    // Any open bubble is closed and its timer stopped before the items are re-initialised, because
    // the slot it points to is about to show another icon.
    if (nowBubble != null)
    {
      nowBubble.GetComponent<AccountIconItem>().SetActiveBubble(false);
      StopCoroutine(nowCoroutine);
      nowCoroutine = null;
      nowBubble = null;
    }

    int Seq = 0;
    while (etor.MoveNext())
    {
      var tValue = etor.Current;

      // Rows with Use == 0 are skipped without using a slot, so the rows that are used pack from
      // slot 0. A group with more than 16 used rows would index past the pool.
      if (tValue.Use == 0)
        continue;

      GameObject temp = AccountIconPrefabs[Seq];
      temp.GetComponent<AccountIconItem>().Init(tValue);

      Seq++;
    }
    etor.Dispose ();

    // Leftover slots are cleared with Init(null). For example, 10 rows with 2 unused fill slots 0
    // to 7 and clear slots 8 to 15.
    for (int i = Seq; i < 16; i++)
    {
      GameObject temp = AccountIconPrefabs[i];
      temp.GetComponent<AccountIconItem>().Init(null);
    }
  }

  private void SetMainIcon()
  {
    // goActIcon is the instance created in SetBasePrefab; it must have an Icon child and a
    // LevelGrp/Label child.
    UISprite iconSprite   = goActIcon.transform.Find("Icon").GetComponent<UISprite>();
    UILabel iconLabel     = goActIcon.transform.Find("LevelGrp").Find("Label").GetComponent<UILabel>();

    iconSprite.spriteName   = Global.Manager.UI.Data.GetAccountIcon();
    iconLabel.text          = Global.Data.User.PartyLv.ToString();
  }

  void SetGuildInfo()
  {
    UILabel lbGuildInfo = nodes["LBGulidInfo"].Label;

    // Uses the same no-guild test as SetCandy; in that case the label is emptied and the title and
    // description groups are hidden.
    if (Global.Data.User.Guild == 0 || Global.Data.User.GuildUUID == string.Empty)
    {
      lbGuildInfo.text = string.Empty;

      lbGuildInfo.gameObject.SetActive(false);
      nodes["GOGuildTitleGrp"].GameObject.SetActive(false);
      nodes["GOGulidDescGrp"].GameObject.SetActive(false);

      return;
    }
    else
    {
      lbGuildInfo.gameObject.SetActive(true);
      nodes["GOGuildTitleGrp"].GameObject.SetActive(true);
      nodes["GOGulidDescGrp"].GameObject.SetActive(true);
    }
    string v = string.Empty;

    var myGuildData = Global.Data.Guild.Data;
    var myJoinGuildDataList = Global.Data.Guild.Data.joins;

    // Expects a join entry whose uuid matches the user's GuildUUID; its grade supplies the second
    // line under the guild name.
    var myJoinGuildData = myJoinGuildDataList.Find(x => x.uuid.Equals(Global.Data.User.GuildUUID));

    v += myGuildData.name + "\n";
    v += Global.Manager.UI.Util.GetStrGuildGrade(myJoinGuildData.grade);

    lbGuildInfo.text = v;
  }

  private void SetSubTitleLabel()
  {
    // Called only on the first Init, because the titles depend only on localized text.
    UILabel lbGuildTitle      = nodes["LBGuildInfoTitle"].Label;
    UILabel lbPartyTitle      = nodes["LBPartyInfoTitle"].Label;
    UILabel lbEconomyTitle    = nodes["LBEconomyInfoTitle"].Label;
    UILabel lbBattleTitle     = nodes["LBBattleTitle"].Label;

    lbGuildTitle.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_022"].Text;
    lbPartyTitle.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_211"].Text;
    lbEconomyTitle.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_007"].Text;
    lbBattleTitle.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_006"].Text;
  }

  // SetEvent
  private void SetEvent()
  {
    // Handlers are assigned, not added, so running this again would replace them rather than stack
    // them.
    UIEventListener.Get(goCloseBtn).onClick       = ClickCloseBtn;

    UIEventListener.Get(nodes["GONickUpdateBtn"].GameObject).onClick  = ClickNickUpdateBtn;

    UIEventListener.Get(nodes["GONextBtn"].GameObject).onClick  = ClickNextIconGrpBtn;
    UIEventListener.Get(nodes["GOPrevBtn"].GameObject).onClick  = ClickPrevIconGrpBtn;
  }

  // ClickAccountIcon
  void ClickAccountIcon(GameObject go)
  {
    // Only one bubble is open at a time: the previous one is hidden and its timer stopped before
    // the new icon's bubble starts its own 2.5 second timer.
    if (nowBubble != null)
    {
      nowBubble.GetComponent<AccountIconItem>().SetActiveBubble(false);
      StopCoroutine(nowCoroutine);
      nowCoroutine = null;
    }

    nowBubble = go;
    nowBubble.GetComponent<AccountIconItem>().SetActiveBubble(true);

    nowCoroutine = CRUnactiveBubble();
    StartCoroutine(nowCoroutine);
  }

  void ClickNickUpdateBtn(GameObject go)
  {
    // The nickname panel always opens; the tutorial step advances only when AttachAccount or
    // AttachAccountClose has set the flag.
    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NICK_NAME_PANEL);

    if (bIsTutorial == true)
    {
      bIsTutorial = false;
      nodes["GONickUpdateBtn"].transform.Find("TutorialClick").gameObject.SetActive(false);

      Global.Manager.UI.Panel.TutorialNextScene(3);
    }
  }

  void ClickNextIconGrpBtn(GameObject go)
  {
    // Next moves to iconGroup + 1 when that key exists, and otherwise wraps to group 1. For
    // example, at group 3 with no key 4 the next group is 1.
    if (Singleton<Table.Manager>.Inst.GenData.AccountIcon.items.ContainsKey(iconGroup + 1))
    {
      iconGroup++;

      var prevButton = nodes["GOPrevBtn"].GameObject.GetComponent<UIButton>();
      if (prevButton)
      {
        prevButton.isEnabled = true;

        GameObject enable = prevButton.transform.Find("SPPrevEnable").gameObject;
        enable.SetActive(true);
        GameObject disable = prevButton.transform.Find("SPPrevDisable").gameObject;
        disable.SetActive(false);
      }
    }
    else
    { 
      iconGroup = 1;

      var prevButton = nodes["GOPrevBtn"].GameObject.GetComponent<UIButton>();
      if (prevButton)
      {
        prevButton.isEnabled = false;

        GameObject enable = prevButton.transform.Find("SPPrevEnable").gameObject;
        enable.SetActive(false);
        GameObject disable = prevButton.transform.Find("SPPrevDisable").gameObject;
        disable.SetActive(true);
      }
    }

    // SetAccountIconList works out both buttons' enabled state and sprites again from the new
    // iconGroup, so it decides how they end up.
    SetAccountIconList();
  }

  void ClickPrevIconGrpBtn(GameObject go)
  {

    // Prev moves to iconGroup - 1 when that key exists, and otherwise sets group 1.
    if (Singleton<Table.Manager>.Inst.GenData.AccountIcon.items.ContainsKey(iconGroup - 1))
    {
      iconGroup--;

      var nextButton = nodes["GONextBtn"].GameObject.GetComponent<UIButton>();
      if (nextButton)
      {
        nextButton.isEnabled = true;

        GameObject enable = nextButton.transform.Find("SPNextEnable").gameObject;
        enable.SetActive(false);
        GameObject disable = nextButton.transform.Find("SPNextDisable").gameObject;
        disable.SetActive(true);
      }
    }
    else
    {

      iconGroup = 1;
      var nextButton = nodes["GONextBtn"].GameObject.GetComponent<UIButton>();
      if (nextButton)
      {
        nextButton.isEnabled = false;

        GameObject enable = nextButton.transform.Find("SPNextEnable").gameObject;
        enable.SetActive(false);
        GameObject disable = nextButton.transform.Find("SPNextDisable").gameObject;
        disable.SetActive(true);
      }
    }

    SetAccountIconList();
  }

  /// <summary>
  /// The loop body runs once: it waits 2.5 seconds, hides the bubble and clears the shared pair. A
  /// StopCoroutine before then leaves the bubble for the caller to hide.
  /// </summary>
  IEnumerator CRUnactiveBubble()
  {
    while (true)
    {
      yield return new WaitForSeconds(2.5f);

      nowBubble.GetComponent<AccountIconItem>().SetActiveBubble(false);

      nowCoroutine = null;
      nowBubble = null;
      break;
    }
  }

  public void AttachAccount(GameObject goAttach)
  {
    // Marks tutorial mode so that the next ClickNickUpdateBtn hides this pointer and advances the
    // tutorial.
    bIsTutorial = true;

    Global.Manager.UI.Util.SetChild(nodes["GONickUpdateBtn"].transform.Find("TutorialClick").gameObject, goAttach);
    nodes["GONickUpdateBtn"].transform.Find("TutorialClick").gameObject.SetActive(true);
  }

  public void AttachAccountClose(GameObject goAttach)
  {
    bIsTutorial = true;

    // The pointer is parented under TutorialClose, which is shown here and hidden again by
    // ClickCloseBtn while the tutorial flag is set.
    Global.Manager.UI.Util.SetChild(mainPanel.transform.Find("BtnGrp").Find("CloseBtnGrp").Find("TutorialClose").gameObject, goAttach);
    mainPanel.transform.Find("BtnGrp").Find("CloseBtnGrp").Find("TutorialClose").gameObject.SetActive(true);
  }

  public override void ClickCloseBtn(GameObject go)
  {
    // The base close handler runs first; the tutorial handling below runs after it.
    base.ClickCloseBtn(go);

    // With the flag set, only the close pointer is hidden. Without it, the tutorial advances only
    // at progress index 14 with a scene index below 6.
    if (bIsTutorial == true)
    {
      bIsTutorial = false;
      mainPanel.transform.Find("BtnGrp").Find("CloseBtnGrp").Find("TutorialClose").gameObject.SetActive(false);
    }
    else if ((Global.Manager.UI.Panel.GetProgressTutorialIndex() == 14) && (Global.Manager.UI.Panel.GetSceneIndex() < 6))
    {
      Global.Manager.UI.Panel.TutorialNextScene(1);
    }
  }
}
