/*
 * Shows the details of one guild passed in as the first Init argument: its emblem, join rules,
 * member count, points, notice and a scrolling member list. It also lets the player ask to join
 * that guild. Init caches the child node map and wires the close button only on its first run,
 * then on every run reloads the list and the labels from the new guild. The member list feeds an
 * EFUIWrapContent that calls OnInitializeItem to bind rows from nowItems, backed by a pool of
 * eight row objects made once. The join button calls the guild data layer, and RecvData either
 * moves to the guild panel or rebuilds the button.
 */
using UnityEngine;
using System.Collections.Generic;

using Table;
using App.Net;
using App.Enum;

using App.UI;

public class NewGuildInfoPanel : TSBasePanel 
{
    
	/// <summary>
	/// Child nodes of this panel keyed by object name, filled on the first Init; a null value means
	/// the panel has not been set up yet.
	/// </summary>
	Dictionary<string, UnityNode> nodes;    
    
    GameObject grid = null;
    EFUIWrapContent wrap = null;
    /// <summary>
    /// Row objects created under the grid; once it holds any, later Init calls reuse these rows
    /// instead of adding more.
    /// </summary>
    List<GameObject> prefabPool = null;

    Guild item = null;
    /// <summary>
    /// Members shown in the list; after SetListItem it refers to the same list object as the
    /// current guild's joins.
    /// </summary>
    List<Guild.Join> nowItems = null;
    
	public override void Init( App.Enum.UI_PANEL panel, params object[] data ) 
    {
        if(nodes == null) 
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            grid = nodes["GOItemGrid"].GameObject;
            wrap = grid.GetComponent<EFUIWrapContent>();
            prefabPool = new List<GameObject>();
            nowItems = new List<Guild.Join>();

            SetEvent();
        }

        base.Init( panel, data );  

        // The caller must pass a Guild as data[0], or this cast throws; it is read after the
        // one-time setup so a reopened panel shows the new guild.
        item = (Guild)data[0];
        // The list is refreshed before the labels, and both read the guild assigned above.
        SetList();
        SetData();
    }

    void SetData()
    {
        SetGuildName();
        SetGuildType();
        SetEmblem();
        SetGuildCapacity();
        SetTotalStage();
        SetGuildNotice();
        SetJoinBtn();
    }

    void SetGuildName()
    {
        nodes["LBNGuildName"].Label.text = item.name;
    }

    void SetGuildType()
    {
        // Builds the join rule text from UI text table entries. For PUBLIC with minLv 30 it is the
        // public entry, a slash, the level entry, a space and 30; PRIVATE shows only its own
        // entry, and any other value leaves the label empty.
        string str = string.Empty;
        switch((GUILD_JOIN_TYPE)item.joinType)
        {
            case GUILD_JOIN_TYPE.PUBLIC:
         
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_008"].Text;
                str+="/";
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Character_004"].Text+" ";
                str+=item.minLv;
                break;
            case GUILD_JOIN_TYPE.INVITE: 
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_009"].Text;
                str+="/";
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Character_004"].Text+" ";
                str+=item.minLv;
                break;
            case GUILD_JOIN_TYPE.PRIVATE: 
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_010"].Text;
                break;
        }

        nodes["LBGuildType"].Label.text = str;
    }

    void SetEmblem()
    {
        Dictionary<int,Table.Sheet.GuildIcon.Item> iconData = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items;
        
        // Emblem ids below 1 are raised to 1, so a bg of 0 uses icon row 1; an id missing from the
        // table makes the dictionary lookup throw.
        int bg = item.emblem.bg < 1 ? 1 : item.emblem.bg;
        int color = item.emblem.color < 1 ? 1 : item.emblem.color;
        int mark = item.emblem.mark < 1 ? 1 : item.emblem.mark;

        // The background colour comes from the bg row, while the mark colour and the mark sprite
        // come from the color and mark rows.
        nodes["GOFlagBg"].Sprite.color = (Color)Global.Manager.UI.Util.ConvertColorHex(iconData[bg].BG_Color);
        nodes["GOMark"].Sprite.color = (Color)Global.Manager.UI.Util.ConvertColorHex(iconData[color].Icon_Color);
        nodes["GOMark"].Sprite.spriteName = iconData[mark].Icon;
    }

    void SetGuildCapacity()
    {
        // Shows current members over the table limit; 12 joins with a limit of 30 gives "12/30".
        nodes["LBCapacity"].Label.text = item.joins.Count+"/"+Core.Utils.Singleton<TableConst>.Instance.Guild_Max_Member;
    }

    void SetTotalStage()
    {
        nodes["LBMaxStage"].Label.text = item.points.ToString();
    }

    void SetJoinBtn()
    {
        // A pending join request takes priority: the inactive button shows the requested text and
        // the active button loses its click handler.
        if(Global.Data.Guild.IsJoinReq(item.gid) == true)
        {
            nodes["LBGuildJoinInactiveBtn"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_062"].Text;
            nodes["GOGulidJoinInactiveBtn"].GameObject.SetActive(true);
            nodes["GOGulidJoinBtn"].GameObject.SetActive(false);         
            UIEventListener.Get(nodes["GOGulidJoinBtn"].GameObject).onClick = null;
        }
        else
        {
            if(item.joinType == (int)GUILD_JOIN_TYPE.PUBLIC)
            {
                // Joining is blocked when the party level is under the guild minimum, the guild
                // already holds the maximum member count, or the player already has guild data;
                // only the inactive button then shows, and the return skips the handler below.
                if(Global.Data.User.PartyLv < item.minLv
                   || item.joins.Count >= Core.Utils.Singleton<TableConst>.Instance.Guild_Max_Member
                   || Global.Data.Guild.Data != null)
                {
                    nodes["GOGulidJoinInactiveBtn"].GameObject.SetActive(true);
                    nodes["LBGuildJoinInactiveBtn"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_023"].Text;
                    nodes["GOGulidJoinBtn"].GameObject.SetActive(false);
                    UIEventListener.Get(nodes["GOGulidJoinBtn"].GameObject).onClick = null;
                    return;
                }
                else
                {
                    nodes["GOGulidJoinBtn"].GameObject.SetActive(true);
                    nodes["LBGuildJoinBtn"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_023"].Text;
                    nodes["GOGulidJoinInactiveBtn"].GameObject.SetActive(false);     
                }
            }
            else if(item.joinType == (int)GUILD_JOIN_TYPE.INVITE)
            {
                // Same three checks as the public branch, but both buttons use the invite text
                // entry.
                if(Global.Data.User.PartyLv < item.minLv
                   || item.joins.Count >= Core.Utils.Singleton<TableConst>.Instance.Guild_Max_Member
                   || Global.Data.Guild.Data != null)
                {
                    nodes["GOGulidJoinInactiveBtn"].GameObject.SetActive(true);
                    nodes["LBGuildJoinInactiveBtn"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_063"].Text;
                    nodes["GOGulidJoinBtn"].GameObject.SetActive(false);
                    UIEventListener.Get(nodes["GOGulidJoinBtn"].GameObject).onClick = null;
                    return;
                }
                else
                {
                    nodes["GOGulidJoinBtn"].GameObject.SetActive(true);
                    nodes["LBGuildJoinBtn"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_063"].Text;
                    nodes["GOGulidJoinInactiveBtn"].GameObject.SetActive(false);       
                }                
            }
            // Reached by every join type not stopped above; a PRIVATE guild changes neither
            // button's visibility here but still gets the handler.
            UIEventListener.Get(nodes["GOGulidJoinBtn"].GameObject).onClick = ClickJoinBtn;
        }
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }
    
    void SetGuildNotice()
    {
        nodes["LBGuildDesc"].Label.text = item.notice;
    }

    void SetList()
    {
               
        SetListItem();
        
        // The pool is filled only on the first call: eight rows are made, the first bound to
        // existing members and the rest hidden, so 5 members gives 5 shown and 3 hidden rows.
        // Later calls rely on the wrap callback to rebind.
        if(prefabPool.Count < 1){
            
            for ( int i = 0 ; i < 8; i ++ ){
                
                if ( nowItems.Count > i ){                    
                    AllcateIcon(nowItems[i]);
                    
                }
                else {                    
                    AllcateIcon();                    
                }
            }            
        }
    }

    void SetListItem()
    {    
        nowItems = item.joins;  
        // The wrap's row callback is set before sorting so rows are bound from the new member
        // list.
        wrap.onInitializeItem = OnInitializeItem;
        SortList();
    }

    /// <summary>
    /// Called by the wrap for each visible row, with realIndex as the position in nowItems. With 5
    /// members, rows for realIndex 5 and up are switched off; bound rows are renamed after the
    /// member's nickname.
    /// </summary>
    public void OnInitializeItem( GameObject go, int wrapIndex, int realIndex )
    {
        if ( nowItems.Count > realIndex ){
            
            Guild.Join item = nowItems[Mathf.Abs(realIndex)];                        
            NewGuildSummaryItem newGuildSummaryItem = go.GetComponent<NewGuildSummaryItem>();
            newGuildSummaryItem.Init(item);
            go.name = item.nick.ToString();
            go.SetActive( true );
        }
        else {
            go.SetActive( false );
        }
    }

    /// <summary>
    /// Loads a row prefab, parents it to the grid, and either binds it to the given member or hides
    /// it; every row made is kept in prefabPool.
    /// </summary>
    void AllcateIcon( Guild.Join item = null )
    {
        GameObject goPrefab = Global.Manager.Resource.LoadUiResource("UI/New Guild/NewGuildSummaryItem");
        
        Global.Manager.UI.Util.SetChild(grid, goPrefab);

        if( item != null )
        {
            NewGuildSummaryItem newGuildSummaryItem = goPrefab.GetComponent<NewGuildSummaryItem>();
            newGuildSummaryItem.Init(item);
            goPrefab.SetActive(true);
        }
        else
        {
            goPrefab.SetActive(false);
        }

        prefabPool.Add(goPrefab );    
    }
    void SortList()
    {
        // Sets the wrap's index range to the member count and redraws rows from the current scroll
        // position, so nowItems must be set first.
        wrap.SetMinMaxIndex(nowItems.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    void ClickJoinBtn( GameObject go )
    {
        // Calls OnApply on the join button's EFUISoundPlay component, then sends the join request
        // for this guild id.
        nodes["GOGulidJoinBtn"].transform.GetComponent<EFUISoundPlay>().OnApply();
        Global.Data.Guild.Join( item.gid, RecvData );
    }

    void RecvData(System.Exception error, ReqBase req)
    {
        try
        {   
            // Errors are rethrown so they share the catch below, which shows a popup titled by
            // UI_ETC_140 with the error message looked up as a UI text key.
            if( error != null )
            {
                throw error;
            }        

            // A non-null request means the join went through: sub-panels close, the guild panel
            // opens on its INFO tab and the asset panel's guild button is refreshed.
            if( req != null )
            {
                Global.Manager.UI.Panel.CloseAllSubPanel();
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_PANEL,(int)App.Enum.GUILD_INFO_PANEL_TYPE.INFO);

                AssetPanel ap = (AssetPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.ASSET_PANEL];
                ap.SetGuildBtn();
            }
            else
            {      
                // A null request shows the common join panel instead and rebuilds the join button
                // from the current request state.
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_COMMON_PANEL,(int)App.Enum.Reuse_NEW_GUILD_COMMON_PANEL.JOIN);
                SetJoinBtn();
            }
        }
        catch( System.Exception ex )
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, 
                                            Global.Manager.UI.Util.UIText("UI_ETC_140"), 
                                            Global.Manager.UI.Util.UIText(ex.Message));
        }
    }
}
