/*
 * Hosts the guild screen with an info tab, a shop tab and a donate page, chosen by the first Init
 * argument and by the tab buttons. Init wires buttons, shows guild gold, requests a guild data
 * refresh when the player has a guild, and opens the requested tab. It closes again if the
 * player's own membership is not in the guild's member list. The shop tab appears only after its
 * history request succeeds, and the refresh methods forward shop updates to NewGuildShop.
 * SetGuildNotify sets or clears the guild alarms on the main and asset panels when they exist.
 */
using UnityEngine;
using System.Collections.Generic;
using App.Net;
using App.UI;

public class NewGuildPanel : TSBasePanel 
{    
    public GameObject GuildinfoPage;   
    public GameObject GuildShopPage;
    public GameObject GuildDonatePage;

    public GameObject CloseBtn;
    public GameObject GuildInfoBtn;
    public GameObject GuildShopBtn;
    public GameObject DonateBtn;
    
    public GameObject GuildPoint;
    public GameObject FlagIcon;
    public GameObject ShopIcon;

    Transform GuildPointHelpBtn;

    /// <summary>
    /// The selected tab; it is set before the shop response arrives, so a pending or failed shop
    /// load still counts as SHOP.
    /// </summary>
    public App.Enum.GUILD_INFO_PANEL_TYPE curPanelType;
    GameObject mimicSpain;

    List<Guild.Join> nowItems = null;
    Guild.Join item = null;

    public override void Init( App.Enum.UI_PANEL panel, params object[] data ) 
	{        
        // Runs on every Init; assigning UIEventListener.onClick replaces the previous handler, so
        // reopening does not stack handlers.
        SetEvent();

        SetGuildPoint();       

        base.Init(panel, data);
        
        // With a guild id above 0, the refresh flag is set and a guild fetch is sent; its callback
        // ignores the error and always resets the panel's guild info.
        if(Global.Data.Guild.Data.gid > 0)
        {
            Global.Data.Guild.bRefreshInfo = true;
            Global.Data.Guild.Get((System.Exception ex, AckBase ack)=>{
                Global.Manager.UI.Panel.ResetGuildInfoData();
            });
        }

        // data[0] may be a boxed int, as NewGuildInfoPanel passes (int)GUILD_INFO_PANEL_TYPE.INFO;
        // unboxing an int to an int-based enum succeeds. DONATE selects no page.
        switch((App.Enum.GUILD_INFO_PANEL_TYPE) data[0])
        {
            case App.Enum.GUILD_INFO_PANEL_TYPE.INFO:
            InitInfo();
            break;
            case App.Enum.GUILD_INFO_PANEL_TYPE.SHOP:
            InitShop();
            break;
            case App.Enum.GUILD_INFO_PANEL_TYPE.DONATE:
            break;
        }

        List<Guild.Join> joins = Global.Data.Guild.Data.joins;
        // Looks up the player's own membership by GuildUUID; without it the panel closes and the
        // alarms are left unchanged.
        item = joins.Find(x => x.uuid.Equals(Global.Data.User.GuildUUID));
        if(item == null)
        {
            EndPanel();
            return;
        }
        
        // Opening the panel with a valid membership clears the guild alarms.
        SetGuildNotify(false);
    }

    public void SetData()
    {
        
    }

    void InitInfo()
    {
        curPanelType = App.Enum.GUILD_INFO_PANEL_TYPE.INFO;
        GuildinfoPage.SetActive(true);
        GuildShopPage.SetActive(false);
        GuildDonatePage.SetActive(false);

        FlagIcon.SetActive(true);
        ShopIcon.SetActive(false);

        GuildinfoPage.GetComponent<NewGuildInfoPage>().Init();
    }

    public void InitShop(bool isGoldenBell = false)
    {
        // Returns without changing anything when the guild controller table marks the shop as
        // disabled.
        if(Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuild_Controller.Items[(int)App.Enum.GUILD_SYSTEM.SHOP].Controller == (int)App.Enum.GUILD_OPEN_SWITCH.DISABLE)
            return;

        curPanelType = App.Enum.GUILD_INFO_PANEL_TYPE.SHOP;
        // Every page is hidden while the history request is pending.
        GuildinfoPage.SetActive(false);
        GuildShopPage.SetActive(false);
        GuildDonatePage.SetActive(false);

        FlagIcon.SetActive(false);
        ShopIcon.SetActive(true);
        
        Global.Data.Guild.GetGuildShopHistory( (System.Exception ex, AckBase pAck) =>
      	{
            // On error the shop page stays hidden and a popup shows the message looked up as a UI
            // text key.
            if(ex != null)
            {
                string errMsg = ex.Message;
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL
                                            , Global.Manager.UI.Util.UIText("UI_ETC_140")
                                            , Global.Manager.UI.Util.UIText(errMsg));
            }
            else
            {
                GuildShopPage.SetActive(true);
                // On success the page shows and isGoldenBell is passed through to the shop.
                GuildShopPage.GetComponent<NewGuildShop>().Init(isGoldenBell);
            }
      	});
    }

    void SetEvent()
    {
        UIEventListener.Get(this.CloseBtn.gameObject).onClick = ClickClosePanelBtn;
        UIEventListener.Get(this.GuildInfoBtn.gameObject).onClick = ClickInfoPanelBtn;
        UIEventListener.Get(this.GuildShopBtn.gameObject).onClick = ClickShopPanelBtn;

        GuildPointHelpBtn = GuildPoint.transform.Find("GuildPointHelpBtn");
        UIEventListener.Get(GuildPointHelpBtn.gameObject).onClick = ClickGuildPointHelpBtn;

    }

    void ClickClosePanelBtn(GameObject go)
    {
        Global.Data.Guild.Visible = false; 
        // The fairy tab effect is turned off before the panel ends.
        GuildinfoPage.GetComponent<NewGuildInfoPage>().FairyTab.GetComponent<NewGuildFairyTab>().DisableEff();
        EndPanel();
    }
    
    void ClickShopPanelBtn(GameObject go)
    {   
        // Clicks on the shop tab are ignored once curPanelType is SHOP.
        if(curPanelType != App.Enum.GUILD_INFO_PANEL_TYPE.SHOP)
        {
            InitShop();
        }
    }

    void ClickInfoPanelBtn(GameObject go)
    {        
        // The info tab always re-runs InitInfo, even when it is already shown.
        Global.Data.Guild.Visible = false; 
        InitInfo();
    }

    void ClickGuildPointHelpBtn(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_REWARD_INFO_PANEL,(int)App.Enum.Reuse_NEW_GUILD_REWARD_INFO_PANEL.CACULATE);
    }

    public void RefreshShopList()
    {
        GuildShopPage.GetComponent<NewGuildShop>().RefreshShopList();
    }

    public void RefreshBuyItem( int shopType, int index = -1 )
    {   
        // Shop types other than MASTER and GOLDEN_BELL are ignored; index is -1 when the caller
        // omits it.
        if( shopType == (int)App.Enum.GUILD_SHOP.MASTER )
        {
            GuildShopPage.GetComponent<NewGuildShop>().RefreshBuyMasterItem(index);
        }
        else if( shopType == (int)App.Enum.GUILD_SHOP.GOLDEN_BELL )
        {
            GuildShopPage.GetComponent<NewGuildShop>().RefreshBuyGoldenBellItem(index);
        }
    }

    public void SetGuildPoint()
    {   
        // guildGold is assigned directly as the label text.
        GuildPoint.transform.Find("LBGuildPoint").GetComponent<UILabel>().text = Global.Data.Guild.Data.guildGold;
    }

    public void SetGuildNotify(bool sw)
    {
        // Each panel is updated only if it is registered in Control; missing panels are skipped.
        if(Global.Manager.UI.Panel.Control.ContainsKey(App.Enum.UI_PANEL.MAIN_PANEL))
        {
            MainPanel mp = (MainPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.MAIN_PANEL];
            mp.SetGuildNotiAlarm(sw);
        }
        if(Global.Manager.UI.Panel.Control.ContainsKey(App.Enum.UI_PANEL.ASSET_PANEL))
        {
            AssetPanel ap = (AssetPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.ASSET_PANEL];
            ap.SetChatingNotiAlarm(sw);
        }
    }
}
