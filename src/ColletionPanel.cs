/*
 * Shows the weapon collection stat bonuses for the character given in data[0], along with its icon
 * and name. A pool of ColletionItem rows under GOItemGrid is created once at minStatItemNum size.
 * Each Init blanks the pool, then SetCollection fills rows in order and grows the pool when there
 * are more stats than rows. base.Init runs after the content has been filled.
 */
using System;
using System.Collections.Generic;
using App.Enum;
using App.Net;
using Core.BigInt;
using Core.Utils;
using Table;
using UnityEngine;

public class ColletionPanel : TSBasePanel
{
	private int charIdx;

	private Dictionary<string, App.UI.UnityNode> nodes;

	/// <summary>
	/// The number of rows kept visible even when blank; any rows created beyond it are hidden at
	/// the next clear.
	/// </summary>
	public int minStatItemNum = 22;

	/// <summary>
	/// The row pool, created together with nodes on the first Init and kept for later showings.
	/// </summary>
	private List<GameObject> statList;

	public override void Init(UI_PANEL panel, object[] data)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
			this.statList = new List<GameObject>();
		}
		this.charIdx = (int)data[0];
		this.SetBtn();
		this.ClearCollectionInfo();
		this.SetCollection();
		this.SetCharIcon();
		base.Init(panel, data);
	}

	private void ClearCollectionInfo()
	{
		// The rows are instantiated only while the pool is empty, so later showings reuse the rows
		// that already exist.
		if (this.statList.Count <= 0)
		{
			for (int i = 0; i < this.minStatItemNum; i++)
			{
				GameObject gameObject = Global.Manager.Resource.LoadUiResource("UI/Common/ColletionItem", true);
				Global.Manager.UI.Util.SetChild(this.nodes["GOItemGrid"].GameObject, gameObject, -1);
				this.statList.Add(gameObject);
			}
		}
		for (int j = 0; j < this.statList.Count; j++)
		{
			UILabel statsLabel = this.GetStatsLabel(this.statList[j].transform, string.Empty, true);
			statsLabel.text = string.Empty;
			// Rows past minStatItemNum are hidden. For example, after the pool has grown to 25,
			// rows 22 to 24 are hidden and rows 0 to 21 stay active but blank.
			if (j >= this.minStatItemNum)
			{
				this.statList[j].SetActive(false);
			}
			else
			{
				this.statList[j].SetActive(true);
			}
		}
		UIGrid component = this.nodes["GOItemGrid"].GameObject.GetComponent<UIGrid>();
		if (component)
		{
			component.Reposition();
		}
	}

	private void SetCollection()
	{
		Dictionary<STAT_TARGET, Stats> weaponColletionStats = Global.Manager.UI.Data.GetWeaponColletionStats(this.charIdx);
		Dictionary<STAT_TARGET, Stats>.Enumerator enumerator = weaponColletionStats.GetEnumerator();
		// num is the next row to fill, counted across all stat targets rather than reset for each
		// one.
		int num = 0;
		while (enumerator.MoveNext())
		{
			Stats value = enumerator.Current.Value;
			STAT_TARGET key = enumerator.Current.Key;
			// Stats are walked in STATS declaration order, skipping NONE. Rows therefore follow
			// that order within each target, and targets follow the dictionary's enumeration
			// order.
			foreach (object obj in Enum.GetValues(typeof(STATS)))
			{
				if ((STATS)obj != STATS.NONE)
				{
					if (value.ContainsKey((STATS)obj))
					{
						if (num >= this.statList.Count)
						{
							GameObject gameObject = Global.Manager.Resource.LoadUiResource("UI/Common/ColletionItem", true);
							Global.Manager.UI.Util.SetChild(this.nodes["GOItemGrid"].GameObject, gameObject, -1);
							this.statList.Add(gameObject);
						}
						this.statList[num].SetActive(true);
						// The title text code is chosen by target and stat, then resolved through
						// the UI text table inside GetStatsLabel.
						string textCode = Global.Manager.UI.Data.StatsName[enumerator.Current.Key][(STATS)obj];
						UILabel statsLabel = this.GetStatsLabel(this.statList[num].transform, textCode, false);
						BigInteger stats = new BigInteger(value[(STATS)obj]);
						// The value is formatted with the WEAPON unit type for this target and
						// stat.
						statsLabel.text = Global.Manager.UI.Data.GetStatsString(key, (STATS)obj, App.UI.Data.STATS_UNIT_TYPE.WEAPON, stats, false);
						num++;
					}
				}
			}
		}
		enumerator.Dispose();
		// The grid is repositioned after filling because rows may have been added or reactivated.
		UIGrid component = this.nodes["GOItemGrid"].GameObject.GetComponent<UIGrid>();
		if (component)
		{
			component.Reposition();
		}
		float charcterWeaponPointSum = 0f;
		Dictionary<string, Character>.Enumerator enumerator2 = Global.Data.User.CharacterInven.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			Character value2 = enumerator2.Current.Value;
			if (Singleton<Manager>.Inst.Data.pCharacter.Items.ContainsKey(value2.idx))
			{
				charcterWeaponPointSum += Global.Manager.UI.Data.GetWeaponPointByCharIndex(value2.idx, false);
			}
		}
		enumerator2.Dispose();
		float totalCharacterGradePoint = Global.Manager.UI.Data.GetTotalCharacterGradePoint();
		float num2 = 0f;
		Dictionary<string, Character>.Enumerator enumerator3 = Global.Data.User.CharacterInven.GetEnumerator();
		while (enumerator3.MoveNext())
		{
			Character value3 = enumerator3.Current.Value;
			if (Singleton<Manager>.Inst.Data.pCharacter.Items.ContainsKey(value3.idx))
			{
				num2 += Global.Manager.UI.Data.GetSkillPointByCharIndex(value3.idx);
			}
		}
		enumerator3.Dispose();
	}

	/// <summary>
	/// With clear set, the title is blanked; otherwise it is set from the UI text table by code.
	/// The info label is reset to "-" and returned so the caller can overwrite it.
	/// </summary>
	private UILabel GetStatsLabel(Transform go, string text, bool clear = false)
	{
		Transform transform = go.Find("Title").Find("Label");
		if (clear)
		{
			transform.GetComponent<UILabel>().text = string.Empty;
		}
		else
		{
			transform.GetComponent<UILabel>().text = Singleton<Manager>.Inst.Data.pUIText.Items[text].Text;
		}
		UILabel component = go.Find("Info").Find("Label").GetComponent<UILabel>();
		component.text = "-";
		return component;
	}

	private void SetCharIcon()
	{
		this.nodes["SPIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(this.charIdx, false);
		// The name comes from the Unit data entry for charIdx.
		this.nodes["LBFICharName"].Label.text = Global.Manager.UI.Data.Unit[this.charIdx].Desc.Name;
	}

	private void SetBtn()
	{
		UIEventListener.Get(this.nodes["GOCloseBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
	}
}
