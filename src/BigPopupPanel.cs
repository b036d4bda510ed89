/*
 * Shows a popup with a title and a message, driven by a data array of title, message, an optional
 * Action and an optional auto-run flag. When auto-run is set, a coroutine invokes the action after
 * 60 seconds. Only the alert button is bound: with no action it closes the panel, and with an
 * action it runs it and leaves the panel open. ReSize sizes Hider_bg to cover the enclosing NGUI
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.UI;
using UnityEngine;

public class BigPopupPanel : TSBasePanel
{
	private Dictionary<string, UnityNode> nodes;

	private Action action;

	private bool autoAction;

	public GameObject Hider_bg;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
		}
		base.Init(panel, data);
		this.SetTitle((string)data[0]);
		this.SetMsg((string)data[1]);
		// These are reset before the optional entries are read, so an earlier action or auto-run
		// flag is not reused when data holds only the title and message.
		this.action = null;
		this.autoAction = false;
		if (data.Length >= 3)
		{
			this.action = (Action)data[2];
		}
		if (data.Length >= 4)
		{
			this.autoAction = (bool)data[3];
		}
		this.SetEvent();
		if (this.autoAction)
		{
			base.StartCoroutine(this.CRAutoAction());
		}
		this.ReSize();
	}

	public void ReSize()
	{
		UIPanel uipanel = NGUITools.FindInParents<UIPanel>(base.gameObject);
		if (uipanel == null)
		{
			return;
		}
		Vector3[] worldCorners = uipanel.worldCorners;
		for (int i = 0; i < 4; i++)
		{
			Vector3 position = worldCorners[i];
			position = this.transform.InverseTransformPoint(position);
			worldCorners[i] = position;
		}
		int num = Convert.ToInt32(Mathf.Abs(worldCorners[0].x)) + Convert.ToInt32(Mathf.Abs(worldCorners[2].x)) + 5;
		// The height adds the absolute y of opposite corners 0 and 2, plus 5. For example, y at
		// -360 and 360 gives 725, which SetRect centres on the origin.
		int num2 = Convert.ToInt32(Mathf.Abs(worldCorners[0].y)) + Convert.ToInt32(Mathf.Abs(worldCorners[2].y)) + 5;
		if (this.Hider_bg == null)
		{
			return;
		}
		UIWidget[] componentsInChildren = this.Hider_bg.transform.GetComponentsInChildren<UIWidget>(true);
		if (componentsInChildren[0] != null)
		{
			componentsInChildren[0].SetRect((float)(-(float)num) * 0.5f, (float)(-(float)num2) * 0.5f, (float)num, (float)num2);
		}
	}

	private void SetEvent()
	{
		if (this.action == null)
		{
			UIEventListener.Get(this.nodes["GOAlertBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
		}
		else
		{
			UIEventListener.Get(this.nodes["GOAlertBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickEvent);
		}
	}

	private void SetTitle(string title)
	{
		this.nodes["LBTitle"].Label.text = title;
	}

	private void SetMsg(string msg)
	{
		this.nodes["LBMsg"].Label.text = msg;
	}

	/// <summary>
	/// The panel is not closed here, unlike the path with no action, which closes it.
	/// </summary>
	private void ClickEvent(GameObject go)
	{
		this.action();
	}

	private IEnumerator CRAutoAction()
	{
		yield return new WaitForSeconds(60f);
		this.action();
		yield break;
	}
}
