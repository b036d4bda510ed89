/*
 * Drives one cell of an event stage board from an EventStageCellData object. Init binds the cell
 * to that object and draws it, SetState changes its state and redraws the background and point
 * display, and SetCharacter shows or hides the character sprite on this cell. State 0 draws the
 * off background with the cell's point count, and any other state draws the on background with no
 * points. Because the cell keeps a reference to the object it was given, SetState writes the new
 * state into the caller's object.
 */
using App.UI;
using Core.Utils;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class EventStageCell : MonoBehaviour
{
	/// <summary>
	/// State of the bound cell data, or -1 when nothing is bound (before Init or after ClearData).
	/// </summary>
	public int ChrState
	{
		get
		{
			if (this.stageCellData == null)
			{
				return -1;
			}
			return this.stageCellData.state;
		}
	}

	/// <summary>
	/// Board position index of the bound data, or -1 when unbound; index 0 is the cell labelled
	/// with the Event_1_UI_2 text instead of a stage number.
	/// </summary>
	public int StagePosIndex
	{
		get
		{
			if (this.stageCellData == null)
			{
				return -1;
			}
			return this.stageCellData.idx;
		}
	}

	public void Init(EventGoldenPigBasePanel.EventStageCellData cellData)
	{
		// The node map and tween are looked up only once, so Init can rebind the same cell to new
		// data repeatedly.
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(base.transform);
			this.twCharacter = this.nodes["SPCharacter"].GameObject.GetComponent<TweenPosition>();
		}
		this.stageCellData = cellData;
		this.SetData();
	}

	public void ClearData()
	{
		// Unbinding makes SetData and SetState do nothing and makes both properties return -1; the
		// visuals stay as last drawn.
		this.stageCellData = null;
	}

	public void SetData()
	{
		if (this.stageCellData == null)
		{
			return;
		}
		// Both backgrounds are switched off before one is switched back on.
		this.nodes["SPCellBgOn"].GameObject.SetActive(false);
		this.nodes["SPCellBgOff"].GameObject.SetActive(false);
		if (this.stageCellData.state == 0)
		{
			this.nodes["SPCellBgOn"].GameObject.SetActive(false);
			this.nodes["SPCellBgOff"].GameObject.SetActive(true);
			// A point value of 5 shows as "x5".
			this.nodes["LBPoint"].Label.text = "x" + this.stageCellData.point.ToString();
			this.nodes["SPPointIcon"].GameObject.SetActive(true);
		}
		else
		{
			this.nodes["SPCellBgOn"].GameObject.SetActive(true);
			this.nodes["SPCellBgOff"].GameObject.SetActive(false);
			this.nodes["LBPoint"].Label.text = string.Empty;
			this.nodes["SPPointIcon"].GameObject.SetActive(false);
		}
		if (this.stageCellData.idx == 0)
		{
			this.nodes["LBStage"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["Event_1_UI_2"].Text;
		}
		else
		{
			this.nodes["LBStage"].Label.text = this.stageCellData.stage.ToString();
		}
	}

	public void SetState(int nState)
	{
		if (this.stageCellData == null)
		{
			return;
		}
		// Unlike SetData, this redraw leaves the stage label untouched.
		this.stageCellData.state = nState;
		this.nodes["SPCellBgOn"].GameObject.SetActive(false);
		this.nodes["SPCellBgOff"].GameObject.SetActive(false);
		if (this.stageCellData.state == 0)
		{
			this.nodes["SPCellBgOn"].GameObject.SetActive(false);
			this.nodes["SPCellBgOff"].GameObject.SetActive(true);
			this.nodes["LBPoint"].Label.text = "x" + this.stageCellData.point.ToString();
			this.nodes["SPPointIcon"].GameObject.SetActive(true);
		}
		else
		{
			this.nodes["SPCellBgOn"].GameObject.SetActive(true);
			this.nodes["SPCellBgOff"].GameObject.SetActive(false);
			this.nodes["LBPoint"].Label.text = string.Empty;
			this.nodes["SPPointIcon"].GameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Enabling restarts the character tween from its beginning; disabling only hides the sprite.
	/// </summary>
	public void SetCharacter(bool bEnable, bool bAnimation)
	{
		this.nodes["SPCharacter"].GameObject.SetActive(bEnable);
		if (bEnable && this.twCharacter != null)
		{
			this.twCharacter.ResetToBeginning();
			this.twCharacter.PlayForward();
		}
	}

	private EventGoldenPigBasePanel.EventStageCellData stageCellData;

	private Dictionary<string, UnityNode> nodes;

	private TweenPosition twCharacter;
}
