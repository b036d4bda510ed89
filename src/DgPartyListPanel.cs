/*
 * Runs the dungeon party setup panel: party slots, the selectable character list, dungeon name and
 * level labels, and the party's current stats set against the recommended ones. Init takes the
 * auto-join id list as data[0] and copies the dungeon's joined ids, minus those, into
 * dungeonJoinTemp. Slots are then filled in SortedCharInven order. The first open builds every
 * list and slot object; later opens reuse them and only reset them. ResetParty writes
 * dungeonJoinTemp back into dungeon.Joins, which DgPartySelecterItem also edits. Closing or hiding
 * the main group confirms the party through the parent party panel and DungeonJoin.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Core;
using Core.Utils;
using App;
using App.UI;
using App.Enum;
using Table;
using Net = App.Net;

public class DgPartyListPanel : TSBasePanel
{
	/// <summary>
	/// Holds one character's ATK, DEF and max HP, computed once and cached in pcAbilityGrp so that
	/// SetNowAbility can total the party without recomputing them.
	/// </summary>
	public class PC_ABILITY
	{
		public Core.BigInt.BigInteger ATK;
		public Core.BigInt.BigInteger DEF;
		public Core.BigInt.BigInteger HP;
	}

	UIGrid partyGrid;
	UIGrid charListGrid;
	GameObject PenguinSlot;
    public List<DgPartyItem> partyCharObjList;
    public List<DgPartyListItem> invenCharObjList;
    public DgPartyItem penguinPartyItem;
	/// <summary>
	/// Node lookup by child name; it stays null until the first Init, and Init uses that to choose
	/// between building everything and resetting it.
	/// </summary>
	Dictionary<string, UnityNode> nodesGrp;
    Net.Dungeon dungeon;
    Table.Sheet.DungeonBasicData.Item dungeonTable;
	/// <summary>
	/// The dungeon's joined ids with every auto-join id removed; it is rebuilt on each Init and
	/// drives slot filling and the party count.
	/// </summary>
	public List<int> dungeonJoinTemp;
    public List<int> dungeonAutoJoin;
    /// <summary>
    /// Also bounds the "GOAddCharBtn0".."GOAddCharBtn4" lookups in SetObject, so the prefab must
    /// have at least that many add buttons.
    /// </summary>
    const int MAX_DUNGEON_PARTY_CHAR = 5;
    public GameObject goPartyAddBtnGrp;
    /// <summary>
    /// When true, the level labels show one level below MaxLevel, and the ability group is hidden.
    /// </summary>
    bool bShowToppanel = false;
    bool bIsTutorial = false;
    bool bIsMainGrp = false;
    /// <summary>
    /// Keyed by character table id; entries are only added, never refreshed, so values from the
    /// first computation are reused on later opens.
    /// </summary>
    Dictionary<int, PC_ABILITY> pcAbilityGrp;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // These assignments must come before CreateDungeonJoinTemp, which reads both
        // dungeonAutoJoin and dungeon.Joins.
        this.dungeonAutoJoin = (List<int>)data[0];

        this.dungeon = Global.Data.User.Dungeons[Global.Data.User.CurrentDungeon];

        CreateDungeonJoinTemp();
		if (nodesGrp == null)
		{
            partyCharObjList = new List<DgPartyItem>();
            invenCharObjList = new List<DgPartyListItem>();
            // pcAbilityGrp must exist before SetData, whose SetPCAbility fills it.
            pcAbilityGrp = new Dictionary<int, PC_ABILITY>();

			SetObject ();
			SetCharList ();
		}
		else
		{
			// On reopen the list items already exist under charListGrid, so each one is only reset
			// rather than loaded again.
			ResetCharList ();
		}

		SetData ();
		SetPartyCount ();
		SetDungeonInfoText ();

        SetPartyList();

        nodesGrp["GOPartyListGrp"].GameObject.SetActive(true);
        nodesGrp["GOAbilityGrp"].GameObject.SetActive(true);

        // Every open starts with the main group hidden and the party list view shown.
        ShowMainGrp(false);
	}

	void SetObject()
	{
		nodesGrp = Global.Manager.UI.Util.GetAllChild(transform);

        // Keyed by the current dungeon, and cached only on the first Init; name and thumbnail
        // labels therefore keep that dungeon's entry.
        dungeonTable = Core.Utils.Singleton<Table.Manager>.Inst.Data.pDungeonBasicData.Items[Global.Data.User.CurrentDungeon];

		partyGrid = nodesGrp["GOPartyItemGrid"].GameObject.GetComponent<UIGrid>();
		charListGrid = nodesGrp["GOCharGrid"].GameObject.GetComponent<UIGrid>();

        PenguinSlot = nodesGrp["GOPenguinSlot"].GameObject;

        nodesGrp["SPPartyListDungeonImg"].Sprite.spriteName = dungeonTable.DungeonThumbnail;
        nodesGrp["SPMainDungeonImg"].Sprite.spriteName = dungeonTable.DungeonThumbnail;

		// The close button routes to the overridden ClickCloseBtn, which confirms the party
		// instead of just closing.
		UIEventListener.Get (nodesGrp ["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;

        for (int i = 0; i < MAX_DUNGEON_PARTY_CHAR; ++i)
        {
            UIEventListener.Get(nodesGrp["GOAddCharBtn" + i].GameObject).onClick = ClickPartySet;
        }
	}
    
	void SetData()
    {
        // Order matters: SetNowAbility looks up each joined id in pcAbilityGrp, so the cache must
        // be filled first.
        SetPCAbility();
        SetNowAbility();
        SetDungeonRecommendAbility();
    }

    void SetDungeonInfoText()
    {
        int level = dungeon.MaxLevel;
        // Example: MaxLevel 7 with the top panel shown gives "Lv.7" minus one, "Lv.6"; MaxLevel 1
        // stays "Lv.1", so the label never drops to zero.
        if(bShowToppanel && level != 1)
        {
            level -= 1;
        }

		nodesGrp ["LBDgPartyName"].Label.text = dungeonTable.DungeonName;
		nodesGrp ["LBDgPartyLevel"].Label.text = "Lv." + level;

        nodesGrp["LBMainDgName"].Label.text = dungeonTable.DungeonName;
        nodesGrp["LBMainDgLevel"].Label.text = "Lv." + level;
    }

    public void SetAutoDungeonSetUp(bool bIsShow)
    {
        bShowToppanel = bIsShow;

        SetDungeonInfoText();

        nodesGrp["GOAbilityGrp"].GameObject.SetActive(!bShowToppanel);
    }

    void CreateDungeonJoinTemp()
    {
        if (dungeonJoinTemp == null)
        {
            dungeonJoinTemp = new List<int>();
        }
        else
        {
            dungeonJoinTemp.Clear();
        }

        // Example: Joins [1001, 1003, 1005] with auto-join [1003] gives [1001, 1005]; order
        // follows Joins, and duplicates would be kept.
        for (int i = 0; i < dungeon.Joins.Count; ++i)
        {
            if(dungeonAutoJoin.Contains(dungeon.Joins[i]))
            {
                continue;
            }
            dungeonJoinTemp.Add(dungeon.Joins[i]);
        }
    }

    /// <summary>
    /// Empties every slot, then refills it from dungeonJoinTemp in SortedCharInven order; it
    /// finally replaces dungeon.Joins with that list, so auto-join ids drop out of the saved party.
    /// </summary>
    public void ResetParty()
    {
        SetPartyCount();

        for(int i = 0; i < partyCharObjList.Count; ++i)
        {
            var partyitem = partyCharObjList[i];
            partyitem.Init(0);
        }

		int index = 0;
        var characterList = Global.Manager.UI.Data.SortedCharInven;
        foreach (int id in characterList)
        {
            // Stops once every temp id has a slot; ids missing from SortedCharInven are never
            // placed.
            if(index >= dungeonJoinTemp.Count)
            {
                break;
            }

            if (dungeonJoinTemp.Contains(id))
            {
                var partyitem = partyCharObjList[index];
                partyitem.Init(id);

                index++;
            }
        }

        partyGrid.Reposition();
        
        // Writing back happens after the slots are filled, and before SetNowAbility, which
        // averages over dungeon.Joins.
        dungeon.Joins.Clear();
        for (int i = 0; i < dungeonJoinTemp.Count; ++i)
        {
            dungeon.Joins.Add(dungeonJoinTemp[i]);
        }

        SetNowAbility();
    }

    /// <summary>
    /// Only resets existing list items; no items are added or removed, so the character list stays
    /// as built on the first open.
    /// </summary>
    void ResetCharList()
    {
        int count = this.invenCharObjList.Count;

        for(int i = 0; i < count; ++i)
        {
            this.invenCharObjList[i].ResetListItem();
        }
    }

	void SetCharList()
	{
        this.invenCharObjList.Clear();

		Dictionary<int, Table.Sheet.Character.Item>.Enumerator iter = Singleton<Table.Manager>.Inst.Data.pCharacter.Items.GetEnumerator ();
		while (iter.MoveNext ()) 
		{
			Table.Sheet.Character.Item item = iter.Current.Value;
			int id = item.ID;

            // Only table ids listed in these cases get a list row; every other character table
            // entry is skipped.
            switch (id)
            {
                case 3001:
                case 1001:
                case 1002:
                case 1003:
                case 1004:
                case 1005:
                case 1006:
                case 1007:
                case 1008:
                case 1009:
                    
					// Each row is its own loaded instance, added under the grid with its local
					// transform reset so that the grid can lay it out.
					GameObject go = Global.Manager.Resource.LoadUiResource ("UI/Dungeon/DGPartyListItem", true);
					GameObject char_go = NGUITools.AddChild (charListGrid.gameObject, go);
					char_go.transform.localPosition = Vector3.zero;
					char_go.transform.localRotation = Quaternion.identity;
					char_go.transform.localScale = Vector3.one;

					DgPartyListItem listItem = char_go.GetComponent<DgPartyListItem>();
                    listItem.Init (id);

                    this.invenCharObjList.Add(listItem);
                    
					break;
            }
		}

		// One extra row for the user's helper character always goes last, after the table-driven
		// rows.
		GameObject penguinItem = Global.Manager.Resource.LoadUiResource ("UI/Dungeon/DGPartyListItem", true);
		Global.Manager.UI.Util.SetChild (charListGrid.gameObject, penguinItem);
		DgPartyListItem penguinListItem = penguinItem.GetComponent<DgPartyListItem> ();
		penguinListItem.Init (Global.Data.User.Helper.Idx);

        this.invenCharObjList.Add(penguinListItem);

		charListGrid.Reposition ();
	}

    /// <summary>
    /// The first call builds the slots and the helper slot; any later call, including every reopen,
    /// goes to ResetParty instead.
    /// </summary>
    void SetPartyList()
    {
        if(partyCharObjList.Count > 0)
        {
			this.ResetParty();
            return;
        }
            
        // The slot count comes from the table constant, not from MAX_DUNGEON_PARTY_CHAR.
        int cnt = (int)Singleton<TableConst>.Instance.Char_Slot_Dungeon;
        for (int i = 0; i < cnt; ++i) 
		{
			GameObject go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgNewPartyItem", true);
			GameObject item_go = NGUITools.AddChild (partyGrid.gameObject, go);
			item_go.transform.localPosition = Vector3.zero;
			item_go.transform.localRotation = Quaternion.identity;
			item_go.transform.localScale = Vector3.one;

            // DgPartyItem is created with new and bound to the loaded transform, not taken from
            // the object as a component.
            DgPartyItem item = new DgPartyItem();
            // Each slot starts empty (id 0) and is filled by the loop below.
            item.Init(0, item_go.transform);

            partyCharObjList.Add(item);
		}

		int index = 0;
        var characterList = Global.Manager.UI.Data.SortedCharInven;
        foreach (int id in characterList)
        {
            if(index >= dungeonJoinTemp.Count)
            {
                break;
            }

            if (dungeonJoinTemp.Contains(id))
            {
                var partyitem = partyCharObjList[index];
                partyitem.Init(id);

                index++;
            }
        }

        partyGrid.Reposition();

		// The helper gets its own slot under PenguinSlot, outside partyGrid and outside the
		// dungeonJoinTemp count.
		GameObject pengGo = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgNewPartyItem", true);
		Global.Manager.UI.Util.SetChild(PenguinSlot, pengGo);

        penguinPartyItem = new DgPartyItem();
        penguinPartyItem.Init(Global.Data.User.Helper.Idx, pengGo.transform);
    }
        
    void SetPartyCount()
    {
		int max = (int)Singleton<TableConst>.Instance.Char_Slot_Dungeon;
        int current = dungeonJoinTemp.Count;

        // Example: 3 joined ids with a slot constant of 5 give "<UI_ETC_146 text> : 3 / 5" on both
        // the main and the list labels.
        string countText = current.ToString() + " / " + max.ToString();
        string text = Global.Manager.UI.Util.UIText("UI_ETC_146") + " : " + countText;
        
        nodesGrp["LBMainPartyCapacity"].Label.text = text;
        nodesGrp["LBListPartyCapacity"].Label.text = text;
	}

    /// <summary>
    /// Overrides the base close: hides the main group and confirms the party; the base close
    /// handler is not called here.
    /// </summary>
    public override void ClickCloseBtn(GameObject go)
    {
        this.ShowMainGrp(false);

        this.OnClickConfirmBtn();
    }

    public void OnClickConfirmBtn()
	{
		// The parent party panel is reset only if LoadPanel returns an object;
		// DungeonJoin.CreateCharacter runs in both cases.
		GameObject parent_go = Global.Manager.UI.Panel.LoadPanel (UI_PANEL.DUNGEON_PARTY_PANEL);

		if (parent_go) 
		{
			DgPartyPanel panel = parent_go.GetComponent<DgPartyPanel> ();
			panel.ResetDgParty ();
		}

        DungeonJoin.Inst.CreateCharacter();

        // The tutorial only moves to DUNGEON_START once a party member exists.
        if(bIsTutorial &&
           this.dungeon.Joins.Count > 0)
        {
            bIsTutorial = false;

            Global.Manager.UI.Panel.TutorialNextScene((int)Table.DungeonTutorial.DUNGEON_START, true);
        }
	}

    void ClickPartySet(GameObject go)
    {
        // The slot index is the button's sibling position under goPartyAddBtnGrp, found by
        // matching the clicked object's name.
        int slotIndex = goPartyAddBtnGrp.transform.Find(go.transform.gameObject.name).GetSiblingIndex();

        if(slotIndex < 0 || 
           slotIndex > MAX_DUNGEON_PARTY_CHAR)
        {
            return;
        }

        this.ShowMainGrp(true);

        if(bIsTutorial)
        {
            bIsTutorial = false;
            // Hides the tutorial pointer on the first add button and moves the tutorial on to
            // character selection.
            nodesGrp["GOAddCharBtn0"].transform.Find("TutorialPartyClick").gameObject.SetActive(false);
            Global.Manager.UI.Panel.TutorialNextScene((int)Table.DungeonTutorial.SELECT_CHARACTER, true);
        }
    }

    /// <summary>
    /// The main group and its title are shown together, while the dungeon-name group and party
    /// background take the opposite state.
    /// </summary>
    void ShowMainGrp(bool bIsShow)
    {
        bIsMainGrp = bIsShow;

        nodesGrp["GOMainGrp"].GameObject.SetActive(bIsShow);
        nodesGrp["GOMainTitle"].GameObject.SetActive(bIsShow);

        nodesGrp["GODgNameGrp"].GameObject.SetActive(!bIsShow);
        nodesGrp["SPPartyGrpBG"].GameObject.SetActive(!bIsShow);
    }

    /// <summary>
    /// If the party already has members, this jumps straight to DUNGEON_START; otherwise it arms
    /// the tutorial and shows goAttach on the first add button.
    /// </summary>
    public void AttachPartyClickTutorial(GameObject goAttach)
    {
        if(this.dungeon.Joins.Count > 0)
        {
            Global.Manager.UI.Panel.TutorialNextScene((int)Table.DungeonTutorial.DUNGEON_START, true);
            return;
        }

        bIsTutorial = true;

        Global.Manager.UI.Util.SetChild(nodesGrp["GOAddCharBtn0"].transform.Find("TutorialPartyClick").gameObject, goAttach);
        nodesGrp["GOAddCharBtn0"].transform.Find("TutorialPartyClick").gameObject.SetActive(true);
    }

    public void ChangeTutorial(GameObject goAttach)
    {
        // Treats the party as full when every owned character has joined or the slot cap is
        // reached, and then skips to DUNGEON_START.
        if(dungeon.Joins.Count == Global.Data.User.CharacterInven.Count ||
           dungeon.Joins.Count == Singleton<TableConst>.Instance.Char_Slot_Dungeon)
        {
            bIsTutorial = false;
            Global.Manager.UI.Panel.TutorialNextScene((int)Table.DungeonTutorial.DUNGEON_START, true);
            return;
        }

        var table = Singleton<Table.Manager>.Inst.Data.pCharacter;
        // Looks for the first table character not yet joined whose list row accepts the
        // attachment; it returns as soon as one row accepts it.
        foreach(var item in table.Items)
        {
            int id = item.Value.ID;

            if (!dungeon.Joins.Contains(id))
            {
                bool bIsAttach = false;

                for(int i = 0; i < invenCharObjList.Count; ++i)
                {
                    bIsAttach = invenCharObjList[i].GetComponent<DgPartyListItem>().AttachDungeonClickChar(goAttach, id);

                    if(bIsAttach)
                    {
                        return;
                    }
                }
            }
        }


    }

    public bool IsShowMainGrp()
    {
        return this.bIsMainGrp;
    }

    /// <summary>
    /// Hiding through this path also confirms the party, the same as the close button.
    /// </summary>
    public void SetShowMainGrp(bool bIsShow)
    {
        ShowMainGrp(bIsShow);

        if(!bIsShow)
        {
            this.OnClickConfirmBtn();
        }
    }

    void SetPCAbility()
    {
        Dictionary<string, App.Net.Character>.Enumerator iter = Global.Data.User.CharacterInven.GetEnumerator();

        while (iter.MoveNext())
        {
            // Each inventory character's idx is resolved to its table entry, and the cache is
            // keyed by that entry's ID.
            Table.Sheet.Character.Item item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCharacter.Items[iter.Current.Value.idx];
            int charId = item.ID;

            if (charId == 3001)
            {
                continue;
            }

            if(pcAbilityGrp.ContainsKey(charId))
            {
                continue;
            }

            App.Data.PC tagPc = Global.Data.User.CharacterInven[charId].Tag;
            
			PC_ABILITY newSkillInfo = new PC_ABILITY();
            // Stats come from the battle calculator, with the fixed arguments 1 and 0 passed for
            // each of ATK, DEF and HP.
            newSkillInfo.ATK = Global.Manager.Battle.Now.ATK(tagPc, 1, 0);
			newSkillInfo.DEF = Global.Manager.Battle.Now.DEF(tagPc, 1, 0);
			newSkillInfo.HP = Global.Manager.Battle.Now.MaxHP(tagPc, 1, 0);
			pcAbilityGrp.Add(charId, newSkillInfo);
        }
    }

    void SetDungeonRecommendAbility()
    {
		// The recommended values are taken for the dungeon's level set at MaxLevel.
		Table.Sheet.DungeonLevelInfo.Item dungeonLvInfo = Core.Utils.Singleton<Table.Manager>.Inst.GenData.DungeonLevelMapInfo.Find(dungeonTable.DungeonLevelSetID, dungeon.MaxLevel);

		nodesGrp["LBRecommendAtk"].GameObject.GetComponent<UILabel>().text = dungeonLvInfo.Recommend_ATK.ToDisplay();
		nodesGrp["LBRecommendDef"].GameObject.GetComponent<UILabel>().text = dungeonLvInfo.Recommend_DEF.ToDisplay();
		nodesGrp["LBRecommendHp"].GameObject.GetComponent<UILabel>().text = dungeonLvInfo.Recommend_HP.ToDisplay();
    }

    void SetNowAbility()
    {
		Core.BigInt.BigInteger atk = new Core.BigInt.BigInteger ();
		Core.BigInt.BigInteger def = new Core.BigInt.BigInteger ();
		Core.BigInt.BigInteger hp = new Core.BigInt.BigInteger ();

		atk = 0;
		def = 0;
		hp = 0;

        // An empty party shows zeros and skips the division by Joins.Count.
        if(dungeon.Joins.Count != 0)
        {
			List<int>.Enumerator iter = dungeon.Joins.GetEnumerator ();

			while(iter.MoveNext())
			{
                PC_ABILITY tagPc = pcAbilityGrp[iter.Current];

                atk += tagPc.ATK;
                def += tagPc.DEF;
                hp += tagPc.HP;
			}

			// ATK and DEF become per-member averages, and HP stays the total; for example, ATK 100
			// and 300 show 200, while HP 500 and 700 show 1200.
			atk = atk / dungeon.Joins.Count;
			def = def / dungeon.Joins.Count;
        }

		nodesGrp["LBNowAtk"].GameObject.GetComponent<UILabel>().text = atk.ToDisplay();
		nodesGrp["LBNowDef"].GameObject.GetComponent<UILabel>().text = def.ToDisplay();
		nodesGrp["LBNowHp"].GameObject.GetComponent<UILabel>().text = hp.ToDisplay();
    }
}
