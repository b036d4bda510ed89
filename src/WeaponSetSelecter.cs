/*
 * Shows a popup for picking one of up to three saved weapon decks and applying it. Init ends the
 * panel at once unless deck 1001 exists; otherwise it caches the child nodes and wires the
 * handlers on the first call only, hides every selector part, and places the group at the two
 * floats passed in. The open button shows one of two close buttons plus a button for each existing
 * deck 1 to 3. A deck button calls LoadDeck, which re-equips that deck's weapons, shows a short
 * message with the deck name and hides the selector again.
 */
using System.Collections;
using System.Collections.Generic;
using App.Net;
using App.UI;
using App.Enum;
using JsonFx.Json;
using UnityEngine;

public class WeaponSetSelecter : BasePanel
{
    /// <summary>
    /// Child nodes keyed by name, filled on the first Init; every later lookup assumes those names
    /// exist.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;
    public Transform wpSelectGrp;

    /// <summary>
    /// Two text keys that CRLoopDesc alternates between.
    /// </summary>
    private List<string> DeckDesc;
    public WeaponSetSelecter()
    {
        DeckDesc = new List<string>
        {
            "UI_SaveDeck_013",
            "UI_SaveDeck_014"
        };
    }
    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // Without deck 1001 the panel closes, and no nodes, handlers or position are set.
        if (!Global.Data.User.Decks.ContainsKey(1001))
        {
            EndPanel(true);
            return;
        }

        // Runs only the first time, so handlers are not reassigned when the panel is initialised
        // again.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
            this.SetWpSelectEvent();
        }

        this.SetData();
        // data[0] and data[1] must be boxed floats; unboxing a boxed double here would throw
        // InvalidCastException.
        this.SetPosition((float)data[0], (float)data[1]);
    }

    private void SetData()
    {
        nodes["GOAbleBtn"].GameObject.SetActive(false);
        nodes["GODisableBtn"].GameObject.SetActive(false);
        nodes["GOWPSelectGrp"].GameObject.SetActive(false);
    }

    private void SetActiveSelecter()
    {
        nodes["GOAbleBtn"].GameObject.SetActive(false);
        nodes["GODisableBtn"].GameObject.SetActive(false);

        // Exactly one of the two buttons ends up visible: GODisableBtn when IsAbleUseDeck(1) is
        // true, GOAbleBtn otherwise.
        if (Global.Data.User.IsAbleUseDeck(1))
        {
            nodes["GODisableBtn"].GameObject.SetActive(true);
        }
        else
        {
            nodes["GOAbleBtn"].GameObject.SetActive(true);
        }
    }

    private void SetActiveItem()
    {
        nodes["GOWPSelectGrp"].GameObject.SetActive(true);

        // itr takes the values 1, 2 and 3, matching deck keys and the GOSelect1Btn to GOSelect3Btn
        // names.
        for (int itr = 1; itr < 4; ++itr)
        {
            var goBtnName = "GOSelect" + itr + "Btn";
            var goNameLabelName = "LBSelect" + itr + "Name";

            if (Global.Data.User.Decks.ContainsKey(itr))
            {
                // Plain assignment replaces any earlier handler, so reopening never stacks extra
                // click handlers.
                UIEventListener.Get(nodes[goBtnName].GameObject).onClick = ClickWPSelectBtn;

                // An empty deck name is shown as "-".
                string name = Global.Data.User.Decks[itr].name == string.Empty ? "-" :
                    Global.Data.User.Decks[itr].name;

                nodes[goNameLabelName].Label.text = name;
                nodes[goBtnName].GameObject.SetActive(true);
            }
            else
            {
                nodes[goBtnName].GameObject.SetActive(false);
            }
        }
    }
    //--------------------------------------------------------------------------------
    // 위치설정
    //--------------------------------------------------------------------------------
    private void SetPosition(float x, float y)
    {
        // On iPhone X the x position is shifted right by the fixed offset.
        if(Global.IsIPhoneX())
            x += Global.IPhoneXOffset;

        wpSelectGrp.transform.localPosition = new Vector3(x, y, 0);
    }

    //--------------------------------------------------------------------------------
    // 무기 세트 선택 버튼 이벤트
    //--------------------------------------------------------------------------------
    private void SetWpSelectEvent()
    {
        UIEventListener.Get(nodes["GOWPSelectOpenBtn"].GameObject).onClick = ClickWPSelectOpen;
        UIEventListener.Get(nodes["GOAbleBtn"].GameObject).onClick =  ClickCloseSelecterBtn;
        UIEventListener.Get(nodes["GODisableBtn"].GameObject).onClick =  ClickCloseSelecterBtn;
    }

    //--------------------------------------------------------------------------------
    // 무기 세트 선택 버튼 이벤트 처리
    //--------------------------------------------------------------------------------
    private void ClickWPSelectOpen(GameObject go)
    {
        SetActiveSelecter();
        SetActiveItem();
    }

    private void ClickCloseSelecterBtn(GameObject go)
    {
        nodes["GOAbleBtn"].GameObject.SetActive(false);
        nodes["GODisableBtn"].GameObject.SetActive(false);
        nodes["GOWPSelectGrp"].GameObject.SetActive(false);
    }

    private void LoadDeck(int idx)
    {
        Deck deck = Global.Data.User.Decks[idx];

        // 선택했던 무기를 다시 선택함.
        foreach (var part in deck.items)
        {
            // Each item key is converted to an int to pick the unit whose weapon is set.
            Global.Manager.UI.Data.Unit[System.Convert.ToInt32(part.Key)].Base.SetWeapon(part.Value);

            // 외형 변경
            Global.Manager.UI.Panel.UnselectWeapon(part.Value);
            Global.Manager.UI.Panel.EquipWeapon(part.Value);
        }

        string name = deck.name == string.Empty ? "-" :
            deck.name;

        // The deck name, or "-", fills the placeholder in the UI_SaveDeck_011 text.
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SHORT_TIME_PANEL, new object[] {string.Format(
            Global.Manager.UI.Util.UIText("UI_SaveDeck_011"), name)});
        
        // Passes null because the close handler ignores its argument.
        this.ClickCloseSelecterBtn(null);
    }

    private void ClickWPSelectBtn(GameObject go)
    {
        // The clicked object's name picks the deck; any other name does nothing.
        switch (go.name)
        {
            case "GOSelect1Btn":
                this.LoadDeck(1);
                break;
            case "GOSelect2Btn":
                this.LoadDeck(2);
                break;
            case "GOSelect3Btn":
                this.LoadDeck(3);
                break;
        }
    }

    IEnumerator CRLoopDesc()
    {
        int itr = 0;
        while (true)
        {
            nodes["LBDeckDesc"].Label.text =
                Global.Manager.UI.Util.UIText(DeckDesc[(itr++) % 2]);

            // The loop has no exit, so it changes the text every 1.5 seconds until the coroutine
            // is stopped.
            yield return new WaitForSeconds(1.5f);
        }
    }
}
