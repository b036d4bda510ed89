/*
 * Sets up an information panel that has only two buttons, and both of them close it. Node lookup
 * and event wiring happen only on the first Init.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;

public class WeaponSaveInfoPanel : TSBasePanel
{
	Dictionary<string, UnityNode> nodes = null;
	
	public WeaponSaveInfoPanel()
	{
	}
	
	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

		// Init can run again on reuse; the null check keeps the node scan and the handler setup
		// from repeating.
		if (nodes == null)
		{
			// initialize nodes
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);

			// set btn event
			SetEvent();
		}
	}

	#region 버튼 이벤트
	void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GOWithdrawBtn"].GameObject).onClick = ClickCloseBtn;
	}
	#endregion
}
