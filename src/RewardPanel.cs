/*
 * Shows the user's inbox as a list of post items in a wrapping grid and accepts pending messages
 * when the panel opens. Each Init binds nowItems to the user's inbox list and takes a fresh
 * timestamp that is passed to every item. The wrap content then rebinds pooled objects through
 * OnInitializeItem. SetMessageCheck sends an accept request for each message that has no items and
 * is in state 1, and InboxReq marks that message state 2 and refreshes the inbox notice on the
 * asset panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.UI;
using App.Manager;
using App.Net;
using App.Data;
using App.Enum;
using Core.Utils;
using Core.BigInt;

public class RewardPanel : TSBasePanel
{
    private Dictionary<string, UnityNode> nodes;
    private GameObject grid;
    private EFUIWrapContent wrap;
    private List<GameObject> prefabPool;

    /// <summary>
    /// Points to the user's inbox list itself, assigned in SetListItem, rather than to a copy.
    /// </summary>
    public List<InBox> nowItems;
    private DateTime now;

    public bool isFirst = true;
    public override void Init(UI_PANEL panel, object[] data)
    {
        // The base is always given REWARD_PANEL, whatever panel argument was passed in.
        base.Init(UI_PANEL.REWARD_PANEL, data);

        if(nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            grid = nodes["GOItemGrid"].GameObject;
            wrap = grid.GetComponent<EFUIWrapContent>();
            nowItems = new List<InBox>();
            prefabPool = new List<GameObject>();
            SetEvent();
        }

        // Read once per opening and passed to each PostItem, so all items share the same reference
        // time.
        now = Global.Utils.ToLocalTime();

        SetData();
        SetMessageCheck();
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseGrp"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOQuizGrp"].GameObject).onClick = ClickQuizBtn;
    }

    public void SetData()
    {
        SetList();
    }

    private void SetList()
    {
        SetListItem();

        // The pool is filled only once, with exactly five objects; with 3 messages, 3 are shown
        // and 2 are created hidden.
        if(prefabPool.Count < 1)
        {
            for(int i = 0; i < 5; i++)
            {
                if(nowItems.Count > i)
                {
                    AllcateIcon(nowItems[i]);
                }
                else
                {
                    AllcateIcon(null);
                }
            }
        }
    }

    private void SetListItem()
    {
        nowItems = Global.Data.User.InboxList;
        
        wrap.onInitializeItem = OnInitializeItem;

        SortList();
    }

    private void AllcateIcon(InBox item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Reward/PostItem", true);
        Global.Manager.UI.Util.SetChild(grid, go, -1);

        PostItem pi = go.GetComponent<PostItem>();
        if(item != null)
        {
            pi.Init(item, now);
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
            
        prefabPool.Add(go);
    }

    public void OnInitializeItem(GameObject go, int warpIndex, int realIndex)
    {
        // Indices past the end of the inbox hide the object; Mathf.Abs turns a negative realIndex
        // into a positive position.
        if(nowItems.Count > realIndex) {
            InBox item = nowItems[Mathf.Abs(realIndex)];
            PostItem pi = go.GetComponent<PostItem>();
            pi.Init(item, now);
            go.name = item.gid.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    private void SortList()
    {
        wrap.SetMinMaxIndex(nowItems.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    private void SetMessageCheck()
    {
        foreach (InBox item in nowItems)
        {
            if (item.items == null && item.state == 1)
            {
                InBoxAccept.Req req = new InBoxAccept.Req(item.gid);
                Singleton<ApiTrans>.Inst.Push(req, InboxReq);
            }
        }
    }

    void InboxReq(string result, string reply, ReqBase reqBase)
    {
        // A failed result throws here, so the item state and the notice are updated only on
        // success.
        Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
        InBoxAccept.Req temp = (InBoxAccept.Req)reqBase;
        InBox item = Global.Data.User.InboxList.Find(x => x.gid == temp.gid);
        if (item != null)
        {
            item.state = 2;
        }
        AssetPanel panel = (AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL];
        panel.SetInboxNotify();
    }

    private void ClickQuizBtn(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.QUIZ_PANEL);
    }
}
