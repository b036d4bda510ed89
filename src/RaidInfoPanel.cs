/*
 * Shows the raid help text one page at a time, with the next button cycling through four localized
 * keys. The current page index persists across Init calls because only NextDesc changes it.
 */
using Core.Utils;
using System.Collections.Generic;
using UnityEngine;

public class RaidInfoPanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    private List<string> transDesc;
    private int transInfoDesc;

    public RaidInfoPanel()
    {
        transDesc = new List<string>()
        {
            "UI_RAID_31",
            "UI_RAID_32",
            "UI_RAID_33",
            "UI_RAID_34"
        };
    }
    
    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }

        SetData();
        SetClickEvent();
    }


    private void SetData()
    {
        SetTransDesc();
    }


    public void NextDesc()
    {
        // Wraps around after the last key, so pressing next on the fourth page returns to the
        // first.
        if (++transInfoDesc >= transDesc.Count) transInfoDesc = 0;
        SetTransDesc();
    }


    private void SetTransDesc()
    {
        var descType = transDesc[transInfoDesc];
        var descText = Global.Manager.UI.Util.UIText(descType);
        
        // Only this key's text is a format string, and it is filled with the character entry time
        // constant.
        if (descType == "UI_RAID_32")
        {
            descText = string.Format(descText, Singleton<TableConst>.Instance.Raid_Char_Enter_Time);
        }
        
        nodes["LBInfoContent"].Label.text = descText;
    }


    private void SetRaidTokenInfo()
    {
        nodes["LBAddTicket"].Label.text = "2";
        nodes["LBPvPTicketTimer"].Label.text = "12:00";
    }
    
    
    private void SetClickEvent()
    {
        // Handlers are cleared first so reopening the panel does not register duplicates.
        nodes["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickCloseBtn);
        
        nodes["GOInfoContentNextBtnGrp"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOInfoContentNextBtnGrp"].GameObject.GetComponent<UIButton>().onClick, NextDesc);
    } 
   
    
    private void OnClickCloseBtn()
    {
        EndPanel();
    }
}
