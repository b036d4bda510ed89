/*
 * Renders a single hot-deal weapon offer and handles its purchase. Init caches the panel's named
 * child nodes once. SetData then reads the offered weapon index from the user's hot-deal data and
 * redraws the title, stat rows, icon, collection progress, diamond balance and buttons in turn,
 * all keyed by nowWeaponIdx. A buy click goes through Manager.UI.Data.HotDeal.BuyGoods, and a
 * successful reply updates inventory, hot-deal state and diamonds locally before redrawing the
 * parts that change. An expired deal, or a -1 result from BuyGoods, fetches fresh hot-deal data
 * from the server and redraws everything through SetData.
 */
using Core.Utils;
using Core.BigInt;
using System;
using System.Collections.Generic;
using UnityEngine;

using App.Enum;
using App.UI;
using Table.Sheet;
using static Global;
using App.Net;
using Core;

public class HotDealPanel : TSBasePanel
{
    /// <summary>
    /// Child nodes of mainPanel keyed by name; filled on the first Init and reused afterwards,
    /// since every Set method indexes into it.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;

    /// <summary>
    /// Plays the weapon-up effect under GOEffectGrp after a successful purchase; created together
    /// with nodes, so there is one per panel instance.
    /// </summary>
    EFUIPartclePlay partyclePlay;
    public HotDealPanel()
    {

    }

	public override void Init (UI_PANEL panel, object[] data)
	{
		base.Init (panel, data);

		// Node lookup and effect creation happen only on the first Init; later Init calls just
		// redraw through SetData.
		if (nodes == null)
		{
			nodes = Manager.UI.Util.GetAllChild(mainPanel.transform);

			partyclePlay = new EFUIPartclePlay(nodes["GOEffectGrp"].transform, "Effect/eff_UI_weaponup");
		}

		SetData ();
	}

	public override void UpdateAsset (ASSET type)
	{
		base.UpdateAsset (type);

		// Only diamond changes matter here, because the balance label is the only asset this panel
		// shows.
		if (type == ASSET.DIAMOND)
		{
			SetAsset ();
		}
	}

	/// <summary>
	/// Arms table key of the offered weapon, read from the user's hot-deal data in SetData; the Set
	/// methods and BuyBtnClick all depend on it, so SetData must run before them.
	/// </summary>
	int nowWeaponIdx;
	private void SetData ()
	{
		nowWeaponIdx = Global.Data.User.HotDeal.Weapon;

        SetTitle ();
		SetDetailInfo ();		
		SetIcon ();
		SetProcess ();
		SetAsset ();
		SetBtn ();
	}

	private void SetTitle ()
	{
		int grade = Singleton<Table.Manager>.Inst.Data.pArms.Items[nowWeaponIdx].Grade;

		UISprite icon = nodes["SPWpTitleIcon"].Sprite;
		UILabel name = nodes["LBWpTitleName"].Label;
		UILabel lvText = nodes["LBWpTitleGrade"].Label;
		
		// Grade is zero-padded to two digits, so grade 3 selects sprite "weapon_grade_03".
		icon.spriteName = "weapon_grade_" + grade.ToString("D2");
		name.text = Singleton<Table.Manager>.Inst.Data.pArms.Items[nowWeaponIdx].Name;
		
		// GradeInfo is indexed by the same grade and supplies both the localized text key and the
		// label color.
		string txt = Manager.UI.Data.GradeInfo[grade].text;				
		lvText.text = Manager.UI.Util.UIText (txt);		
		lvText.color = Manager.UI.Data.GradeInfo[grade].gradeName;
	}

	private void SetDetailInfo ()
	{
		Transform detailInfoGrp = mainPanel.transform.Find ("DetailInfoGrp");
		Transform equipGrp = detailInfoGrp.Find ("EquipStats").Find ("DescGrp");
		Transform collectionGrp = detailInfoGrp.Find ("ColletionStats").Find ("DescGrp");

		// Owned (HAVE) stats go to the collection group and equip stats to the EquipStats group,
		// each filling up to four rows.
		App.UI.HotDeal.StatsList haveStats = Manager.UI.Data.HotDeal.GetWeaponStats(WEAPON_APPLY.HAVE);
		App.UI.HotDeal.StatsList equipStats = Manager.UI.Data.HotDeal.GetWeaponStats(WEAPON_APPLY.EQUIP);

		SetInfo(equipGrp, 1, equipStats);
		SetInfo(collectionGrp, 1, haveStats);
	}

	private void SetIcon ()
	{
		UISprite icon = nodes["SPWpIcon"].Sprite;
		UISprite iconFront = nodes["SPWpEffectFront"].Sprite;	// 앞쪽에 원형 이펙트
		UISprite iconBack = nodes["SPWpEffectBack"].Sprite; 	// 뒤쪽에 원형 이펙트
		UILabel count = nodes["LBCount"].Label;		// 구매 가능 수
		Arms.Item item = Singleton<Table.Manager>.Inst.Data.pArms.Items[nowWeaponIdx];
		
		string iconNm;
		// Takes the last two characters of Arm_Icon: for a 10-character name iconNmLen is 9 and
		// Substring(8) returns characters 8 and 9, so Arm_Icon needs at least two characters.
		int iconNmLen = item.Arm_Icon.Length - 1;
		
		iconNm = item.Arm_Icon.Substring(iconNmLen - 1);				
		icon.spriteName = "icon_" + iconNm;		

		// Remaining purchases: with Count 5 and Buy 2 the label shows 3.
		int buyCount = Global.Data.User.HotDeal.Count - Global.Data.User.HotDeal.Buy;
		iconFront.color = Manager.UI.Data.GradeInfo[item.Grade].inCir;
		iconBack.color = Manager.UI.Data.GradeInfo[item.Grade].outCir;
		count.text = buyCount.ToString();
	}

	private void SetProcess ()
	{
		UILabel process = nodes["LBProcess"].Label;
		UISprite processBar = nodes["SPProcessFront"].Sprite;
		GameObject upIcon = nodes["GOUpIcon"].GameObject;

		int maxVal = 0;

        int nowWeaponCount = 0;
        // A weapon the user doesn't own counts as 0 of 1, which also keeps the division below from
        // dividing by zero.
        if(!Manager.UI.Data.Weapon.ContainsKey(nowWeaponIdx))
        {
            nowWeaponCount = 0;
            maxVal = 1;
        }
        else
        {
            nowWeaponCount = Manager.UI.Data.Weapon.items[nowWeaponIdx].Base.Count;
            maxVal = Manager.UI.Data.Weapon.items[nowWeaponIdx].GetLevelUpItemCount();
        }


		// The ratio is clamped to 1: 3 of 5 gives a bar at 0.6 width, while 7 of 5 gives a full
		// bar and the label still reads "7/5".
		float value = (float)nowWeaponCount / (float)maxVal;
		value = value > 1 ? 1 : value;
		
		processBar.transform.localScale = new Vector3(value, 1, 0);
		process.text = nowWeaponCount + "/" + maxVal;

		// 장착 무기 진화 가능 아이콘 보이게..
        if (nowWeaponCount >= maxVal)
            upIcon.SetActive(true);
        else
            upIcon.SetActive(false);
	}

	/// <summary>
	/// 무기 설정 변화 적용
	/// </summary>
	private void SetInfo (Transform go, int level, App.UI.HotDeal.StatsList statsList)
	{					
        // Row children are named "1" to "4". Each stat takes the next row, and rows left after the
        // list ends are blanked with "-" so values from an earlier draw don't linger; two stats
        // fill rows 1 and 2, and rows 3 and 4 show "-".
        int tag = 1;
        foreach(var stats in statsList)
        {
            string text = Manager.UI.Data.StatsName[stats.target] [ stats.type ];
            UILabel now = GetStatsLabel(go, tag.ToString(), text);
            now.text = Manager.UI.Data.GetStatsString(stats.target, stats.type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new BigInteger(stats.GetValue()), false);
            tag++;
        }
        for(; tag <= 4; tag++)
        {
            UILabel now = GetStatsLabel(go, tag.ToString(), string.Empty);
            now.text = "-";
        }
	}

	private UILabel GetStatsLabel (Transform go, string tag, string text)
	{
		// The title is localized only when text is a key of the UI text table; otherwise,
		// including the empty string passed for blank rows, it is cleared.
		Transform title = go.Find(tag).Find("Title").Find("Label");
		if (Singleton<Table.Manager>.Inst.Data.pUIText.Items.ContainsKey (text))
			title.GetComponent<UILabel> ().text = Manager.UI.Util.UIText (text);
		else
			title.GetComponent<UILabel> ().text = string.Empty;

		// The value label is reset to "-" and returned so the caller can overwrite it.
		UILabel value = go.Find(tag).Find("Upgrade").Find("Label").GetComponent<UILabel>();
		value.text = "-";

		return value;
	}

	private void SetAsset()
	{		
		Transform diaGrp = mainPanel.transform.Find ("DiaGrp").Find ("LabelGrp");
		UILabel dia = diaGrp.Find ("Label").GetComponent<UILabel> ();
		
		// "n0" prints the balance with group separators and no decimals, e.g. 12345 as "12,345"
		// under an en-US culture.
		dia.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
	}

	private void SetBtn()
	{
		Transform btnGrp = mainPanel.transform.Find ("BtnGrp");
		Transform closeBtn = btnGrp.Find ("CloseBtn");

		Transform buyBtnGrp = btnGrp.Find ("BuyBtnGrp");
		Transform buyBtn = buyBtnGrp.Find ("BuyBtn");

		Transform cantBuyBtn = btnGrp.Find ("CantBuyBtn");

		Transform slodOutBtn = btnGrp.Find ("SlodOutBtn");

		bool isCanBuy = Manager.UI.Data.HotDeal.isCanBuy ();
		// The deal counts as sold out once Buy reaches Count.
		bool isSlodOut = (Global.Data.User.HotDeal.Buy >= Global.Data.User.HotDeal.Count);

		// 구매 가능
		if (isCanBuy)
		{
			UILabel title = buyBtnGrp.Find("Title").GetComponent<UILabel>();
			UILabel val = buyBtn.Find("Label").GetComponent<UILabel>();

			title.text = Manager.UI.Util.UIText("UI_ArmShop_015");
			val.text = Manager.UI.Data.HotDeal.GetPrice ().ToString();
			
			buyBtnGrp.gameObject.SetActive (true);
			slodOutBtn.gameObject.SetActive (false);
			cantBuyBtn.gameObject.SetActive (false);
		}
		// 구매 불가능
		else if (!isCanBuy)
		{
			UILabel title = cantBuyBtn.Find("Title").GetComponent<UILabel>();
			UILabel val = cantBuyBtn.Find("Label").GetComponent<UILabel>();

			val.text = Manager.UI.Data.HotDeal.GetPrice ().ToString("n0");
			title.text = Manager.UI.Util.UIText("UI_ArmShop_013");
			
			buyBtnGrp.gameObject.SetActive (false);
			slodOutBtn.gameObject.SetActive (false);
			cantBuyBtn.gameObject.SetActive (true);
		}

		// 매진
		if (isSlodOut)
		{
			// This check runs after the buy/can't-buy branch and overrides its visibility, so a
			// sold-out deal shows only the sold-out button whatever isCanBuy returned.
			UILabel title = slodOutBtn.Find("Title").GetComponent<UILabel>();
			title.text = Manager.UI.Util.UIText("UI_ArmShop_014");
			
			buyBtnGrp.gameObject.SetActive (false);
			slodOutBtn.gameObject.SetActive (true);
			cantBuyBtn.gameObject.SetActive (false);
		}
		
		// Handlers are assigned, not added, so each button keeps exactly one handler however often
		// SetBtn redraws.
		UIEventListener.Get (closeBtn.gameObject).onClick = ClickCloseBtn;
		UIEventListener.Get (buyBtn.gameObject).onClick = BuyBtnClick;
        UIEventListener.Get(nodes["GODiaPlusBtnGrp"].GameObject).onClick = DiaPlusBtnClick;
	}

    private void DiaPlusBtnClick(GameObject go)
    {
        Manager.UI.Panel.CloseAllSubPanel();
        Manager.UI.Panel.ShowPanel (UI_PANEL.SHOP_PANEL, new object[]{ 2 });
    }
    
    private void BuyBtnClick (GameObject go)
	{
		// BuyGoods gets the weapon index and HotDealBuyResp as the reply callback; a return of -1
		// makes the panel reload the hot deal from the server instead.
		int res = Manager.UI.Data.HotDeal.BuyGoods(nowWeaponIdx, HotDealBuyResp);
		if (res == -1)
        {
            HotDealRefresh();
        }
	}

	private void HotDealBuyResp (string result, string reply, ReqBase req)
	{
        // An expired deal triggers a reload; any other non-success result is dropped without
        // changing anything.
        if (result == "__expired_hot_deal")
        {
            HotDealRefresh();
            return;
        }

        if (result != "success")
        {
            return;
        }

        HotDealBuy.Ack ack = NJson.Decode<HotDealBuy.Ack> (reply);
        // On success, one copy goes into the inventory, the hot-deal state is replaced, and the
        // diamond balance is set to the server's remaining value.
        Global.Data.User.AddWeaponInven (ack.weapon.Idx, 1);
        Global.Data.User.HotDeal.Set(ack.hotDeal);

        Global.Data.User.Assets[ASSET.DIAMOND].SetCost (ack.remain.value);

        // Only progress, icon count and buttons are redrawn; the title and stat rows keep what
        // SetData drew.
        SetProcess ();
        SetIcon ();
        SetBtn ();
        partyclePlay.Play ();

        Manager.UI.Panel.RefrashWeapon(Global.Data.User.HotDeal.Weapon);
	}

    private void HotDealRefresh()
    {
        // The request is queued through ApiTrans, and its reply arrives in HotDealGetResp.
        HotDealGet.Req req = new HotDealGet.Req();

        Singleton<ApiTrans>.Inst.AddWaitQueue(req, HotDealGetResp);
    }

    private void HotDealGetResp(string result, string reply, ReqBase req)
    {
        // The result goes through IfErrorThrowException before the reply is decoded.
        Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

        HotDealGet.Ack ack = NJson.Decode<HotDealGet.Ack>(reply);

        Global.Data.User.HotDeal.Set(ack.hotDeal);


        // Full redraw, which also re-reads nowWeaponIdx from the new hot-deal data.
        SetData();
    }
}
