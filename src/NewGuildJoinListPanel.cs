/*
 * Lists guilds for the player to join and searches them by name. Init runs the base setup first,
 * then caches nodes under mainPanel and wires the search and close buttons once. The list is an
 * EFUIWrapContent fed from Global.Data.Guild.FindList through OnInitializeItem, with nine pooled
 * rows made on the first load. Each row's click goes to NewGuildJoinListItem.CallDetailInfo. A
 * search sends FindFirst, and RecvGuildFind either shows a no-result hint or reloads the list.
 */
using UnityEngine;
using System.Collections.Generic;

using Table;
using App.Net;

using App.UI;

public class NewGuildJoinListPanel : TSBasePanel 
{
    Dictionary<string, UnityNode> nodes;
    
    
    GameObject grid = null;
    EFUIWrapContent wrap = null;
    /// <summary>
    /// Nine rows made by the first SetList and kept for the life of the panel.
    /// </summary>
    List<GameObject> prefabPool = null;
    /// <summary>
    /// Guilds currently shown, replaced by the data layer's find list on each reload.
    /// </summary>
    List<GuildList.Item> nowItems = null;

	public override void Init( App.Enum.UI_PANEL panel, params object[] data ) 
    {
        base.Init( panel, data );

        if(nodes == null) 
        {
            // Nodes are read from mainPanel rather than this transform, and only after base.Init.
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            grid = nodes["GOItemGrid"].GameObject;
            wrap = grid.GetComponent<EFUIWrapContent>();
            prefabPool = new List<GameObject>();
            nowItems = new List<GuildList.Item>();

            SetEvent();
        }
        
        SetData();
    }

    void SetData()
    {
        SetSerachInfo();
        SetList();
    }

    void SetSerachInfo()
    {
        // Sets the search hint label's default text each time the panel opens.
        nodes["LBSearchName"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_032"].Text;
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOSearchBtn"].GameObject).onClick = ClickSearchBtn;
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }

    void ClickSearchBtn( GameObject go )
    {
        // Reads the search field and asks the data layer for matching guilds; the result arrives
        // in RecvGuildFind.
        string name = nodes["GOSearchInput"].transform.GetComponent<UIInput>().value;

        Global.Data.Guild.FindFirst( name, RecvGuildFind);
    }

    void RecvGuildFind(System.Exception error, AckBase pAck = null) 
    {
        try
        {   
            if( error != null )
            {
                // The server's no-rows error is handled in place: the hint turns yellow with
                // UI_GUILD_006 and the current list stays as it was.
                if(error.Message == "__guild_no_rows")
                {
                    nodes["LBSearchName"].Label.color = new Color32(255,255,0,255);
                    nodes["LBSearchName"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_006");
                    return;
                }
                else
                {
                    // Any other error goes to the catch and shows the standard popup.
                    throw error;
                }
            }

            // On success the list is reloaded from FindList and redrawn.
            SetListItem();
            SortList();
        }
        catch(System.Exception ex)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, 
                                                Global.Manager.UI.Util.UIText("UI_ETC_140"), 
                                                Global.Manager.UI.Util.UIText(ex.Message));     
        }
    }

    /// <summary>
    /// Returns true when the name is rejected, after writing a yellow warning. Fewer than 2
    /// characters, such as "a", gives UI_GUILD_066; text flagged by CheckSpecialText gives
    /// UI_ETC_136. A name passing both checks returns false.
    /// </summary>
    bool CheckNickName(string name)
    {
        if(name.Length < 2)
        {
            nodes["LBSearchName"].Label.color = new Color32(255,255,0,255);
            nodes["LBSearchName"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_066");
            return true;
        }

        if(Global.Manager.UI.Util.CheckSpecialText(name))
        {
            nodes["LBSearchName"].Label.color = new Color32(255,255,0,255);
            nodes["LBSearchName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_136");
            return true;
        }

        return false;
    }

    void SetList()
    {
               
        SetListItem();
        
        // Rows are made only on the first load: nine rows, bound to the first results and hidden
        // past them.
        if(prefabPool.Count < 1){
            
            for ( int i = 0 ; i < 9; i ++ ){
                
                if ( nowItems.Count > i ){                    
                    AllcateIcon(nowItems[i]);
                    
                }
                else {                    
                    AllcateIcon();                    
                }
            }            
        }
    }

    void AllcateIcon( GuildList.Item item = null )
    {
        GameObject goPrefab = Global.Manager.Resource.LoadUiResource("UI/New Guild/NewGuildJoinListItem");
        
        Global.Manager.UI.Util.SetChild(grid, goPrefab);

        // The trigger is fetched here so the row click can be wired below.
        UIEventTrigger eventTrigger = goPrefab.GetComponent<UIEventTrigger>();

        if( item != null )
        {
            NewGuildJoinListItem joinListItem = goPrefab.GetComponent<NewGuildJoinListItem>();
            joinListItem.Init(item);
            goPrefab.SetActive(true);
        }
        else
        {
            goPrefab.SetActive(false);
        }

        // Rows with a UIEventTrigger get a click delegate that calls CallDetailInfo on the row's
        // own NewGuildJoinListItem, resolved by method name.
        if(eventTrigger != null)
        {
            EventDelegate newEventDelegate = new EventDelegate();
            newEventDelegate.Set(goPrefab.GetComponent<NewGuildJoinListItem>() , "CallDetailInfo");
            
            eventTrigger.onClick.Add(newEventDelegate);
        }

        prefabPool.Add(goPrefab );    
    }

    void SetListItem()
    {    
        nowItems.Clear();
        // nowItems now refers to the data layer's list object itself, not a copy.
        nowItems = Global.Data.Guild.FindList;  
        wrap.onInitializeItem = OnInitializeItem;
        
        SortList();
    }

    /// <summary>
    /// Called by the wrap for each visible row: binds the guild at realIndex or hides the row past
    /// the end. With 3 results, realIndex 0 to 2 are shown and 3 upward are hidden; bound rows are
    /// renamed after the guild name.
    /// </summary>
    void OnInitializeItem( GameObject go, int wrapIndex, int realIndex )
    {
        if ( nowItems.Count > realIndex ){
            
            GuildList.Item item = nowItems[Mathf.Abs(realIndex)];                        
            NewGuildJoinListItem newGuildJoinListItem = go.GetComponent<NewGuildJoinListItem>();
            newGuildJoinListItem.Init(item);
            go.name = item.name.ToString();
            go.SetActive( true );
        }
        else {
            go.SetActive( false );
        }
    }

    void SortList()
    {
        // Sets the wrap range to the result count and redraws rows from the current scroll
        // position.
        wrap.SetMinMaxIndex(nowItems.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }
}
