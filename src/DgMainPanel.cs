/*
 * Runs the dungeon battle HUD. Init builds the panel's node lookup, close handler and speed button
 * once, shows the quit and timer groups, and starts a coroutine that refreshes the remaining-time
 * label every 0.1 seconds. It then fills the party row and the account labels. The party row lives
 * in prefabs: a fixed set of DgCharItem slots that later Init calls reuse, plus a helper item
 * appended each time SetCharItem runs. DeadPC finds items by the GameObject name SetCharItem gives
 * them, and DungeonMonsterInfo collects per-index counts that ClickMonsterInfo turns into the
 * monster info text.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Core.Utils;
using App.UI;


public class DgMainPanel : BasePanel {

    Dictionary<string, UnityNode> nodes;
    private List<GameObject> prefabs;
    /// <summary>
    /// Kills per monster index. DungeonMonsterInfo adds keys here and to monsterInfo together, so
    /// the two dictionaries hold the same keys.
    /// </summary>
    private Dictionary<int, int> monsterCount = new Dictionary<int, int>();
    private Dictionary<int, string> monsterInfo = new Dictionary<int, string>();
    private GameObject gameSpd;
    public GameObject StageDpGrp;
    public GameObject leftAnchorPivotObject;

    public DgMainPanel()
    {

    }
    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // prefabs also acts as a first-run flag. Node lookup, the click handler and the speed
        // button are created only once, so a repeated Init neither registers the handler twice nor
        // instantiates another speed button.
        if (prefabs == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            prefabs = new List<GameObject>();
            SetEvent();
            SetBasePrefab();
        }
        // iPad 에서 Left-side 가 너무 잘림
        SetScreenResolution(leftAnchorPivotObject);
        nodes["GOQuitBtnGrp"].GameObject.SetActive(true);
        nodes["GOTimerGrp"].GameObject.SetActive(true);

        // Registers the timer coroutine under a fixed name. The shown code does not say what a
        // second registration under that name does.
        Global.Manager.UI.Panel.CoroutineManager.Add("DgMainPanel_Timer", CRDgPanelTimer());

        nodes["GOMonsterInfoBtn"].GameObject.SetActive(false);
        nodes["GOMonsterInfo"].GameObject.SetActive(false);

        SetData();
    }
    protected override void SetBasePrefab()
    {
        base.SetBasePrefab();

        var gameSpdParent = nodes["GOGameSpdGrp"].transform;
        gameSpd = Global.Manager.Resource.LoadUiResource("UI/Button/GameSpd");
        Global.Manager.UI.Util.SetChild(gameSpdParent.gameObject, gameSpd);
    }
    /// <summary>
    /// Matches on GameObject names, which SetCharItem sets to the unit index. For example, idx 12
    /// matches the item named "12". Every matching item gets DeadPc, including the helper when its
    /// index matches.
    /// </summary>
    public void DeadPC(int idx)
    {
        var nTotalCount = prefabs.Count;
        for (var i = 0; i < nTotalCount; i++)
        {
            GameObject go = prefabs[i];

            if (go.name == idx.ToString())
            {
                DgCharItem tempItem = go.GetComponents<DgCharItem>()[0];
                tempItem.DeadPc();
            }
        }
    }

    public void UpdateGameSpdIcon()
    {
        gameSpd.GetComponent<GameSpdBtn>().ResetGameSpeed();
    }
    private void SetData()
    {
        SetCharItem();
        SetAccountInfo();
        UpdateGameSpdIcon();
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOQuitBtnGrp"].GameObject).onClick = ClickCloseBtn;
    }

    private void SetAccountInfo()
    {
        nodes["SPAccountIcon"].Sprite.spriteName = Global.Manager.UI.Data.GetAccountIcon();
        nodes["LBPartyLv"].Label.text = Global.Data.User.PartyLv.ToString();
        nodes["LBDgLevel"].Label.text = "Lv " + Global.Manager.UI.Data.Dungeon.dungeon.NowLevel;
    }

    public void ClickMonsterInfo(GameObject go)
    {
        if(nodes["GOMonsterInfo"].GameObject.activeSelf == false)
        {
            // Builds one block per monster: the stored text, then the count, then a blank line.
            // For example, text "Slime x" with count 3 gives "Slime x3\n\n". Blocks follow the
            // dictionary's enumeration order.
            string str = string.Empty;
            string temp = string.Empty;
            int count;
            foreach (var index in monsterInfo)
            {
                // This indexer throws if a key is in monsterInfo but not in monsterCount.
                // DungeonMonsterInfo adds both together, which prevents that.
                count = monsterCount[index.Key];
                temp = index.Value + count.ToString();
                str = str + temp + "\n\n";
            }

            nodes["GOMonsterInfo"].GameObject.SetActive(true);
            nodes["LBMonsterInfo"].transform.GetComponent<UILabel>().text = str;
        }
        else
        {
            nodes["GOMonsterInfo"].GameObject.SetActive(false);
        }

    }

    /// <summary>
    /// The first report for an index stores its text with count 1. Later reports only raise the
    /// count, so a different str for a known index is dropped.
    /// </summary>
    public void DungeonMonsterInfo(int nIndex, string str)
    {
        if(monsterCount.ContainsKey(nIndex))
            monsterCount[nIndex]++;
        else
        {
            monsterCount.Add(nIndex, 1);
            monsterInfo.Add(nIndex, str);
        }
    }
    private void SetCharItem()
    {
        // Slot items are created only when the list is empty, Char_Slot_Dungeon of them. Later
        // calls relabel and reuse the same slots.
        if (prefabs.Count < 1)
        {
            for (int i = 0; i < TableConst.Instance.Char_Slot_Dungeon; i++)
            {
                GameObject go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgCharItem");
                Global.Manager.UI.Util.SetChild(nodes["GOPartyGrp"].GameObject, go);
                prefabs.Add(go);
            }
        }
        
        // Party slots follow the sorted inventory's order, not the order of Joins.
        var findResult = Global.Manager.UI.Data.SortedCharInven.GetEnumerator();
        var party = Global.Data.User.Dungeons[Global.Data.User.CurrentDungeon].Joins;

        var index = 0;

        while (findResult.MoveNext())
        {
            int idx = findResult.Current;
            var charIdx = party.Find(x => x == idx);
            // List<int>.Find returns 0 when no element matches, so 0 here means the unit is not in
            // the party. A unit index of 0 can therefore never join.
            if (charIdx != 0)
            {
                var joinChar = prefabs[index].GetComponent<DgCharItem>();
                joinChar.Init(Global.Manager.UI.Data.Unit[idx]);
                prefabs[index].name = idx.ToString();
                prefabs[index].SetActive(true);
                index++;
            }
        }


        //참여 캐릭 넣고 사용안한 자리 비활성화 
        for (int i = index; i < prefabs.Count; i++)
        {
            // Hides slots past the party size, so items left over from an earlier, larger party
            // stay hidden.
            prefabs[i].SetActive(false);
        }

        // If several units have isHelper set, the last one enumerated wins. If none has it, helper
        // stays null and the item is named "0".
        int helperIdx = 0;
        Unit helper = null;

        var findHelper = Global.Manager.UI.Data.Unit.GetEnumerator();
        while (findHelper.MoveNext())
        {
            var findHelperResult = findHelper.Current.Value;
            if (findHelperResult.isHelper)
            {
                helperIdx = findHelper.Current.Key;
                helper = findHelperResult;
            }
        }

        // A fresh helper item is loaded and appended on every call, after the slots, so it always
        // sits at the end of prefabs.
        var helperObj = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgCharItem");
        DgCharItem joinHelper = helperObj.GetComponent<DgCharItem>();
        joinHelper.Init(helper);
        helperObj.name = helperIdx.ToString();
        helperObj.SetActive(true);

        Global.Manager.UI.Util.SetChild(nodes["GOPartyGrp"].GameObject, helperObj);

        prefabs.Add(helperObj);
        // Lays out the grid again once all slots and the helper are parented and activated.
        nodes["GOPartyGrp"].Grid.Reposition();
    }

    /// <summary>
    /// Creates one party item for the unit, names it by index like SetCharItem does, and appends it
    /// to prefabs.
    /// </summary>
    private void AllocateItem(int idx)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgCharItem");
        Global.Manager.UI.Util.SetChild(nodes["GOPartyGrp"].GameObject, go);

        var dgPrefab = go.GetComponent<DgCharItem>();
        dgPrefab.Init(Global.Manager.UI.Data.Unit[idx]);
        go.name = idx.ToString();

        prefabs.Add(go);
    }

    private void SetTimer()
    {
        // The cast to long drops the fractional seconds of RemainTime before formatting.
        nodes["LBTimer"].Label.text = Global.Manager.UI.Util.ConvetSecToTimeString(
            (long)Global.Manager.Battle.Dungeon.RemainTime);
    }

    public override void ClickCloseBtn(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_QUIT_PANEL);
    }
    /// <summary>
    /// Runs until the coroutine is stopped. Each tick's exception is logged and the loop continues,
    /// so a failed lookup does not end the timer. nodes is rebuilt if a tick runs before Init has
    /// set it.
    /// </summary>
    private IEnumerator CRDgPanelTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            try
            {
                if (nodes == null)
                {
                    nodes = Global.Manager.UI.Util.GetAllChild(transform);
                }
                SetTimer();
            }
            catch (System.Exception e)
            {
                AppLogger.OnException(e);
            }
        }
    }

    /// <summary>
    /// Shows or hides the quit button group, for example while a tutorial runs.
    /// </summary>
    public void DungeonNoramlTutorialCloseButton(bool bIsVisible)
    {
        nodes["GOQuitBtnGrp"].GameObject.SetActive(bIsVisible);
    }
}
