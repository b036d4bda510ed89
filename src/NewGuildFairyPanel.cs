/*
 * Shows the main fairy's pick-up animation inside this panel and closes the panel when that
 * animation ends. Init points the render target and the pan-with-mouse control at the main fairy
 * and fires the "pickUp" trigger. Update then polls the fairy's animator every frame until the
 * pick-up state is almost finished, ends the panel and clears the main fairy.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using App.Enum;
using App.Net;
using App.Data;
using App.UI;

public class NewGuildFairyPanel : BasePanel
{
	private Dictionary<string, UnityNode> nodes = null;
	public GameObject		SpriteRenderTarget;
	/// <summary>
	/// Both components are looked up on SpriteRenderTarget once and kept for later opens.
	/// </summary>
	private PanWithMouseforChar panWithMouse = null;
	private UITexture  uiTexture = null;

	public override void Init(UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

		SetRenderTarget();

		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
		}

		nodes["GOTopGrp"].GameObject.SetActive(false);
	}
	
	private void SetRenderTarget()
	{
		GameManager.Inst.SetFairyRenderTarget(false);
		GameManager.Inst.GetMain_Fairy().GetComponent<Animator>().SetTrigger("pickUp");

		if(panWithMouse == null)
			panWithMouse = SpriteRenderTarget.GetComponent<PanWithMouseforChar>();


		if(uiTexture == null)
		{
			uiTexture = SpriteRenderTarget.GetComponent<UITexture>();
            if( uiTexture != null )
            {
			    // The texture is assigned only once, on the first open that finds a UITexture.
			    uiTexture.mainTexture = Resources.Load("Atlas/Common/CharSkillShop") as Texture;
            }
		}
		
		panWithMouse.SetTrn(GameManager.Inst.GetMain_Fairy());
	}
	

	public override void EndPanel()
	{
		gameObject.transform.gameObject.SetActive(false);
		base.EndPanel();
	}

	public void MainFairyEnable()
	{
		GameManager.Inst.GetMain_Fairy().SetActive(true);
	}

	void Update()
	{
		// The bool cast uses Unity's object test, so a missing or destroyed fairy skips the check.
		if((bool)GameManager.Inst.GetMain_Fairy())
		{
			AnimatorStateInfo assetinfo = GameManager.Inst.GetMain_Fairy().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
			// Layer 0 is polled, and a normalizedTime above 0.99 counts as the end of the pick-up
			// clip.
			if(assetinfo.IsName("NPC_Fairy_PickUp"))
				if((assetinfo.normalizedTime) > 0.99)
				{
					EndPanel();
					GameManager.Inst.ClearMainFairy();
				}
		}
	}

}
