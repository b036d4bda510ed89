/*
 * Drives the weapon list inside a character's weapon screen. Init records the character and helper
 * flag, fills a pool of at most 16 row objects, rebuilds the list of arms rows to show, and hands
 * that list to an EFUIWrapContent, which recycles the pooled rows through OnInitializeItem as the
 * list scrolls. Rows are found later either through weaponRows or by searching the grid for a
 * child named after a weapon ID, a name that OnInitializeItem assigns. Helper mode shows only arms
 * rows with Grade 6 and Guild 2, and normal mode shows the character's unit type without those
 * rows. The class also sets up the collection and transcendence buttons and forwards tutorial
 * hooks to the pooled rows.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Utils;
using App.Net;

public class WeaponList
{
	/// <summary>
	/// Root object that is shown and hidden, and under which the list, collection and transcendence
	/// button groups are looked up by name.
	/// </summary>
	GameObject parent;
	int nowCharIdx;
	int nowSelectWeaponIdx;
	/// <summary>
	/// ID of the weapon shown as equipped; EqiupWeapon reads it before replacing it.
	/// </summary>
	int nowEquipWeaponIdx;
	bool helper = false;
	EFUIWrapContent weaponWrap;
	Transform panel;
	GameObject grid;
	/// <summary>
	/// Maps a weapon ID to the row object last bound to it, filled by AllcateIcon and rebound by
	/// OnInitializeItem.
	/// </summary>
	Dictionary<int, GameObject> weaponRows;
	/// <summary>
	/// Every row object created so far; it only grows, and SetWeaponIcon stops adding once it holds
	/// 16.
	/// </summary>
	List<GameObject> prefabPool;

	/// <summary>
	/// Arms rows that the wrap content pages through, in table iteration order.
	/// </summary>
	List<Table.Sheet.Arms.Item> curWeaponList;
	/// <summary>
	/// IDs from curWeaponList that the player owns, rebuilt together with curWeaponList.
	/// </summary>
	List<int> curHaveWeaponList;

	private bool bIsTutorial;

	// 초기화 --------------------------------------------------------
	public WeaponList(GameObject parent)
	{
		// set class
		this.parent = parent;

		// reference for panel and grid
		panel = parent.transform.Find("WeaponItemGrp").Find("WeaponItemList");
		grid = panel.Find("WeaponItemGrid").gameObject;
		weaponWrap = panel.Find("WeaponItemGrid").GetComponent<EFUIWrapContent>();

		curWeaponList = new List<Table.Sheet.Arms.Item>();
		curHaveWeaponList = new List<int>();

		// new collection for reuse prefab
		prefabPool = new List<GameObject>();
		weaponRows = new Dictionary<int, GameObject>();
	}

	public void Init(int charIdx, bool helper = false)
	{
		// Both fields must be set before SetWeaponIcon and SetCollectionBtn, which read nowCharIdx
		// and helper.
		nowCharIdx = charIdx;
		this.helper = helper;

		// get equiped weapon
		nowEquipWeaponIdx = Global.Manager.UI.Data.Unit[charIdx].Base.Weapon;

		// allocate weapon icons
		SetWeaponIcon(charIdx);

		// set collection btn
		SetCollectionBtn();

		// set weapon trans btn
		SetWeaponTransBtn();
		CheckTransWeaponAlarm();
	}

	public void DisActive()
	{
		parent.SetActive(false);
	}

	public void OnActive()
	{
		parent.SetActive(true);
	}

	#region 무기 선택/해제/장착
	public void UnselectWeapon(int weaponIdx)
	{
		// Zero means nothing is selected, so there is no previous row to clear.
		if (
			nowSelectWeaponIdx != 0 &&
			weaponRows.ContainsKey(nowSelectWeaponIdx)
		)
		{
			weaponRows[nowSelectWeaponIdx].GetComponent<WeaponItem>().UnselectItem();
		}

		nowSelectWeaponIdx = weaponIdx;
	}

	public void RefreshWeapon(int weaponIdx, bool isForce)
	{
		// A forced refresh only resets the character index and does not refresh any row.
		if (isForce)
		{
			nowCharIdx = 0;
			return;
		}

		if (!weaponRows.ContainsKey(weaponIdx))
		{
			return;
		}
		// The row is found by object name, which OnInitializeItem sets to the weapon ID.
		for (int i=0, cnt=grid.transform.childCount; i<cnt; i++)
		{
			GameObject obj = grid.transform.GetChild(i).gameObject;
			if (obj.name == weaponIdx.ToString())
			{
				obj.GetComponent<WeaponItem>().RefreshWeapon(weaponIdx);
			}
		}
	}

	/// <summary>
	/// Returns the world position of the row named after weaponIdx, or the zero vector when that ID
	/// is unknown or no child has that name.
	/// </summary>
	public Vector3 GetSelectWeaponPos(int weaponIdx)
	{
		Vector3 pos = new Vector3(0, 0, 0);

		if (!weaponRows.ContainsKey(weaponIdx))
		{
			return pos;
		}
		for (int i=0, cnt=grid.transform.childCount; i<cnt; i++)
		{
			GameObject obj = grid.transform.GetChild(i).gameObject;
			if (obj.name == weaponIdx.ToString())
			{
				return obj.transform.position;
			}
		}
		return pos;
	}

	void SetCurWeaponList()
	{
		// Reads the character row without a key check, so nowCharIdx must exist in pCharacter;
		// SetWeaponIcon checks this before calling it.
		int unitType = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[nowCharIdx].UnitType;

		curWeaponList.Clear();
		curHaveWeaponList.Clear();

		foreach (var item in Singleton<Table.Manager>.Inst.Data.pArms.Items)
		{
			if (item.Value.Type != unitType)
				continue;

			// These rows belong only to the helper list built by SetHolyWeaponList.
			if (item.Value.Grade == 6 && item.Value.Guild == 2)
				continue;

			curWeaponList.Add(item.Value);

			if (Global.Manager.UI.Data.Weapon.ContainsKey (item.Value.ID))
				curHaveWeaponList.Add(item.Value.ID);
		}
	}

	void SetHolyWeaponList()
	{
		curWeaponList.Clear();
		curHaveWeaponList.Clear();

		foreach (var item in Singleton<Table.Manager>.Inst.Data.pArms.Items)
		{
			// Keeps only rows with Grade 6 and Guild 2, the exact complement of the filter in
			// SetCurWeaponList.
			if (item.Value.Grade != 6 || item.Value.Guild != 2)
				continue;

			curWeaponList.Add(item.Value);

			if (Global.Manager.UI.Data.Weapon.ContainsKey (item.Value.ID))
				curHaveWeaponList.Add(item.Value.ID);
		}
	}

	public void EqiupWeapon(int weaponIdx)
	{
		for (int i=0, cnt=grid.transform.childCount; i<cnt; i++)
		{
			Transform trans = grid.transform.GetChild(i);
			// SetMarkEquip is called on the row of the weapon that was equipped before, and only
			// after that is the new ID stored.
			if (trans.name.Equals(nowEquipWeaponIdx.ToString()))
			{
				trans.GetComponent<WeaponItem>().SetMarkEquip();
			}
		}
		nowEquipWeaponIdx = weaponIdx;
	}
	#endregion

	// 무기 아이콘 할당 --------------------------------------------------------
	void SetWeaponIcon(int charIdx)
	{
		// Returns early, leaving the wrap content untouched, when the character or helper index is
		// not in its table.
		if (!helper)
		{
			if (!Singleton<Table.Manager>.Inst.Data.pCharacter.Items.ContainsKey(charIdx))
				return;

			int unitType = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[charIdx].UnitType;

			int count = 0;
			weaponRows.Clear();
			// Counts rows that pass the same filter as SetCurWeaponList and creates a row only
			// once the count passes the pool size, stopping at 16. For example, with 5 pooled rows
			// and 20 matching weapons, matches 1 to 5 are skipped and 6 to 16 each create a row,
			// which brings the pool to 16.
			if (prefabPool.Count < 16)
			{
				foreach (var item in Singleton<Table.Manager>.Inst.Data.pArms.Items)
				{
					if (item.Value.Type != unitType)
						continue;

					if (item.Value.Grade == 6 && item.Value.Guild == 2)
						continue;

					count++;

					if (prefabPool.Count >= count)
						continue;

					AllcateIcon(charIdx, item.Value.ID);

					if (count > 15)
						break;
				}
			}
		}
		else
		{
			if (!Singleton<Table.Manager>.Inst.Data.pHelper.Items.ContainsKey(charIdx))
				return;

			int count = 0;
			weaponRows.Clear();
			if (prefabPool.Count < 16)
			{
				foreach (var item in Singleton<Table.Manager>.Inst.Data.pArms.Items)
				{
					if (item.Value.Grade != 6 || item.Value.Guild != 2)
						continue;

					count++;

					if (prefabPool.Count >= count)
						continue;

					AllcateIcon(charIdx, item.Value.ID);

					if (count > 15)
						break;
				}
			}
		}

		if (helper)
			SetHolyWeaponList();
		else
			SetCurWeaponList();

		// The pool is only the set of visible rows; the wrap content gives each of them its data
		// through OnInitializeItem.
		weaponWrap.onInitializeItem = OnInitializeItem;

		SortList();
	}

	void SortList()
	{
		// The index range comes from the list size, so the list must be rebuilt before sorting.
		weaponWrap.SetMinMaxIndex(curWeaponList.Count);
		weaponWrap.ResetClipping();
		weaponWrap.SortBasedOnScrollMovement();
	}

	/// <summary>
	/// Loads a new row, parents it to the grid, wires its click to WeaponItem.SelectItem, and
	/// records it in both the pool and weaponRows.
	/// </summary>
	void AllcateIcon(int charIdx, int weaponIdx)
	{
		// instantiate object
		var go = Global.Manager.Resource.LoadUiResource("UI/Weapon/WeaponItem", true);
		Global.Manager.UI.Util.SetChild(grid, go);

		// set eventlistener for prefab
		UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
		WeaponItem weaponItem = go.GetComponent<WeaponItem>();
		if (trigger != null && weaponItem != null)
		{
			EventDelegate ed = new EventDelegate();
			ed.Set(go.GetComponent<WeaponItem>(), "SelectItem");
			trigger.onClick.Add(ed);
		}

		prefabPool.Add(go);
		// Dictionary.Add throws when weaponIdx is already a key, which is why SetWeaponIcon clears
		// weaponRows before allocating.
		weaponRows.Add(weaponIdx, go);
	}

	public void OnInitializeItem (GameObject go, int wrapIndex, int realIndex)
	{
		// The index is passed through Mathf.Abs, so a negative realIndex also passes this check
		// and reads from the front of the list; for example, -2 reads entry 2.
		if (curWeaponList.Count > realIndex)
		{
			WeaponItem item = go.GetComponent<WeaponItem>();
			Table.Sheet.Arms.Item data = curWeaponList[Mathf.Abs (realIndex)];

			item.Init(nowCharIdx, data.ID, weaponWrap);
			// Lookups in RefreshWeapon, GetSelectWeaponPos and EqiupWeapon depend on this name.
			go.name = data.ID.ToString();
			item.UnselectItem();
			go.SetActive(true);

			if (weaponRows.ContainsKey (data.ID))
				weaponRows[data.ID] = go;
			else
				weaponRows.Add (data.ID, go);
		}
		else
		{
			go.SetActive(false);
		}
	}

	// 장비 도감 버튼
	public void SetCollectionBtn()
	{
		var collectionBtn = parent.transform.Find("CollectionBtnGrp");
		// The collection button is hidden in helper mode and shown with its label and click
		// handler otherwise.
		if (helper)
		{
			collectionBtn.gameObject.SetActive(false);
		}
		else
		{
			collectionBtn.gameObject.SetActive(true);
			UILabel lbl = collectionBtn.Find("Label").GetComponent<UILabel>();
			lbl.text = Global.Manager.UI.Util.UIText("UI_Arm_08");

			UIEventListener.Get(collectionBtn.gameObject).onClick = OpenColletion;
		}
	}

	void OpenColletion(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.COLLECTION_PANEL, new object[] { nowCharIdx});
	}

	// 무기 초월 버튼
	public void SetWeaponTransBtn()
	{
		var transBtn = parent.transform.Find("TransBtnGrp");
		// Holds the player's party level, not the required level. For example, with party level 29
		// and a requirement of 30, the button is hidden.
		int needLv = Global.Data.User.PartyLv;
		int total = (int)Core.Utils.Singleton<TableConst>.Instance.Transcendence_Need_Lv;

		if (needLv < total)
		{
			transBtn.gameObject.SetActive(false);
		}
		else
		{
			transBtn.gameObject.SetActive(true);
			UILabel lbl = transBtn.Find("Label").GetComponent<UILabel>();
			lbl.text = Global.Manager.UI.Util.UIText("UI_TRANS_01");
			
			UIEventListener.Get(transBtn.gameObject).onClick = OpenWeaponTrans;
		}
	}
	
	void OpenWeaponTrans(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.WEAPONTRANS_PANEL);

		// The tutorial step advances only on the first click after AttachTransBtn, because the
		// flag is cleared here.
		if (bIsTutorial)
		{
			bIsTutorial = false;
			var transBtn = parent.transform.Find("TransBtnGrp");
			transBtn.Find("TutorialTrans").gameObject.SetActive(false);
			//Tutorial next
			Global.Manager.UI.Panel.TutorialNextScene(3, true);
		}
	}

	public void CheckTransWeaponAlarm()
	{
		var transBtn = parent.transform.Find("TransBtnGrp");
		var alarm = transBtn.Find("AlarmGrp");

		System.DateTime GlobalTime = Global.Utils.GlobalTime;
		// The stored value is taken as seconds since the Unix epoch.
		System.DateTime tranceDate = (new System.DateTime(1970,1,1)).AddSeconds(Global.Data.User.Transcendence.date);

		// The alarm is hidden only when both times fall on the same calendar day, comparing year,
		// month and day.
		if	(
			(GlobalTime.Year == tranceDate.Year) &&
			(GlobalTime.Month == tranceDate.Month) &&
			(GlobalTime.Day == tranceDate.Day)
			)
		{
			alarm.gameObject.SetActive(false);
		}
		else
		{
			alarm.gameObject.SetActive(true);
		}

	}

	/// <summary>
	/// Returns the live list, which the next SetWeaponIcon clears and refills.
	/// </summary>
	public List<int> GetcurHaveWeaponList()
	{
		return curHaveWeaponList;
	}

	public void AttachWeaponSelect(GameObject goAttach, int nTargetIndex)
	{
		bool bIsAttach = false;

		// The first pooled row that accepts the attachment ends the search, and the scroll view is
		// then locked so the target row stays in place.
		for(int i = 0; i < prefabPool.Count; i++)
		{
			bIsAttach = prefabPool[i].GetComponent<WeaponItem>().AttachWeaponSelect(goAttach, nTargetIndex);
			
			if(bIsAttach)
			{
				WeaponScrollEnable(false);
				return;
			}
		}
	}

	/// <summary>
	/// Same search as AttachWeaponSelect, but it leaves scrolling enabled.
	/// </summary>
	public void AttachWeapoinEquip(GameObject goAttach, int nTargetIndex)
	{
		bool bIsAttach = false;
		
		for(int i = 0; i < prefabPool.Count; i++)
		{
			bIsAttach = prefabPool[i].GetComponent<WeaponItem>().AttachWeapoinEquip( goAttach, nTargetIndex);
			
			if(bIsAttach)
			{
				return;
			}
		}
	}

	public void ClearTutorialIndex()
	{
		for(int i = 0; i < prefabPool.Count; i++)
			prefabPool[i].GetComponent<WeaponItem>().ClearTutorialIndex();
	}

	public void WeaponScrollEnable(bool bIsEnable)
	{
		panel.GetComponent<UIScrollView>().enabled = bIsEnable;
	}

	public void AttachTransBtn(GameObject goAttach)
	{
		// OpenWeaponTrans reads this flag to advance the tutorial once.
		bIsTutorial = true;

		var transBtn = parent.transform.Find("TransBtnGrp");
		Global.Manager.UI.Util.SetChild(transBtn.Find("TutorialTrans").gameObject, goAttach);
		transBtn.Find("TutorialTrans").gameObject.SetActive(true);
	}

	public void AttachWeaponLv(GameObject goAttach, int nTargetIndex)
	{
		bool bIsAttach = false;
		
		for(int i = 0; i < prefabPool.Count; i++)
		{
			bIsAttach = prefabPool[i].GetComponent<WeaponItem>().AttachWeaponLvUp(goAttach, nTargetIndex);
			
			if(bIsAttach)
			{
				WeaponScrollEnable(false);
				return;
			}
		}
	}
}
