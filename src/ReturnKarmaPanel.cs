/*
 * A confirmation panel that resets a character's karma for a diamond price. Init reads the
 * character index from data[0], sets the fixed texts once, then fills the diamond balance, the
 * refund total and the price, and wires the buttons. The refund adds up grade costs up to the
 * unit's grade and the upgrade costs of each learned active skill and owned passive level. The
 * button cover and the click handler both compare the balance with returnDiaCost.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.BigInt;
using Table;
using Core.Utils;
using App.Net;
using Debug = Core.Utils.AppLogger;
using static Table.Sheet.Passive;

public class ReturnKarmaPanel : TSBasePanel
{
	private Dictionary<string, App.UI.UnityNode> nodes;
	private int charIdx;

	/// <summary>
	/// The price from the reborn table row for the unit's grade, or 0 when that grade has no row.
	/// </summary>
	private int returnDiaCost;

	public ReturnKarmaPanel() : base()
	{		
	}

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);
		// data[0] must hold a boxed int, or the cast throws.
		charIdx = (int)data[0];
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			SetContext();
		}
		// Puts the character's name into the table format string.
		string desc = string.Format(Singleton<Manager>.Inst.Data.pUIText.Items["UI_KARMA_INIT_03"].Text, Global.Manager.UI.Data.Unit[charIdx].Desc.Name);
		nodes["LBDesc"].Label.text = desc;

        ResetDiaCost();
		SetReturnKarmaValue();
		SetDiaCost();
		SetClickEvent();
	}

	private void SetContext()
	{
		nodes["LBTitle"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_KARMA_INIT_01"].Text;
		nodes["LBBubble"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_KARMA_INIT_04"].Text;
		nodes["LBRewardTitle"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_KARMA_INIT_02"].Text;
		nodes["LBReturnBtnTitle"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_KARMA_INIT_01"].Text;
	}

	private void SetDiaCost()
	{
		App.UI.Unit data = Global.Manager.UI.Data.Unit[charIdx];
		if (!Singleton<Manager>.Inst.Data.pReborn.Items.ContainsKey(data.Grade))
		{
			returnDiaCost = 0;
		}
		else
		{
			returnDiaCost = Singleton<Manager>.Inst.Data.pReborn.Items[data.Grade].Karma_Init_Price;
		}
		nodes["LBReturnDiaCost"].Label.text = returnDiaCost.ToString();
        // The cover is shown while the balance is below the price; the same comparison blocks
        // OnClickReturnKarmaBtn.
        if (Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value < returnDiaCost)
        {
            nodes["GOReturnBtnCoverBg"].GameObject.SetActive(true);
        }
        else
        {
            nodes["GOReturnBtnCoverBg"].GameObject.SetActive(false);
        }
    }

	private void SetReturnKarmaValue()
	{
		BigInteger returnKarma = GetTotalReturnKarmaValue();
		string returnTotalValue = returnKarma.ToDisplay();
		nodes["LBTitleRewardCostInfo"].Label.text = returnTotalValue;
	}

	private void SetClickEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GOReturnBtn"].GameObject).onClick = OnClickReturnKarmaBtn;
		UIEventListener.Get(nodes["GOPlusBtnGrp"].GameObject).onClick = OnClickDiaPlusBtn;
	}

	private BigInteger GetTotalReturnKarmaValue()
	{
		App.UI.Unit data = Global.Manager.UI.Data.Unit[charIdx];

		BigInteger lastGradeCost = 0;
		// Adds grade costs from 1 up to the current grade, e.g. grade 3 gives
		// cost(1)+cost(2)+cost(3).
		for (int i = 1; i <= data.Grade; i++)
		{
			lastGradeCost += Singleton<Manager>.Inst.GetGradeCost(i);
		}

		BigInteger ssActiveTotalCost = 0;
		List<Item> ssPassiveDescList = Singleton<Manager>.Inst.GenData.Passive[charIdx];
		foreach (var item in data.Base.Active)
		{
			App.Data.Unit.CActive a = item.Value;
			// Actives with no level, and entries that are not skills, add nothing.
			if (a.Level < 1 || a.Desc.IsSkill == 0)
				continue;

			// With OpenGrade 0 the first step is skipped, e.g. level 3 adds cost(1)+cost(2); any
			// other OpenGrade adds cost(0)+cost(1)+cost(2).
			int nStart = a.Desc.OpenGrade == 0 ? 1 : 0;

			for (int i = nStart; i < a.Level; i++)
			{
				BigInteger val = Singleton<Manager>.Inst.GetActiveUpCost(a.Desc.ID, i);
				// Negative costs count as zero.
				ssActiveTotalCost += val > 0 ? val : 0;
			}
		}

		for (int p = 0; p < ssPassiveDescList.Count; p++)
		{
			// Only passives the unit owns count.
			if (data.Base.Passive.ContainsKey(ssPassiveDescList[p].ID) == false)
				continue;

			// Level L adds the costs at indices L-1 down to 0, e.g. level 2 adds cost(1)+cost(0).
			for (int i = data.Base.Passive[ssPassiveDescList[p].ID].level; i > 0; i--)
			{
				BigInteger val = Singleton<Manager>.Inst.GetPassiveUpCost(ssPassiveDescList[p].ID, i - 1);
				ssActiveTotalCost += val > 0 ? val : 0;
			}
		}

		return lastGradeCost + ssActiveTotalCost;
	}

	public override void UpdateAsset(App.Enum.ASSET type)
	{
		base.UpdateAsset(type);

		// Only diamond changes refresh the balance label; the cover from SetDiaCost is not
		// re-evaluated here.
		if (type == App.Enum.ASSET.DIAMOND)
		{
		    ResetDiaCost();
		}
	}

	/// <summary>
	/// The "n0" format adds group separators, e.g. 12345 shows as 12,345.
	/// </summary>
	public void ResetDiaCost()
	{
		// 다이아
		nodes["LBDiaCost"].Label.text = Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value.ToString("n0");
	}

	public void OnClickDiaPlusBtn(GameObject go)
	{
		// Closes all sub panels, then opens the shop with the argument 2.
		Global.Manager.UI.Panel.CloseAllSubPanel();
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SHOP_PANEL, new object[] { 2 });
	}

	public void OnClickReturnKarmaBtn(GameObject go)
	{
		// With too few diamonds the click does nothing and shows nothing.
		if (Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value < returnDiaCost)
			return;

		Singleton<ApiTrans>.Inst.Push(new KarmaInit.Req(charIdx), delegate (string result, string reply, ReqBase reqBase)
		{
			// Only "success" applies the reply to the character index held in the request and
			// closes the panel; any other result leaves it open.
			if (result == "success")
			{
				KarmaInit.Req req = (KarmaInit.Req)reqBase;
				KarmaInit.Ack ack = NJson.Decode<KarmaInit.Ack>(reply);
				Global.Data.User.InitKarma(req.idx, ack);
				EndPanel();
			}
		});
	}
}
