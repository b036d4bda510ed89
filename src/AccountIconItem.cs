/*
 * Shows one account-level entry as an icon plus a hidden text bubble. Init looks up the child
 * nodes by name on its first call and hides the whole object for a null item. Otherwise it stores
 * the item and fills both the bubble text and the icon, and callers toggle the bubble afterwards
 * through SetActiveBubble.
 */
using UnityEngine;
using App;
using App.UI;
using Table;
using System.Collections.Generic;


public class AccountIconItem : MonoBehaviour
{
    private Table.Sheet.AccountLv.Item item;
    private Dictionary<string, App.UI.UnityNode> nodes;

    public void Init(Table.Sheet.AccountLv.Item item)
    {
        // The node lookup is built once and reused, so Init can be called again with another level
        // without walking the hierarchy again.
        if (nodes == null)
            nodes = Global.Manager.UI.Util.GetAllChild(transform);

        if (item == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        this.item = item;

        SetData();
    }

    private void SetData()
    {
        SetBubble();
        SetIcon();

        SetActiveBubble(false);
    }

    private void SetBubble()
    {
        UILabel label = nodes["LBAccountLvl"].Label;

        nodes["GOBubble"].GameObject.SetActive(false);

        label.text = Global.Manager.UI.Util.UIText("UI_ETC_001") + " : " + item.AccountLevel + "\n";
        // Rates are stored as fractions and shown as percentages, so a Soul_Increase of 0.5 is
        // written as 50%.
        label.text += Global.Manager.UI.Util.UIText("UI_ETC_117") + " " + (item.Soul_Increase * 100) + "%\n";
        label.text += Global.Manager.UI.Util.UIText("UI_ETC_118") + " " + (item.Armsbox_Desc * 100) + "%";
        // The level-cap line is appended only when this item actually raises the cap.
        if(item.Char_Lv_Max > 0)
        {
            label.text += "\n" + Global.Manager.UI.Util.UIText("UI_StatName_033") + " : + " + (item.Char_Lv_Max);
        }
    }

    private void SetIcon()
    {
        nodes["SPIcon"].Sprite.spriteName = item.IconName;

        // A level above the user's party level counts as not yet reached: alpha 100 of 255 dims
        // the icon and the background is hidden.
        if (item.AccountLevel > Global.Data.User.PartyLv)
        {
            nodes["SPIcon"].Sprite.color = new Color32(255, 255, 255, 100);
            nodes["SPBg"].GameObject.SetActive(false);
        }
        else
        {
            nodes["SPIcon"].Sprite.color = new Color32(255, 255, 255, 255);
            nodes["SPBg"].GameObject.SetActive(true);
        }
        
    }

    public void SetActiveBubble(bool isActive)
    {
        nodes["GOBubble"].GameObject.SetActive(isActive);
    }
}
