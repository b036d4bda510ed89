/*
 * Shows the reborn offer. It fills labels with the next stage, the offline reward from
 * Battle.Scenario.RebornReward and a diamond price. The player can then take the plain reward, a
 * doubled reward paid in diamonds, or a doubled reward after a rewarded ad once a 24-hour cooldown
 * has run out. Init pauses the scenario and closing resumes it. A confirmed reborn goes through
 * GameRebornReq, which sends one GameReborn request guarded by isAction, and then GameRebornResp,
 * which writes the server's values, resets temporary state and rebuilds battle and reborn data. A
 * tutorial mode set by AttachRebornClick hides every paid and ad option and lifts the return group
 * above other panels until the response restores the saved depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Table;
using UnityEngine;
using App.Enum;
using Platform;
using App.Net;
using App.UI;
using Core.Utils;
using Core.BigInt;
using System.Linq;


/// <summary>
/// @ 제목 : 주사위 회수 패널 
/// @ 구성 : 오프라인 보상이 계산된 금액과 보상받는 버튼 
/// @ 기능 : 주사위 회수하기 
/// </summary>
public class RetrunPanel : TSBasePanel
{
    /// <summary>
    /// Key under which GameRebornResp adds a deck built from every PC, only when the reply has PvP
    /// data and the user has no deck under this key yet.
    /// </summary>
    const long PVP_GUARD_DEFAULT_DECK = 1001L;

    /// <summary>
    /// Sale badge sprite and percent label; GetPrice shows them only while a sale ratio is above
    /// zero and the bonus group is active.
    /// </summary>
    public UISprite    spSale;
    public UILabel     lbSale;

    /// <summary>
    /// Child nodes by name, gathered once from mainPanel and reused on later Init calls.
    /// </summary>
    Dictionary<string, UnityNode>	nodes;	
    /// <summary>
    /// Set when a reborn request is sent so that further clicks return early; Init clears it.
    /// </summary>
    bool												isAction;

	#region 초기화

    /// <summary>
    /// 초기화 [ 그룹 판넬 가져 오기 및 버튼 이밴트 / 남은 시간과 끝난 스테이지 값 표시,게임진행 멈춤 ] 
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="data"></param>
    bool        bIsTutorial;
    /// <summary>
    /// Depth of mainPanel's parent UIPanel, saved by AttachRebornClick before it sets that depth to
    /// 0, and written back after a tutorial reborn.
    /// </summary>
    int         iSaveDepth = 0;
    public override void Init(UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

        // Timer fields are reset here; SetData then fills time and diffsecond, and ws is the
        // one-second wait that Timer yields on each tick.
        time = new System.TimeSpan();
        ws = new WaitForSeconds(1f);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
        }

        isAction = false;

        // Hidden first because GetPrice, called during SetData, turns the badge back on when a
        // sale applies.
        spSale.gameObject.SetActive(false);
        lbSale.gameObject.SetActive(false);

        SetData();

		// The battle stays paused while the panel is open; ClickCloseBtn resumes it, while a
		// reborn rebuilds it through StopInit and Reborn instead.
		Global.Manager.Battle.Scenario.Pause();
	}

    /// <summary>
    /// Whether the stage-up buff is applied at reborn; loaded from PlayerPrefs in SetBtn and
    /// flipped by BuffRebornStageBtnClick.
    /// </summary>
    bool bCheck = true;
    /// <summary>
    /// Fills every label and button, then decides which of the diamond, ad and timer groups show.
    /// bIsAdShow is set below before Timer starts, so Timer ends at once when the ad is already
    /// available.
    /// </summary>
    void SetData()
    {
        SetInfo();
        SetBtn();
        SetReturnInfo();

        // The diamond bonus group shows only once the REBORN tutorial is done or waiting for its
        // reward, and even then hides when the player's diamonds are below the price.
        if (Global.Manager.UI.Panel.IsTutorialCheckRewardWait((int)TUTORIAL_STAMP.REBORN) || 
            Global.Manager.UI.Panel.IsDoneTutorial((int)TUTORIAL_STAMP.REBORN)         )
        {
            nodes["GOBonusRewardGrp"].GameObject.SetActive( true );

            BigInteger      price            = GetPrice();

            if (Global.Data.User.Assets[ASSET.DIAMOND].Value < price)
            {
                nodes["GOBonusRewardGrp"].GameObject.SetActive( false );
            }                    
        }

        // The stage buff toggle appears only when the shop buff value is above zero.
        double buffRebornStage = Global.Data.User.ShopBuff[SHOP_BUFF.REBORN_STAGE_UP];
        if (0.0 < buffRebornStage)
        {
            nodes["GOBuffRebornStageBtn"].GameObject.SetActive(true);                    
        }
        else
        {
            nodes["GOBuffRebornStageBtn"].GameObject.SetActive(false);                    
        }

        DateTime buffRebornAdDate = Global.Data.User.rebornBuffDateAd ;
        // The ad bonus opens again 24 hours after the stored ad reborn time; e.g. if 3 hours have
        // passed, 21 hours (75600 seconds) remain.
        DateTime reTime = buffRebornAdDate.AddHours(24);

        
        TimerLabel = nodes["GOTimeBtn"].transform.Find("Label").GetComponent<UILabel>();
        System.TimeSpan diff = reTime - System.DateTime.UtcNow;
        // Whole seconds left; zero or a negative value means the cooldown is over.
        diffsecond = (int)diff.TotalSeconds;

        time = System.TimeSpan.FromSeconds(diffsecond);
        TimerLabel.text = time.ToString();

        // Zero or less shows the ad reward button and hides the countdown; otherwise the countdown
        // shows and Timer ticks it down.
        if (time.TotalSeconds <= 0)
        {            
            nodes["GOAdBonusRewardGrp"].GameObject.SetActive(true);
            nodes["GOTimerGrp"].GameObject.SetActive(false);
            bIsAdShow = true;
        }
        else
        {
            nodes["GOAdBonusRewardGrp"].GameObject.SetActive(false);
            nodes["GOTimerGrp"].GameObject.SetActive(true);
            bIsAdShow = false;
        }

        StartCoroutine(Timer());
    }
	
	void SetInfo()
	{
        // Shows the next stage, NowMax + 1.
        nodes["LBStage"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_013"].Text + " : " 
                                    + (Global.Data.User.NowMax + 1);

        nodes["LBRewardTitle"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_014"].Text + " : ";
        nodes["LBRewardCostInfo"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_015"].Text + " + "
        		                             + GetPrice().ToDisplay();

        nodes["LBDesc"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_016"].Text;

        SetBuffStageText();
    }

    //--- 버튼 설정 [ 배율 보상 버튼 , 기본 보상버튼 문구 입력 / 문구 변경 ] 
    void SetBtn()
    {
        // Plain reward, without the doubling flag; every doubled label below shows twice this
        // amount, e.g. + 500 and + 1000.
        BigInteger rewardBig = Global.Manager.Battle.Scenario.RebornReward(false);

        nodes["LBRewardCostInfo"].Label.text = " + " + rewardBig.ToDisplay();
        nodes["LBTitleRewardCostInfo"].Label.text = " + " + rewardBig.ToDisplay();

        nodes["LBBonusRewardCostInfo"].Label.text = " + " + (rewardBig * 2).ToDisplay();
        nodes["LBBNotonusRewardCostInfo"].Label.text = " + " + (rewardBig * 2).ToDisplay();
        nodes["LBAdBonusRewardCostInfo"].Label.text = " + " + (rewardBig * 2).ToDisplay();
        nodes["LBTimerRewardCostInfo"].Label.text = " + " + (rewardBig * 2).ToDisplay();

        BigInteger price = GetPrice();
        nodes["LBBounsDiaCost"].Label.text = price.ToString();
        nodes["LBNotBounsDiaCost"].Label.text = price.ToString();

        // When the player cannot afford the price, the diamond button gets no click handler and
        // the not-enough group is shown instead.
        if (Global.Data.User.Assets[ASSET.DIAMOND].Value >= price)
        {
            nodes["GONotBonusRewardGrp"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOBonusRewardBtn"].GameObject).onClick = BounsReturnBtnClick;
        }
        else
        {
            nodes["GONotBonusRewardGrp"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOBonusRewardBtn"].GameObject).onClick = null;
        }

        UIEventListener.Get(nodes["GOAdBonusRewardBtn"].GameObject).onClick = AdBounsReturnBtnClick;
        UIEventListener.Get(nodes["GORetrunBtn"].GameObject).onClick = ReturnBtnClick;
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOBuffRebornStageBtn"].GameObject).onClick = BuffRebornStageBtnClick;

        // Reads the saved choice and writes it straight back, so the check mark and PlayerPrefs
        // agree from the start.
        bCheck = GetBuffRebornStageCheck();
        ShowCheckAndSave();
    }


    /// <summary>
    /// Toggles the stage buff choice, saves it, then refreshes the start stage text, which rereads
    /// PlayerPrefs, so the save has to come first.
    /// </summary>
    void BuffRebornStageBtnClick(GameObject go)
    {
        bCheck = (true == bCheck) ? (false) : (true);
        ShowCheckAndSave();
        SetBuffStageText();
    }

    void ShowCheckAndSave()
    {
        nodes["GOBuffRebornStageBtn"].transform.Find("check").gameObject.SetActive(bCheck);
        SaveBuffRebornStageCheck(bCheck);
    }

    /// <summary>
    /// Stores 0 for checked and 1 for unchecked.
    /// </summary>
    void SaveBuffRebornStageCheck(bool bCheck)
    {
        int save = 0;
        if (bCheck == true)
        {
            save = 0;
        }
        else if (bCheck == false)
        {
            save = 1;
        }

        // PlayerPrefs.Save writes the change to disk now instead of waiting for the application to
        // quit.
        PlayerPrefs.SetInt("BuffRebornStage", save);
        PlayerPrefs.Save();
    }

    bool GetBuffRebornStageCheck()
    {
        // GetInt returns 0 for a missing key, so a player who never touched the toggle has the
        // buff applied.
        int value = PlayerPrefs.GetInt("BuffRebornStage");

        bool bCheck = false;
        if (value == 1)
        {
            bCheck = false;
        }
        else
        {
            bCheck = true;
        }

        return bCheck;
    }

    /// <summary>
    /// Shows the stage the player starts from after reborn: 1 when the toggle is off, otherwise a
    /// percentage of the next stage, never below 1.
    /// </summary>
    void SetBuffStageText()
    {
        int buffCount = 1;
        if (GetBuffRebornStageCheck() == true)
        {
            double buffValue = Global.Data.User.ShopBuff[SHOP_BUFF.REBORN_STAGE_UP];
            // The cast truncates toward zero; e.g. NowMax 149 with buff 10 gives 150 × 0.1 = 15,
            // while NowMax 5 with buff 10 gives 0.6, which becomes 0 and then 1 below.
            buffCount = (int)((Global.Data.User.NowMax + 1) * (buffValue * 0.01));

            if (buffCount == 0)
            {
                buffCount = 1;
            }
        }

        string msg = string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_296"].Text, buffCount);
        nodes["LBStartStage"].Label.text = msg;
    }

    /// <summary>
    /// Builds the offline summary with colour codes: time since the last reborn, reward per minute
    /// and stages per minute.
    /// </summary>
    void SetReturnInfo()
    {
        string info = string.Empty;
        info += "[7BCCFFFF]" + Global.Manager.UI.Util.UIText("UI_SLEEPMODE_32") + "\n[FFFFFF]";

        long cur = Global.Utils.Secs();
        long last = Global.Data.User.Reborn.last;

        // Seconds since the last reborn timestamp; zero or negative takes the branch with dashes
        // and zeros.
        var offline = cur - last;

        if (offline > 0L)
        {
            info += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_01") + " : " + Global.Manager.UI.Util.ConvertSecToTimeTypeString(offline, 1) +"\n" ;

            //--- 획득한 카르마를 화면에 표시 [ 단위 시간당 획득 카르마 단위 표시 ]
            BigInteger      byReward = Global.Manager.Battle.Scenario.RebornReward(false);

            // The BigInteger goes through its string form to reach a double, parsed with the
            // invariant culture so the decimal point reads the same on every locale.
            double doubleReward = Convert.ToDouble(byReward.ToString(), System.Globalization.CultureInfo.InvariantCulture);
            // e.g. a reward of 6000 after 600 seconds offline gives 6000 / 600 × 60 = 600 per
            // minute.
            double perMin       = (double)( doubleReward / (double)offline * 60f );

            info += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_02") + " : + " + (new BigInteger((BigInteger)perMin)).ToDisplay() + " " + string.Format(Global.Manager.UI.Util.UIText("UI_SLEEPMODE_03"), new BigInteger(Global.Data.User.Reborn.karmaPerMin).ToDisplay()) +"\n";
          
            var reward          = Global.Data.User.NowMax;
            // Whole minutes offline, raised to 1 under one minute so the division below never
            // divides by zero; e.g. 90 seconds gives 1.
            long offlinePerMin  = offline / 60L;
            if( offlinePerMin == 0L )
            {
                offlinePerMin = 1L;
            }
            double perStage     = reward / offlinePerMin;
            info                += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_04") + " : " + perStage + "\n\n";
        }
        else
        {
            info                += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_01") + " : - \n" ;
            info                += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_02") + " : + 0 " + string.Format(Global.Manager.UI.Util.UIText("UI_SLEEPMODE_03"), 0)+"\n";
            info                += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_04") + " : 0 \n\n";
        }

        info += Global.Manager.UI.Util.UIText("UI_SLEEPMODE_33");

        nodes["LBReturnInfo"].Label.text = info;
    }

    /// <summary>
    /// Diamond cost of the doubled reward: the reward divided by the table unit, rounded up, times
    /// the table price, capped at the table maximum, then reduced by any active sudden-event sale.
    /// As a side effect it shows or hides the sale badge.
    /// </summary>
    BigInteger GetPrice()
    {
        float unit = Singleton<TableConst>.Instance.REBORN_REWARD_UNIT;
        int price = (int)Singleton<TableConst>.Instance.REBORN_REWARD_PRICE;
        int maxPrice = (int)Singleton<TableConst>.Instance.REBORN_REWARD_MAX;

        BigInteger rewardBig = Global.Manager.Battle.Scenario.RebornReward(false);

        //--- (Reward / 10000000 올림) *  다이아 10 개 계산
        BigInteger priceBig = ((rewardBig / unit).Ceil()) * price;
        // e.g. with unit 1000 and price 10, a reward of 2500 gives ceil(2.5) = 3 and 30 diamonds,
        // unless the cap is lower.
        if (priceBig > maxPrice)
        {
            priceBig = maxPrice;
        }

        BigInteger salePriceBig = (BigInteger)0.0f;
        BigInteger saleBigInterger = (BigInteger)0;
        if (Global.Info.SuddenEvents != null)
        {
            int ratio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.GAME_REBORN);
            if (ratio > 0)
            {
                // A 20 percent sale turns 30 into 30 × 0.8 = 24; GameRebornReq sends only the part
                // before any decimal point.
                salePriceBig = priceBig * ((100f - ratio) / 100f);

                // The badge follows the bonus group, so a sale while that group is hidden leaves
                // the badge off.
                GameObject          goAlert     = nodes["GOBonusRewardGrp"].GameObject;
                if (goAlert.activeSelf == true)
                {
                    spSale.gameObject.SetActive(true);
                    lbSale.gameObject.SetActive(true);
                    lbSale.text = ratio.ToString() + "%";                    
                }
                else
                {
                    spSale.gameObject.SetActive(false);
                    lbSale.gameObject.SetActive(false);
                }
            }
            else
            {
                salePriceBig = priceBig;
                spSale.gameObject.SetActive(false);
                lbSale.gameObject.SetActive(false);
            }
        }
        else
        {
            salePriceBig = priceBig;

            spSale.gameObject.SetActive(false);
            lbSale.gameObject.SetActive(false);
        }

        saleBigInterger = salePriceBig;
        
        return saleBigInterger;
    }

	#endregion

	#region 이밴트 

    //--- [ 기본 보상 버튼 이밴트 , 주사위 회수 또는 주사위 회수[2배] 이벤트 ==>
    void ReturnBtnClick(GameObject go)
    {
        // Plays the button's sound when it has one, then requests the plain reward.
        EFUISoundPlay   soundPlay             = go.GetComponent< EFUISoundPlay >();
        if( soundPlay != null )
        {
            soundPlay.OnApply();
        }
        //--- 기본 보상 획득 
        GameRebornReq(false);
    }

    //--- [ 보상 두배 버튼 이밴트 , 주사위 회수 또는 주사위 회수[2배] 이벤트 ==>
    void BounsReturnBtnClick(GameObject go)
    {
        EFUISoundPlay   soundPlay             = go.GetComponent< EFUISoundPlay >();
        if( soundPlay != null )
        {
            soundPlay.OnApply();
        }
        //--- 배율 보상 획득
        GameRebornReq(true);
    }

    #endregion

    #region RETURN 패킷 요청 

    /// <summary>
    /// Sends one reborn request. isDouble asks for twice the reward and bViewAd marks it as earned
    /// by an ad, in which case no price is sent. Nothing is sent below REBORN_MIN_STAGE or while a
    /// request is already out.
    /// </summary>
    void GameRebornReq(bool isDouble, bool bViewAd = false)
	{


        // Compares the next stage, NowMax + 1, with the table minimum.
        if (Global.Data.User.NowMax+1 < Singleton<TableConst>.Instance.REBORN_MIN_STAGE)
        {
            DebugX.LogWarning("REBORN_MIN_STAGE");
            return;
        }

		// Once set, repeated clicks or an ad callback during the request cannot send a second one.
		if (isAction)
			return;

		isAction	= true;

		Global.Manager.Battle.Scenario.Pause();

        // The reward is computed here on the client and sent rounded.
        BigInteger rewardBig = Global.Manager.Battle.Scenario.RebornReward(isDouble);
		
		GameReborn.Req req 	= new GameReborn.Req();
        req.reward   = rewardBig.Round().ToNet();                //--- 보상 계산 , Karma 계산 

		//--- 배율 보상
		if (isDouble == true)
        {
            req.bDouble = 1;
            
            if (bViewAd == false)       //--- 광고인지 체크 
            {
                // Only the text before the first '.' is sent; e.g. "24.5" goes as "24".
                string priceStr = GetPrice().ToString();
                string[] priceSplit = priceStr.Split('.');
                req.price = priceSplit[0];
            }
        }
		else
        {
            req.bDouble = 0;
        }

        if (bViewAd == true)
        {
            req.bViewAd = 1;
        }
        else
        {
            req.bViewAd = 0;
        }

        // Reads the saved toggle rather than bCheck; the two agree because every change is saved
        // at once.
        if (GetBuffRebornStageCheck() == true)
        {
            req.bRebornStageUp = 1;
        }
        else
        {
            req.bRebornStageUp = 0;
        }

		// GameRebornResp receives the result, the raw reply and this request.
		ApiTrans.Inst.PushSync( req, GameRebornResp );
	}

    /// <summary>
    /// Counts the ad cooldown down one second per run, starting a fresh run each tick instead of
    /// looping. time is set before the decrement, so each value shows for a full second; e.g.
    /// diffsecond 1 shows 00:00:01, then 00:00:00 on the next run, after which the ad group
    /// appears.
    /// </summary>
    IEnumerator Timer()
    {
        if (bIsAdShow == true)
            yield break;

        time = System.TimeSpan.FromSeconds(diffsecond);
        TimerLabel.text = time.ToString();

        yield return ws;

        diffsecond--;

        if (time.TotalSeconds <= 0)
        {           
            bIsAdShow = true;
            nodes["GOAdBonusRewardGrp"].GameObject.SetActive(true);
            nodes["GOTimerGrp"].GameObject.SetActive(false);

            yield break;
        }
        else
            StartCoroutine(Timer());
    }

    /// <summary>
    /// Applies a successful reborn: logs it, writes diamonds for doubled rewards, zeroes gold, sets
    /// karma, resets type 10 shop items, helpers and buffs, rebuilds battle and reborn state from
    /// the reply, then closes this panel and all sub panels.
    /// </summary>
    void GameRebornResp(string result, string reply, ReqBase reqBase)
	{		

        // Any other result ends here without touching user data.
        if (result != "success")
        {
            return;
        }

        ApiTrans.Inst.IfErrorThrowException(result);
		GameReborn.Ack rep 	= NJson.Decode<GameReborn.Ack>( reply );
		GameReborn.Req req	= (GameReborn.Req)(object)reqBase;

        //--- [ 주사위 회수 로그 서버에 보냄 / 스테이지 , 획득한 카르마 ] 

        string   reward = ((BigInteger)req.reward).ToDisplay();
        // The logged payment stays "0" for the plain reward and for ad doubles; only a diamond
        // double logs the price that was sent.
        string   pay = "0";

        if (req.bDouble == 1)
        {
            //--- 광고인지 체크 
            if (req.bViewAd == 0)
            {
                pay = req.price;
            }
        }

        //--- 광고 본경우 
        if (req.bViewAd == 1)
        {
            Global.GLog_RewardAd(1, "UnityAds");
        }

		Global.GLog_Reborn(Global.Data.User.Stage, reward, pay);

        //--- 재접속 2배 광고 시각 갱신
        Global.Data.User.rebornBuffDateAd = rep.rebornBuffDate;

        //--- 보상 배율일 경우
        if (req.bDouble == 1)
            Global.Data.User.Assets[ASSET.DIAMOND].SetCost(rep.remain.value);


        // Gold drops to zero; karma and accumulated karma take the server values.
        Global.Data.User.Assets[ASSET.GOLD].SetCost("0");
		Global.Data.User.Assets[ASSET.KARMA].SetCost(rep.karma.value);
		Global.Data.User.Assets[ASSET.KARMA_ACCUM].SetCost(rep.accum.value);

		BigInteger				karma			= (BigInteger)rep.karma.cost;
		
		// NOTE:영구적 레벨(다이스, 카드, 동료)을 제외한 것들 전부 일시적이기 때문에(스킬은 아니다!) 리셋.
		foreach(KeyValuePair<string, App.Net.Shop> kvp in Global.Data.User.Shops)
		{
			App.Net.Shop	shop	= kvp.Value;
			// Shop entries with no table row are skipped.
			if( !Singleton<Table.Manager>.Inst.Data.pShop.Items.ContainsKey( shop.Index ) )
				continue;
				
			Table.Sheet.Shop.Item	shopItem	= Singleton<Table.Manager>.Inst.Data.pShop.Items[shop.Index];
			// NOTE:스킬 최초 1회 획득
			if( shopItem.Type == 10 )
			{
				// Type 10 entries have their TTL, cooldown and level cleared; entries of other
				// types keep them.
				shop.SetTTL(0.0f);	
				shop.SetCoolTime(0.0d);
				shop.SetLevel(0);
				continue;
			}
		}

        //--- 도우미 정보 초기화 
        Global.Data.User.HelperDataClear();

		// Stops the running scenario before Reborn below rebuilds it from the reply.
		if (Global.Manager.Battle != null && Global.Manager.Battle.Scenario != null)
			Global.Manager.Battle.Scenario.StopInit ();

        //--- 서브스트립션 , 샵 버프 초기화
        Global.Data.User.ResetShopBuff();
        Global.Data.User.ResetSubscriptionBuff();

        // 스테이지 보상 적용
        Global.Data.User.ApplyStageReward(rep.stageReward);

        // NOTE : Season
        Global.Data.Guild.Season = rep.season;

        //--- [ 요것 들의 실행 순서 에 따라 주사위 상태 변화 발생 ]
        //--- 전투 주사위 초기화 
		Global.Manager.Battle.Scenario.Reborn(rep.stageNo, karma);

        //--- 환생 주사위 초기화 
        Global.Data.User.ApplyReborn(rep.reborn, rep.stageNo);

        //--- PVP 정보 재설정 
        if(rep.pvp != null)
        {
            Global.Data.User.PvP.Set(rep.pvp);

            // The new deck maps each PC's Idx to its Weapon and has an empty name.
            if (Global.Data.User.Decks.ContainsKey(PVP_GUARD_DEFAULT_DECK) == false)
            {
                App.Net.Deck creatDeck = new App.Net.Deck();
                creatDeck.name = string.Empty;
                foreach (KeyValuePair<int, App.Data.PC> keyValue in Global.Data.User.PC)
                {
                    var pcData = keyValue.Value;
                    creatDeck.items.Add(pcData.Idx, pcData.Weapon);
                }

                Global.Data.User.Decks.Add(PVP_GUARD_DEFAULT_DECK, creatDeck);
            }
        }

        //--- 팝업 종료--------------------------------------------------
        EndPanel();

        // NOTE:퀘스트나 출석부보상에 의한 리셋치고는 특수한 경우이다.
        if( bIsTutorial == true )
        {
            // After a tutorial reborn, the tutorial stamp is cleared and the return group goes
            // back to the saved depth; the group is hidden during the change and shown again
            // afterwards.
            bIsTutorial = false;

            Global.Manager.UI.Panel.ClearTutorial((int)TUTORIAL_STAMP.REBORN);
            nodes["GORetrunGrp"].GameObject.transform.Find("RebornTutorial").gameObject.SetActive(false);
            nodes["GORetrunGrp"].GameObject.SetActive(false);
            UIPanel         panel           = nodes["GORetrunGrp"].GameObject.GetComponent< UIPanel >();
            if( panel == null )
            {
                return;
            }
            // Restores the depth saved by AttachRebornClick on the group and on mainPanel's
            // parent; if the group has no UIPanel, the early return above also skips
            // CloseAllSubPanel.
            panel.depth = iSaveDepth;
            panel.sortingOrder = iSaveDepth;
            mainPanel.transform.parent.GetComponent<UIPanel>().depth = iSaveDepth;
            nodes["GORetrunGrp"].GameObject.SetActive(true);
        }

        Global.Manager.UI.Panel.CloseAllSubPanel();
	}

    /// <summary>
    /// Closing without a reborn resumes the battle paused by Init.
    /// </summary>
    public override void ClickCloseBtn(GameObject go)
    {
        //--- 팝업 종료
        EndPanel();
        Global.Manager.Battle.Scenario.Resume();
    }

    /// <summary>
    /// Enters tutorial mode: goAttach is parented under RebornTutorial, every option except the
    /// plain return button is hidden, that button is centred on x, and the return group is raised
    /// to the tutorial depth.
    /// </summary>
    public void AttachRebornClick(GameObject goAttach)
    {
        bIsTutorial = true;

        nodes["GORetrunGrp"].GameObject.transform.Find("RebornTutorial").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GORetrunGrp"].GameObject.transform.Find("RebornTutorial").gameObject, goAttach, -1);
        nodes["GOBonusRewardGrp"].GameObject.SetActive(false);

        spSale.gameObject.SetActive(false);
        lbSale.gameObject.SetActive(false);
        nodes["GOAdBonusRewardGrp"].GameObject.SetActive(false);
        nodes["GOBuffRebornStageBtn"].GameObject.SetActive(false);
        nodes["GOTimerGrp"].GameObject.SetActive(false);
        nodes["GONotBonusRewardGrp"].GameObject.SetActive(false);

        Vector3         vPos        = nodes["GORetrunBtn"].transform.localPosition;
        vPos.x = 0.0f;
        nodes["GORetrunBtn"].transform.localPosition = vPos;

        // The group is deactivated while its UIPanel is added or changed, and reactivated
        // afterwards.
        nodes["GORetrunGrp"].GameObject.SetActive(false);
        UIPanel         panel               = nodes["GORetrunGrp"].GameObject.GetComponent< UIPanel >();
        if (panel == null)
        {
            panel = nodes["GORetrunGrp"].GameObject.AddComponent<UIPanel>();
        }
        panel.depth         = (int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
        panel.sortingOrder  = (int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
        nodes["GORetrunGrp"].GameObject.SetActive(true);

        // Saved so that GameRebornResp can put it back.
        iSaveDepth = mainPanel.transform.parent.GetComponent<UIPanel>().depth;
        mainPanel.transform.parent.GetComponent<UIPanel>().depth = 0;        
    }

	#endregion

    #region 광고 

    /// <summary>
    /// True once the ad cooldown has ended; Timer stops as soon as it is set.
    /// </summary>
    bool bIsAdShow = false;
    System.TimeSpan time;
    WaitForSeconds ws;
    UILabel TimerLabel;
    /// <summary>
    /// Seconds left until the ad reward is available again.
    /// </summary>
    int diffsecond = 0;

    /// <summary>
    /// 광고 확인 버튼 클릭 이밴트 
    /// </summary> 
    void AdBounsReturnBtnClick(GameObject go)
    {
        EFUISoundPlay soundPlay = go.GetComponent<EFUISoundPlay>();
        if (soundPlay != null)
        {
            soundPlay.OnApply();
        }
        Global.GLog_ClickAd(1, "UnityAds");
        // AdResult receives the outcome.
        Global.Platform.Ads.Show(AdResult, "rewardedVideo", "unity");
    }
   
    /// <summary>
    /// A finished ad sends the doubled reward request with the ad flag. A failed ad opens
    /// AD_FREE_PANEL whose button sends that same request. A skipped ad only opens AD_FREE_PANEL
    /// with a message, and no button action is set here.
    /// </summary>
    void AdResult(ADS_RESULT result)
    {
        //--- 연결중 팝업이 표시된 상태 , 강제 종료 [ 광고 보든 안보든 연결중 팝업은 닫는다 ] 
        if (Global.Manager.UI.Panel.IsActive(UI_PANEL.CONNECTING_PANEL) == true)
        {
            GameObject connectingPanel      = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.CONNECTING_PANEL);
            SubBasePanel BasePanel          = connectingPanel.GetComponent<SubBasePanel>();
            BasePanel.EndPanel();
        }

        //--- 광고 스킵시 또는 로드 실패시
        if (result == ADS_RESULT.SKIPPED)
        {
            //--- 대기시간 60 초 [ 우회 하기 하면 60 초간 대기 ]
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.AD_FREE_PANEL);
            // SetText runs only when AD_FREE_PANEL actually opened.
            if (Global.Manager.UI.Panel.IsActive(UI_PANEL.AD_FREE_PANEL) == true)
            {
                GameObject          freeADPanel     = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.AD_FREE_PANEL);
                freeADPanel.GetComponent<FreeADPanel>().SetText(Global.Manager.UI.Util.UIText("UI_ETC_282"));
            }
        }
        //--- 보상 보내기 가져오기 [FAILED , FINISHED , SKIPPED]
        else if (result == ADS_RESULT.FINISHED)
        {
            GameRebornReq(true, true);
        }
        //--- 광고를 불러오지 못했을 경우 
        else if (result == ADS_RESULT.FAILED)
        {
            // Deferred, so the request is sent only when the player presses the free panel's
            // button.
            Action autoAciton = () =>
            {
                GameRebornReq(true, true);;
            };

            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.AD_FREE_PANEL);
            if (Global.Manager.UI.Panel.IsActive(UI_PANEL.AD_FREE_PANEL) == true)
            {
                GameObject          freeADPanel     = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.AD_FREE_PANEL);
                freeADPanel.GetComponent<FreeADPanel>().SetText(Global.Manager.UI.Util.UIText("UI_ETC_130"));
                freeADPanel.GetComponent<FreeADPanel>().SetButtonEvent(autoAciton);
            }
        }
    }
    #endregion
}
