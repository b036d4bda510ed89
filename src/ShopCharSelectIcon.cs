/// <summary>
/// Shows one shop icon slot as an empty lock, a Character or Helper row, or the weapon box. Each
/// Init overload caches the child nodes and sound component on first use and sets idx. The
/// non-empty ones then run SetData and SetSelectIcon. SetData opens the slot, draws the icon and
/// grade, hooks the click handler and re-locks the slot unless idx is in a fixed id list;
/// SetSelectIcon highlights the slot when idx equals the game info panel's NowIdx. Clicks on listed
/// ids play a sound and pass idx to the shop panel's SelectedCharacter.
/// </summary>
public class ShopCharSelectIcon : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Also matches the object name "9999" that ShopCharIcon uses for the weapon box.
    /// </summary>
    private const int DUMMY_WEAPON_BOX_ID = 9999;

    System.Collections.Generic.Dictionary<string, App.UI.UnityNode> nodes;
    bool isWeapon;
    int idx;
    /// <summary>
    /// strIcon is shown when the unit is owned, and closeIcon when it is not owned or is missing
    /// from UI.Data.Unit.
    /// </summary>
    string strIcon;
    string closeIcon;
    EFUISoundPlay sound;

    System.Collections.IEnumerator nowCoroutine;

    /// <summary>
    /// Empty slot: idx 0 makes SetCharInfo return at once if a click handler was hooked by an
    /// earlier bind.
    /// </summary>
    public void Init()
    {
        // Nodes are cached on the first Init of any kind because pooled objects are re-initialised
        // many times.
        if (this.nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(transform);
            this.sound = this.transform.GetComponent<EFUISoundPlay>();
        }
        // Reset because a recycled object may previously have been the weapon box.
        this.isWeapon = false;
        this.idx = 0;
        SetClose();
    }

    public void Init(Table.Sheet.Character.Item item)
    {
        if (this.nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(transform);
            this.sound = this.transform.GetComponent<EFUISoundPlay>();
        }
        this.isWeapon = false;
        this.idx = item.ID;        
        this.strIcon = Global.Manager.UI.Util.GetCharcterIcon(idx, false);
        this.closeIcon = Global.Manager.UI.Util.GetCharcterIcon(idx, true);
        SetData();
        SetSelectIcon();
    }

    public void Init(Table.Sheet.Helper.Item item)
    {
        if (this.nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(transform);
            this.sound = this.transform.GetComponent<EFUISoundPlay>();
        }
        this.isWeapon = false;
        this.idx = item.ID;  
        this.strIcon = Global.Manager.UI.Util.GetCharcterIcon(idx, false);
        this.closeIcon = Global.Manager.UI.Util.GetCharcterIcon(idx, true);
        SetData();
        SetSelectIcon();
    }

    public void InitWeaponBox()
    {
        if (this.nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(transform);
            this.sound = this.transform.GetComponent<EFUISoundPlay>();
        }
        this.isWeapon = true;
        this.idx = DUMMY_WEAPON_BOX_ID;
        SetData();
        SetSelectIcon();
    }

    /// <summary>
    /// SetOpen runs first and SetClose last, so an id in the list, such as 1001, stays open, while
    /// any other id, such as 2000, is drawn and then covered by the lock.
    /// </summary>
    void SetData()
    {
        SetOpen();

        if (this.isWeapon)
        {
            SetWeapomBoxIcon();
        }
        else
        {            
            SetIcon();
            SetGrade();
        }
        // The handler is hooked even on slots closed below; SetCharInfo filters clicks with the
        // same id list.
        SetEvent();

        if (idx != DUMMY_WEAPON_BOX_ID
            && idx != 3001
            && idx != 1001
            && idx != 1002
            && idx != 1003
            && idx != 1004
            && idx != 1005
            && idx != 1006
            && idx != 1007
            && idx != 1008
            && idx != 1009
            )
        {
            SetClose();
        }
    }

    void SetClose()
    {
        nodes["GOLockIcon"].GameObject.SetActive(true);
        nodes["GOCharIconGrp"].GameObject.SetActive(false);
        nodes["GOSelectBg"].GameObject.SetActive(false);
    }

    /// <summary>
    /// GOSelectBg is left for SelectIcon to set.
    /// </summary>
    void SetOpen()
    {
        nodes["GOLockIcon"].GameObject.SetActive(false);
        nodes["GOCharIconGrp"].GameObject.SetActive(true);
        nodes["GOBgGrp"].GameObject.SetActive(true);
    }

    void SetIcon()
    {
        nodes["GOBubble"].GameObject.SetActive(false);
        nodes["GONewIcon"].GameObject.SetActive(false);
        nodes["SPIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/New Character Icon");
        // An id missing from UI.Data.Unit is treated as not owned.
        if (Global.Manager.UI.Data.Unit.ContainsKey(idx))
        {
            if (Global.Manager.UI.Data.Unit[idx].isHave)
            {
                nodes["SPIcon"].Sprite.spriteName = strIcon;
            }
            else
            {
                nodes["SPIcon"].Sprite.spriteName = closeIcon;
            }
        }
        else
        {
            nodes["SPIcon"].Sprite.spriteName = closeIcon;
        }
    }

    void SetWeapomBoxIcon()
    {
        nodes["GOBubble"].GameObject.SetActive(false);
        nodes["GONewIcon"].GameObject.SetActive(false);
        nodes["SPIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewShopAtlas");
        nodes["SPIcon"].Sprite.spriteName = "icon_wbox_c01";
        nodes["GOGradeGrp"].GameObject.SetActive(false);
    }

    /// <summary>
    /// The grade shows only for owned units with grade 1 or more: grade 3 shows "3", and grade 0
    /// hides the group.
    /// </summary>
    public void SetGrade()
    {
        if (!Global.Manager.UI.Data.Unit.ContainsKey(idx) || !Global.Manager.UI.Data.Unit[idx].isHave)
        {
            nodes["GOGradeGrp"].GameObject.SetActive(false);
            return;
        }

        int grade = Global.Manager.UI.Data.Unit[idx].Base.Grade;
        if (grade < 1)
        {
            nodes["GOGradeGrp"].GameObject.SetActive(false);
        }
        else
        {
            nodes["GOGradeGrp"].GameObject.SetActive(true);
            nodes["LBGrade"].Label.text = grade.ToString();
        }
    }

    public void SelectIcon(bool isSelect)
    {
        if (isSelect)
        {
            nodes["GOSelectBg"].GameObject.SetActive(true);
            this.transform.localScale = new UnityEngine.Vector3(1.2f, 1.2f, 0f);
        }
        else
        {
            nodes["GOSelectBg"].GameObject.SetActive(false);
            this.transform.localScale = new UnityEngine.Vector3(1f, 1f, 0f);
        }
    }

    /// <summary>
    /// Without the game info panel, the selection state from the previous bind is kept.
    /// </summary>
    void SetSelectIcon()
    {
        if (!Global.Manager.UI.Panel.Control.ContainsKey(App.Enum.UI_PANEL.GAME_INFO_PANEL))
        {
            return;
        }

        GameInfoPanel gameInfoPanel = (GameInfoPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.GAME_INFO_PANEL];
        SelectIcon(gameInfoPanel.NowIdx == idx);
    }

    /// <summary>
    /// Assigning onClick replaces the previous delegate, so repeated Init calls do not stack
    /// handlers.
    /// </summary>
    void SetEvent()
    {
        UIEventListener.Get(this.gameObject).onClick = SetCharInfo;
    }

    void SetCharInfo(UnityEngine.GameObject go)
    {
        if (idx == 0)
        {
            return;
        }

        if (idx != DUMMY_WEAPON_BOX_ID
            && idx != 3001
            && idx != 1001
            && idx != 1002
            && idx != 1003
            && idx != 1004
            && idx != 1005
            && idx != 1006
            && idx != 1007
            && idx != 1008
            && idx != 1009
            )
        {
            return;
        }

        this.sound.OnApply();
        // Requires SHOP_PANEL in the control dictionary; the indexer throws otherwise.
        ShopPanel shopPanel = (ShopPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.SHOP_PANEL];
        // The stored coroutine is stopped only while the shop panel's NowPanel is 0.
        if (shopPanel.NowPanel == 0 && nowCoroutine != null)
        {
            StopCoroutine(this.nowCoroutine);
            this.nowCoroutine = null;
        }
        shopPanel.SelectedCharacter(idx, false);
    }

    System.Collections.IEnumerator UnActiveBubble()
    {
        while (true)
        {
            yield return new UnityEngine.WaitForSeconds(2.0f);
            nodes["GOBubble"].GameObject.SetActive(false);
            StopCoroutine(this.nowCoroutine);
            this.nowCoroutine = null;
        }
    }
}
