/// <summary>
/// Shows a purchase dialog for the arms-shop row passed as data[0]. Init stores the row, and
/// SetData fills the title, currency balance, buttons, equip and collection stats, weapon icon and
/// level-up progress from the Arms tables and the player's weapon data. The buy button sends a
/// ShopBuyBox request whose reply applies the rewards, updates the spent currency, plays the
/// particle effect and redraws everything. UpdateAsset redraws only the balance and buttons, and
/// only for the currency the row is sold in.
/// </summary>
public class SingleWeaponBuyPanel : TSBasePanel
{
    System.Collections.Generic.Dictionary<string, App.UI.UnityNode> nodes;
    EFUIPartclePlay partyclePlay;
    /// <summary>
    /// SellType is cast to App.Enum.ASSET for currency lookups, and BoxID keys the Arms,
    /// ArmsPassive and weapon data.
    /// </summary>
    Table.Sheet.ArmsShop.Item item;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        this.item = null;

        // Nodes and the particle player are created once and reused on later Init calls.
        if (this.nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
            this.partyclePlay = new EFUIPartclePlay(this.nodes["GOEffectGrp"].transform, "Effect/eff_UI_weaponup");
        }

        // data[0] must be an ArmsShop row; the cast throws otherwise.
        this.item = (Table.Sheet.ArmsShop.Item)data[0];
        SetData();
    }

    public override void UpdateAsset(App.Enum.ASSET type)
    {
        base.UpdateAsset(type);
        // Only a change in the currency this row is sold for redraws the balance and buttons.
        if ((int)type == this.item.SellType)
        {
            SetAsset();
            SetBtn();
        }
    }

    void SetData()
    {
        SetTitle();
        SetAsset();
        SetBtn();
        SetDetailInfo();
        SetIcon();
        SetProcess();
    }

    void SetAsset()
    {
        this.nodes["LBAssetCost"].Label.text = Global.Data.User.Assets[(App.Enum.ASSET)this.item.SellType].Value.ToString("n0");
    }

    void SetTitle()
    {
        int grade = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.item.BoxID].Grade;
        UISprite icon = this.nodes["SPWpTitleIcon"].Sprite;
        UISprite bg = this.nodes["SPWpTitleBg"].Sprite;
        UILabel name = this.nodes["LBWpTitleName"].Label;
        UILabel gradeText = this.nodes["LBWpTitleGrade"].Label;

        // Sprite names are built from the grade: grade 3 gives "weapon_grade_03" and "text_bg_03".
        icon.spriteName = "weapon_grade_0" + grade;
        bg.spriteName = "text_bg_0" + grade;
        name.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.item.BoxID].Name;
        string lbGrade = Global.Manager.UI.Data.GradeInfo[grade].text;
        gradeText.text = Global.Manager.UI.Util.UIText(lbGrade);
    }

    /// <summary>
    /// Groups the box's passives by EquipPossess, then writes the EQUIP group into EquipStats and
    /// the HAVE group into ColletionStats.
    /// </summary>
    void SetDetailInfo()
    {
        UnityEngine.Transform detailGrp = this.mainPanel.transform.Find("DetailInfoGrp");
        UnityEngine.Transform equipStats = detailGrp.Find("EquipStats").Find("DescGrp");
        UnityEngine.Transform collectStats = detailGrp.Find("ColletionStats").Find("DescGrp");

        System.Collections.Generic.Dictionary<App.Enum.WEAPON_APPLY, App.UI.HotDeal.StatsList> StatsLists = new System.Collections.Generic.Dictionary<App.Enum.WEAPON_APPLY, App.UI.HotDeal.StatsList>();

        Table.Ganerate.ArmsPassiveList armsPassiveInfos = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsPassive[this.item.BoxID];
        for (int i = 0; i < armsPassiveInfos.Count; i++)
        {
            Table.Sheet.ArmsPassive.Item passive = armsPassiveInfos[i];
            App.Enum.WEAPON_APPLY equipList = (App.Enum.WEAPON_APPLY)passive.EquipPossess;
            if (!StatsLists.ContainsKey(equipList))
            {
                StatsLists[equipList] = new App.UI.HotDeal.StatsList();
            }

            App.UI.HotDeal.Stats stats = new App.UI.HotDeal.Stats();
            stats.Init(passive);
            StatsLists[equipList].Add(stats);
        }

        // Both groups must exist: a box with no passive of either kind makes this dictionary
        // lookup throw.
        App.UI.HotDeal.StatsList collectionStatsList = StatsLists[App.Enum.WEAPON_APPLY.HAVE];
        App.UI.HotDeal.StatsList equipStatsList = StatsLists[App.Enum.WEAPON_APPLY.EQUIP];

        SetInfo(equipStats, 1, equipStatsList);
        SetInfo(collectStats, 1, collectionStatsList);
    }

    /// <summary>
    /// Fills the progress bar with the owned count over the count needed to level up; a weapon not
    /// yet held shows 0/1.
    /// </summary>
    void SetProcess()
    {
        UILabel value = this.nodes["LBProcess"].Label;
        UISprite bar = this.nodes["SPProcessFront"].Sprite;
        UnityEngine.GameObject icon = this.nodes["GOUpIcon"].GameObject;

        int needCount = 0;
        int nowCount = 0;

        if (!Global.Manager.UI.Data.Weapon.ContainsKey(this.item.BoxID))
        {
            nowCount = 0;
            needCount = 1;
        }
        else
        {
            nowCount = Global.Manager.UI.Data.Weapon.items[this.item.BoxID].Base.Count;
            needCount = Global.Manager.UI.Data.Weapon.items[this.item.BoxID].GetLevelUpItemCount();
        }

        float CntPer = (float)nowCount / (float)needCount;
        // Example: 3 of 5 gives a 0.6 bar, "3/5" and a hidden up icon, while 7 of 5 clamps the bar
        // to 1 and shows "7/5" with the icon.
        CntPer = CntPer > 1.0f ? 1.0f : CntPer;
        bar.transform.localScale = new UnityEngine.Vector3(CntPer, 1f, 0f);
        value.text = nowCount + "/" + needCount;
        if (nowCount >= needCount)
        {
            icon.SetActive(true);
        }
        else
        {
            icon.SetActive(false);
        }
    }

    /// <summary>
    /// Fills slots named "1" to "4" under go in list order and pads the rest: two stats fill slots
    /// 1 and 2, and slots 3 and 4 get "-".
    /// </summary>
    void SetInfo(UnityEngine.Transform go, int level, App.UI.HotDeal.StatsList statsList)
    {
        int count = 1;
        foreach (App.UI.HotDeal.Stats stats in statsList)
        {
            string name = Global.Manager.UI.Data.StatsName[stats.target][stats.type];
            UILabel label = GetStatsLabel(go, count.ToString(), name);
            label.text = Global.Manager.UI.Data.GetStatsString(stats.target, stats.type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, new Core.BigInt.BigInteger(stats.GetValue()), false);
            count++;
        }

        for (; count <= 4; count++)
        {
            UILabel label = GetStatsLabel(go, count.ToString(), string.Empty);
            label.text = "-";
        }
    }

    /// <summary>
    /// Sets the slot's title from the text key when the UIText table has it, or blank otherwise,
    /// and returns the value label preset to "-" for the caller to overwrite.
    /// </summary>
    UILabel GetStatsLabel(UnityEngine.Transform go, string tag, string text)
    {
        UnityEngine.Transform title = go.Find(tag).Find("Title").Find("Label");
        if (Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items.ContainsKey(text))
        {
            title.GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(text);
        }
        else
        {
            title.GetComponent<UILabel>().text = string.Empty;
        }

        UILabel value = go.Find(tag).Find("Upgrade").Find("Label").GetComponent<UILabel>();
        value.text = "-";
        return value;
    }

    /// <summary>
    /// The sprite name is always set, but the atlas and scale change only when the atlas name
    /// differs, so a scale set for an earlier weapon stays while the atlas matches.
    /// </summary>
    void SetIcon()
    {
        UISprite icon = this.nodes["SPWpIcon"].Sprite;
        UISprite effectInSpPariticle = this.nodes["SPWpEffectFront"].Sprite;
        UISprite effectOutSpPariticle = this.nodes["SPWpEffectBack"].Sprite;
        Table.Sheet.Arms.Item arms = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.item.BoxID];

        icon.spriteName = arms.Arm_Icon;


        Table.Sheet.Arms.Item upgrade = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.item.BoxID];
        if (icon.atlas.name != arms.Atlas_Name)
        {
            UIAtlas atlasXSprite = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + arms.Atlas_Name);
            icon.atlas = atlasXSprite;
            icon.transform.localScale = new UnityEngine.Vector3(upgrade.Upgrade_Icon_Size, upgrade.Upgrade_Icon_Size, 0f);
        }
        // Effect colours come from the grade's inner and outer entries in GradeInfo.
        effectInSpPariticle.color = Global.Manager.UI.Data.GradeInfo[arms.Grade].inCir;
        effectOutSpPariticle.color = Global.Manager.UI.Data.GradeInfo[arms.Grade].outCir;
    }

    void SetBtn()
    {
        UnityEngine.Transform btnGrp = this.mainPanel.transform.Find("BtnGrp");
        UnityEngine.Transform closeBtn = btnGrp.Find("CloseBtn");
        UnityEngine.Transform buyBtn = btnGrp.Find("BuyBtn");
        UnityEngine.Transform cantBuyBtn = btnGrp.Find("CantBuyBtn");

        // The balance is compared with Price as a BigInteger, and exactly one of the buy and
        // can't-buy buttons is shown.
        bool isbuy = Global.Data.User.Assets[(App.Enum.ASSET)this.item.SellType].Value >= (Core.BigInt.BigInteger)this.item.Price;
        if (isbuy)
        {
            UILabel title = buyBtn.Find("Title").GetComponent<UILabel>();
            UILabel label = buyBtn.Find("Label").GetComponent<UILabel>();
            title.text = Global.Manager.UI.Util.UIText("UI_ArmShop_015");
            label.text = this.item.Price.ToString();

            buyBtn.gameObject.SetActive(true);
            cantBuyBtn.gameObject.SetActive(false);
        }
        else if (!isbuy)
        {
            UILabel title = cantBuyBtn.Find("Title").GetComponent<UILabel>();
            UILabel label = cantBuyBtn.Find("Label").GetComponent<UILabel>();
            label.text = this.item.Price.ToString("n0");
            // Other SellType values leave this title as it was.
            if (this.item.SellType == 2)
            {
                title.text = Global.Manager.UI.Util.UIText("UI_ArmShop_013");
            }
            else if (this.item.SellType == 6)
            {
                title.text = Global.Manager.UI.Util.UIText("UI_ETC_194");
            }

            buyBtn.gameObject.SetActive(false);
            cantBuyBtn.gameObject.SetActive(true);
        }

        // Handlers are reassigned on every call, which replaces rather than stacks them;
        // cantBuyBtn gets none here.
        UIEventListener.Get(closeBtn.gameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(buyBtn.gameObject).onClick = BuyBtnClick;
    }

    /// <summary>
    /// Sends a ShopBuyBox request keyed by the row's Index, and BuyBoxResp handles the reply.
    /// </summary>
    void BuyBtnClick(UnityEngine.GameObject go)
    {
        App.Net.ShopBuyBox.Req req = new App.Net.ShopBuyBox.Req();
        req.idx = this.item.Index;

        App.UI.UIApiList.ShopBuyBox buyBox = new App.UI.UIApiList.ShopBuyBox();
        buyBox.Req(req, this.BuyBoxResp);
    }

    protected void BuyBoxResp(App.Net.ShopBuyBox.Ack ack)
    {
        // A null ack leaves rewards, balance and display untouched.
        if (ack == null)
        {
            return;
        }

        App.Net.RewardList rewardList = ack.rewardList;
        Global.Box.Arms.ApplyRewardList(rewardList);

        App.Enum.ASSET asset = (App.Enum.ASSET)this.item.SellType;
        // The asset matching SellType is set from ack.asset.value.
        Global.Data.User.Assets[asset].SetCost(ack.asset.value);

        this.partyclePlay.Play();
        // SetData runs last so the redraw reads the applied rewards and asset.
        SetData();
    }
}
