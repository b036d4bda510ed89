/*
 * Shows the guild's basic information tab: emblem, join rules, member count, points, notice, a
 * scrolling member list, and withdraw and settings buttons whose state depends on the local user's
 * grade. Init hides the whole tab when the controlling table row has Controller 0; otherwise it
 * does one-time node lookup, finds the local user's entry in the guild's joins by GuildUUID, and
 * has SetData redraw every section in order. The member list relies on an EFUIWrapContent that
 * calls MemberOnInitializeItem to bind pooled item objects to member entries.
 */
using UnityEngine;
using App.Net;
using System.Collections.Generic;
using Core.Utils;
using static Global;
using App.UI;
using Core;
using App.Enum;
using Join = App.Net.Guild.Join;

public class NewGuildBaseInfoTab : MonoBehaviour
{
    /// <summary>
    /// Row key in the Guild_Controller table whose Controller value switches this tab on or off.
    /// </summary>
    private const int GUILD_CONTROL_GUILD = 5;
    /// <summary>
    /// Grades are compared with these: equal to GUILD_GRADE_MASTER blocks withdrawal while others
    /// remain, and below GUILD_GRADE_MEM_MASTER allows settings.
    /// </summary>
    private const int GUILD_GRADE_MASTER = 1;
    private const int GUILD_GRADE_MEM_MASTER = 3;

    /// <summary>
    /// The local user's join entry; SetWithdrawBtn looks it up again and SetSettingBtn, which runs
    /// after it, reads it.
    /// </summary>
    Join item;
    Dictionary<string, UnityNode> nodes;

    GameObject memberGrid;

    /// <summary>
    /// Created once and filled with six item objects on the first SetMemberList call; once it is
    /// non-empty no more are created.
    /// </summary>
    List<GameObject> memberPrefabPool;

    List<Join> nowItems;
    EFUIWrapContent memberWrap;

    public void Init()
    {
        if(Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuild_Controller.Items[GUILD_CONTROL_GUILD].Controller == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);

            memberPrefabPool = new List<GameObject>();

            memberGrid = nodes["GOMemberItemGrid"].GameObject;

            memberWrap = memberGrid.GetComponent<EFUIWrapContent>();
        }

        List<Join> members = Global.Data.Guild.Data.joins;

        // Find returns null if no member uuid matches; the withdraw and settings steps then only
        // log the resulting exception.
        item = members.Find(x => x.uuid.Equals(Global.Data.User.GuildUUID));

        SetData();
    }

    public void SetData()
    {
        SetEmblem();
        SetGuildTitle();
        SetMemberList();
        SetWithdrawBtn();
        SetSettingBtn();
    }

    public void SetEmblem()
    {
        Guild guildData = Global.Data.Guild.Data;
        Dictionary<int, Table.Sheet.GuildIcon.Item> items = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items;

        // Emblem indices below 1 are raised to 1 before the icon table lookup; example, a bg of 0
        // reads items[1].BG_Color.
        int bg = guildData.emblem.bg < 1 ? 1 : guildData.emblem.bg;
        int color = guildData.emblem.color < 1 ? 1 : guildData.emblem.color;
        int mark = guildData.emblem.mark < 1 ? 1 : guildData.emblem.mark;

        nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(items[bg].BG_Color);
        nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(items[color].Icon_Color);
        nodes["GOMark"].Sprite.spriteName = items[mark].Icon;
    }

    public void SetGuildTitle()
    {
        Guild data = Global.Data.Guild.Data;

        nodes["LBGuildType"].Label.text = SetGuildType(data.joinType, data.minLv);
        // Shows the current member count over the table constant, for example "12/30".
        nodes["LBGuildCapacity"].Label.text = (Global.Data.Guild.Data.joins.Count) + "/" + (Singleton<TableConst>.Instance.Guild_Max_Member);
        nodes["LBTotalMaxStage"].Label.text = data.points.ToString();
        nodes["LBGulidDesc"].Label.text = data.notice;
    }

    /// <summary>
    /// Rebinds the wrap content to the current joins, then on the first call only creates six item
    /// objects under the grid, filling one per member and hiding the rest. Later calls leave the
    /// pool as it is and let the wrap content rebind.
    /// </summary>
    public void SetMemberList()
    {
        nowItems = Global.Data.Guild.Data.joins;
        SetListItem();

        if (memberPrefabPool.Count < 1)
        {
            for (int i = 0; i < 6; i++)
            {
                if (nowItems.Count > i)
                {
                    MemberAllcateIcon(nowItems[i]);
                }
                else
                {
                    MemberAllcateIcon(null);
                }
            }
        }
    }

    /// <summary>
    /// Loads a member item prefab under the grid, initializes it with item or hides it for null,
    /// and adds it to the pool. The click binds CallUserInfoDetail by method name even on hidden
    /// items, so an item shown later by MemberOnInitializeItem already has it.
    /// </summary>
    void MemberAllcateIcon(Join item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/New Guild/NewGuildMemberPanelItem");

        Global.Manager.UI.Util.SetChild(memberGrid, go);

        UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();

        if (item != null)
        {
            NewGuildMemberPanelItem itemControl = go.GetComponent<NewGuildMemberPanelItem>();

            itemControl.Init(item);
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }

        if (trigger != null)
        {
            EventDelegate eventDelegate = new EventDelegate();
            eventDelegate.Set(
                go.GetComponent<NewGuildMemberPanelItem>()
                , "CallUserInfoDetail"
                );
                trigger.onClick.Add(eventDelegate);
        }

        memberPrefabPool.Add(go);
    }

    void SetListItem()
    {
        nowItems = Global.Data.Guild.Data.joins;

        memberWrap.onInitializeItem = MemberOnInitializeItem;

        MemberSortList();
    }

    private void MemberSortList()
    {
        // Limits scrolling to the member count before clipping is reset and children are
        // reordered.
        memberWrap.SetMinMaxIndex(nowItems.Count);
        memberWrap.ResetClipping();
        memberWrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// A realIndex at or beyond the member count hides the object; Mathf.Abs turns a negative
    /// realIndex into a list index, so -2 binds nowItems[2].
    /// </summary>
    public void MemberOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (nowItems.Count > realIndex)
        {
            Join itemData =
                nowItems[Mathf.Abs(realIndex)]
                ;

            NewGuildMemberPanelItem item = go.GetComponent<NewGuildMemberPanelItem>();

            item.Init(itemData);
            go.name = itemData.nick.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the label from text keys: public and invite types add "/" and a level prefix followed
    /// by the minimum level, so a limit of 30 ends in "30"; private adds only its own text; any
    /// other type returns an empty string.
    /// </summary>
    private string SetGuildType(int type, int limit)
    {
        string content = string.Empty;

        switch (type)
        {
            case (int)GUILD_JOIN_TYPE.PUBLIC:
                content += Global.Manager.UI.Util.UIText("UI_GUILD_008"); // 누구나 가입 가능
                content += "/";
                content += Global.Manager.UI.Util.UIText("UI_Character_004"); // Lv.
                content += limit; // Lv.
                break;

            case (int)GUILD_JOIN_TYPE.INVITE:
                content += Global.Manager.UI.Util.UIText("UI_GUILD_009"); // 허가 가입 가능
                content += "/";
                content += Global.Manager.UI.Util.UIText("UI_Character_004"); // Lv.
                content += limit; // Lv.
                break;

            case (int)GUILD_JOIN_TYPE.PRIVATE:
                content += Global.Manager.UI.Util.UIText("UI_GUILD_010"); // 허가 가입 불가능(비공개 길드)
                break;
        }

        return content;
    }

    /// <summary>
    /// A member whose grade equals GUILD_GRADE_MASTER cannot withdraw while other members remain:
    /// the disabled button shows and the click handler is removed. With one member or any other
    /// grade, withdrawing is available. Errors, including a missing member entry, are logged and
    /// not rethrown.
    /// </summary>
    public void SetWithdrawBtn()
    {
        try
        {
            List<Join> members = Global.Data.Guild.Data.joins;

            item = members.Find(x => x.uuid.Equals(Global.Data.User.GuildUUID));

            if (item.grade == GUILD_GRADE_MASTER && members.Count > 1)
            {
                nodes["GOWithdrawDisableBtn"].GameObject.SetActive(true);
                nodes["GOWithdrawBtn"].GameObject.SetActive(false);
                UIEventListener.Get(nodes["GOWithdrawBtn"].GameObject).onClick = null; 
            }
            else
            {
                nodes["GOWithdrawDisableBtn"].GameObject.SetActive(false);
                nodes["GOWithdrawBtn"].GameObject.SetActive(true);
                UIEventListener.Get(nodes["GOWithdrawBtn"].GameObject).onClick = ClickWithdrawBtn; 
            }
        }
        catch (System.Exception e)
        {
            AppLogger.Error("GuildPanel.SetWithdrawBtn : {0}", e.Message);
        }
    }

    private void ClickWithdrawBtn(GameObject go)
    {
        go.GetComponent<EFUISoundPlay>().OnApply();
        // The common panel receives the user's guild along with the WITHDRAW type.
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_COMMON_PANEL, new object[] { NewGuildCommonPanel.PANEL_TYPE.WITHDRAW, Global.Data.User.Guild });
    }

    /// <summary>
    /// Relies on item as set by SetWithdrawBtn just before it in SetData; grades 1 and 2 get the
    /// active settings button, 3 and above the disabled one with no handler.
    /// </summary>
    public void SetSettingBtn()
    {
        try
        {
            if(item.grade < GUILD_GRADE_MEM_MASTER)
            {
                nodes["GOSettingBtn"].GameObject.SetActive(true);
                nodes["GOSettingDisableBtn"].GameObject.SetActive(false);
                UIEventListener.Get(nodes["GOSettingBtn"].GameObject).onClick = ClickSettingBtn; 
            }
            else
            {
                nodes["GOSettingBtn"].GameObject.SetActive(false);
                nodes["GOSettingDisableBtn"].GameObject.SetActive(true);
                UIEventListener.Get(nodes["GOSettingBtn"].GameObject).onClick = null; 
            }
        }
        catch (System.Exception e)
        {
            AppLogger.Error("GuildPanel.SetSettingBtn : {0}", e.Message);
        }
    }

    private void ClickSettingBtn(GameObject go)
    {
        go.GetComponent<EFUISoundPlay>().OnApply();
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_CREATE_PANEL, new object[] { NewGuildCreatePanel.PANEL_TYPE.EDIT });
    }
}
