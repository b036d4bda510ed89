/*
 * Switches a guild shop panel between two tabs, a master shop and a golden-bell shop, each backed
 * by its own child component. Init wires both tab buttons to click handlers, shows the golden-bell
 * tab button only when the guild season state equals 2, then opens the requested tab. Opening a
 * tab activates its panel and its button's "Bg" child, deactivates the other pair, runs the
 * panel's Init and rewrites the scene-wide "LBTip" label. The Refresh methods forward to the child
 * components, so both panels must carry them.
 */
using UnityEngine;
using Core.Utils;
using static Global;

/// <summary>
/// 길드상점
/// </summary>
public class NewGuildShop : MonoBehaviour
{
	public GameObject GuildMasterShopBtn; 
	public GameObject GuildGoldenBellShopBtn;
	public GameObject GuildMasterShop;
	public GameObject GoldenBellShop;

	/// <summary>
	/// Safe to call again, since the handlers are assigned with = rather than added, so repeated
	/// Init calls replace the click handlers instead of stacking them.
	/// </summary>
	public void Init(bool isGoldenBell = false)
	{
		SetEventListener();
		
		if (Global.Data.Guild.Season.state == 2)
		{
			this.GuildGoldenBellShopBtn.SetActive(true);
		}
		else
		{
			this.GuildGoldenBellShopBtn.SetActive(false);
		}
		
		// Only the button is hidden by the season check, so passing true still opens the
		// golden-bell panel whatever the season state is.
		if (isGoldenBell == true)
		{
			ShowGuildGoldenBellShop();
		}
		else
		{
			ShowGuildMasterShop();
		}
	}
	
	void ShowGuildMasterShop()
	{
		GuildMasterShop.SetActive(true);
		GuildMasterShop.GetComponent<NewGuildMasterShop>().Init();
		
		GuildMasterShopBtn.transform.Find("Bg").gameObject.SetActive(true);
		
		GoldenBellShop.SetActive(false);
		GuildGoldenBellShopBtn.transform.Find("Bg").gameObject.SetActive(false);
		
		GameObject.Find("LBTip").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText("UI_GUILD_137");
	}
	
	void ShowGuildGoldenBellShop()
	{
		GuildMasterShop.SetActive(false);
		GuildMasterShopBtn.transform.Find("Bg").gameObject.SetActive(false);
		
		GoldenBellShop.SetActive(true);
		GoldenBellShop.GetComponent<NewGuildGoldenBellShop>().Init();
		
		GuildGoldenBellShopBtn.transform.Find("Bg").gameObject.SetActive(true);
		
		GameObject.Find("LBTip").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText("UI_GUILD_106");
	}
	
	void OnClickGuildMasterShop(GameObject go)
	{
		ShowGuildMasterShop();
	}
	
	void OnClickGuildGoldenBellShop(GameObject go)
	{
		ShowGuildGoldenBellShop();
	}
	
	void SetEventListener()
	{
		UIEventListener.Get(GuildMasterShopBtn).onClick = OnClickGuildMasterShop;
		UIEventListener.Get(GuildGoldenBellShopBtn).onClick = OnClickGuildGoldenBellShop;
	}
	
	public void RefreshShopList()
	{
		this.GuildMasterShop.GetComponent<NewGuildMasterShop>().RefreshShopList();
		this.GoldenBellShop.GetComponent<NewGuildGoldenBellShop>().RefreshShopList();
	}
	
	public void RefreshBuyMasterItem(int index)
	{
		this.GuildMasterShop.GetComponent<NewGuildMasterShop>().RefreshBuyItem(index);
	}
	
	public void RefreshBuyGoldenBellItem(int index)
	{
		this.GoldenBellShop.GetComponent<NewGuildGoldenBellShop>().RefreshBuyItem(index);
	}
}
