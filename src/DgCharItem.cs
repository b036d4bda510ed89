/*
 * Drives one character slot in the battle UI: a portrait icon and grade label and, for helper
 * units, two skill buttons whose gauges follow the battle's rage and heal counts. Init caches the
 * child nodes and binds click handling once, stores the unit and clears the dead flag. It then
 * fills the icon and grade and, for helpers, calls SetSkillGauge. SetSkillGauge picks the normal
 * or five-slot background sprites depending on a shop buff and points the spRage and spHeal fields
 * at them. Update reads those fields every frame to show either the enabled or the disabled set
 * and to set its fill, until DeadPc stops it.
 */
using System.Collections.Generic;
using App.Enum;
using App.UI;
using Core.Utils;
using UnityEngine;

public class DgCharItem : MonoBehaviour 
{
	private Dictionary<string, UnityNode> nodes;

	private Unit unit;

	/// <summary>
	/// True while the portrait is in its raised charging pose; SetRageInfo compares against it so
	/// that SetCharing runs only when the state changes.
	/// </summary>
	private bool isCharing = false;
	/// <summary>
	/// Set by DeadPc and cleared by Init; while it is true, Update returns at once.
	/// </summary>
	private bool isDead = false;

	private UISprite _RageEnableGauge;
	private UISprite _RageDisableGauge;
	private UISprite _RageEnableBG;
	private UISprite _RageDisableBG;
	private UISprite _RageEnableBG5;
	private UISprite _RageDisableBG5;

	private UISprite _HealEnableGauge;
	private UISprite _HealDisableGauge;
	private UISprite _HealEnableBG;
	private UISprite _HealDisableBG;
	private UISprite _HealEnableBG5;
	private UISprite _HealDisableBG5;

	/// <summary>
	/// Result of the shop buff check; it decides whether SetSkillGauge uses the five-slot
	/// backgrounds.
	/// </summary>
	private bool bMaxGauge = false;

	/// <summary>
	/// Aliases to whichever background set SetSkillGauge made active; they stay null until it runs,
	/// which is why Update checks each one.
	/// </summary>
	private UISprite spRageBgEnable;
	private UISprite spRageBgDisable;
	private UISprite spHealBgEnable;
	private UISprite spHealBgDisable;

	public GameObject skillBtnRage;
	public GameObject skillBtnHeal;
	private float _UpdateRageCount = 0f;
	private float _UpdateHealCount = 0f;
	/// <summary>
	/// Initial value only; for helpers, Update overwrites it from the battle's helper skill max
	/// count each frame.
	/// </summary>
	private int _nUpdateMaxCount = 3;

	public void Update()
	{
		if( isDead )
			return;

		try
		{
			// Only helper units have skill buttons, so non-helpers skip all gauge work.
			if( unit.isHelper )
			{
				_nUpdateMaxCount = Global.Manager.Battle.Now.GetHelperSkillMaxCount;

				// Fill is the total charge over the full capacity, both counted in hundredths:
				// with a max of 3, one stored charge and a gauge of 50 give 150 over 300.
				_UpdateRageCount = ( ( Global.Manager.Battle.Now.RageCount * 100 ) + Global.Manager.Battle.Now.RageGuage ) / ( _nUpdateMaxCount * 100 );
				_UpdateHealCount = ( ( Global.Manager.Battle.Now.HealCount * 100 ) + Global.Manager.Battle.Now.HealGuage ) / ( _nUpdateMaxCount * 100 );

				if( Global.Manager.Battle.Now.Helper != null )
				{
					// While the helper's LethalEvent is on, the disabled set is shown and carries
					// the fill while the enabled set is hidden; the else branch does the reverse.
					if( Global.Manager.Battle.Now.Helper.LethalEvent ) 
					{
						if( spRageBgEnable != null ) 
							spRageBgEnable.gameObject.SetActive( false );
						
						if( _RageEnableGauge != null ) 
							_RageEnableGauge.gameObject.SetActive( false );

						if( spRageBgDisable != null ) 
							spRageBgDisable.gameObject.SetActive( true );

						if( _RageDisableGauge != null ) 
						{
							_RageDisableGauge.gameObject.SetActive( true );
							_RageDisableGauge.fillAmount = _UpdateRageCount;
						}

						if( spHealBgEnable != null ) 
							spHealBgEnable.gameObject.SetActive( false );
						
						if( _HealEnableGauge != null ) 
							_HealEnableGauge.gameObject.SetActive( false );

						if( spHealBgDisable != null ) 
							spHealBgDisable.gameObject.SetActive( true );

						if( _HealDisableGauge != null )
						{
							_HealDisableGauge.gameObject.SetActive( true );
							_HealDisableGauge.fillAmount = _UpdateHealCount;
						}
					}
					else
					{
						if( spRageBgEnable != null ) 
							spRageBgEnable.gameObject.SetActive( true );
						if( _RageEnableGauge != null ) 
						{
							_RageEnableGauge.gameObject.SetActive( true );
							_RageEnableGauge.fillAmount = _UpdateRageCount;
						}

						if( spRageBgDisable != null ) 
							spRageBgDisable.gameObject.SetActive( false );
						if( _RageDisableGauge != null ) 
							_RageDisableGauge.gameObject.SetActive( false );
						
						if( spHealBgEnable != null ) 
							spHealBgEnable.gameObject.SetActive( true );
						if( _HealEnableGauge != null )
						{
							_HealEnableGauge.gameObject.SetActive( true );
							_HealEnableGauge.fillAmount = _UpdateHealCount;
						}
						
						if( spHealBgDisable != null ) 
							spHealBgDisable.gameObject.SetActive( false );
						if( _HealDisableGauge != null ) 
							_HealDisableGauge.gameObject.SetActive( false );
					}
				}
			}
		}
		catch( System.Exception e )
		{
			// Exceptions are logged here instead of propagating out of Update.
			AppLogger.OnException( e, false );
		}
	}

	public void Init( Unit unit ) 
	{
		// Nodes and click handlers are set up only on the first Init; later calls reuse them for a
		// new unit.
		if( nodes == null )
		{
			nodes = Global.Manager.UI.Util.GetAllChild( transform );
			SetEvent();
		}

		this.unit = unit;
		// Reset so that a slot reused after DeadPc resumes its Update work.
		isDead = false;

		SetData();

		if( this.unit.isHelper == true )
		{
			skillBtnRage.SetActive( true );
			skillBtnHeal.SetActive( true );
			// This must run before Update can show any backgrounds, because it assigns the spRage
			// and spHeal aliases.
			SetSkillGauge();
		}
		else
		{
			skillBtnRage.SetActive( false );
			skillBtnHeal.SetActive( false );
		}
	}

	public void SetSkillGauge()
	{
		 // The buff is checked again on every call, so the buff state at that moment decides the
		 // background set.
		 bMaxGauge = Global.Data.User.CheckShopBuff( SHOP_BUFF.HELER_SKILL_MAX_GAUGE );

		//Rage Skill
		if( _RageEnableGauge == null )
			_RageEnableGauge = skillBtnRage.transform.Find( "SkillGaugeEnable" ).gameObject.GetComponent<UISprite>();
		// Each child is looked up by name only once. Both buttons must have children with these
		// same six names, or Find returns null and the chained access throws.
		if( _RageDisableGauge == null )
			_RageDisableGauge = skillBtnRage.transform.Find( "SkillGaugeDisable" ).gameObject.GetComponent<UISprite>();
		if( _RageEnableBG == null )
			_RageEnableBG = skillBtnRage.transform.Find( "SkilliconEnable" ).gameObject.GetComponent<UISprite>();
		if( _RageDisableBG == null )
			_RageDisableBG = skillBtnRage.transform.Find( "SkilliconDisable" ).gameObject.GetComponent<UISprite>();

		if( _RageEnableBG5 == null )
			_RageEnableBG5 = skillBtnRage.transform.Find( "SkilliconEnable5" ).gameObject.GetComponent<UISprite>();
		if( _RageDisableBG5 == null )
			_RageDisableBG5 = skillBtnRage.transform.Find( "SkilliconDisable5" ).gameObject.GetComponent<UISprite>();

		//Heal Skill
		if( _HealEnableGauge == null )
			_HealEnableGauge = skillBtnHeal.transform.Find( "SkillGaugeEnable" ).gameObject.GetComponent<UISprite>();
		if( _HealDisableGauge == null )
			_HealDisableGauge = skillBtnHeal.transform.Find( "SkillGaugeDisable" ).gameObject.GetComponent<UISprite>();
		if( _HealEnableBG == null )
			_HealEnableBG = skillBtnHeal.transform.Find( "SkilliconEnable" ).gameObject.GetComponent<UISprite>();
		if( _HealDisableBG == null )
			_HealDisableBG = skillBtnHeal.transform.Find( "SkilliconDisable" ).gameObject.GetComponent<UISprite>();

		if( _HealEnableBG5 == null )
			_HealEnableBG5 = skillBtnHeal.transform.Find( "SkilliconEnable5" ).gameObject.GetComponent<UISprite>();
		if( _HealDisableBG5 == null )
			_HealDisableBG5 = skillBtnHeal.transform.Find("SkilliconDisable5" ).gameObject.GetComponent<UISprite>();

		// With the buff, the five-slot backgrounds replace the normal ones in both the enabled and
		// the disabled state.
		if( bMaxGauge == true )
		{
			_RageEnableBG.gameObject.SetActive( false );
			_RageEnableBG5.gameObject.SetActive( true );
			_RageDisableBG.gameObject.SetActive( false );
			_RageDisableBG5.gameObject.SetActive( true );

			_HealEnableBG.gameObject.SetActive( false );
			_HealEnableBG5.gameObject.SetActive( true );
			_HealDisableBG.gameObject.SetActive( false );
			_HealDisableBG5.gameObject.SetActive( true );

			spRageBgEnable = _RageEnableBG5;
			spRageBgDisable = _RageDisableBG5;
			spHealBgEnable = _HealEnableBG5;
			spHealBgDisable = _HealDisableBG5;

		}
		else
		{
			_RageEnableBG.gameObject.SetActive( true );
			_RageEnableBG5.gameObject.SetActive( false );
			_RageDisableBG.gameObject.SetActive( true );
			_RageDisableBG5.gameObject.SetActive( false );

			_HealEnableBG.gameObject.SetActive( true );
			_HealEnableBG5.gameObject.SetActive( false );
			_HealDisableBG.gameObject.SetActive( true );
			_HealDisableBG5.gameObject.SetActive( false );


			spRageBgEnable = _RageEnableBG;
			spRageBgDisable = _RageDisableBG;
			spHealBgEnable = _HealEnableBG;
			spHealBgDisable = _HealDisableBG;
		}

	}

	public void DeadPc() 
	{
		isDead = true;
	}

	private void SetData() 
	{
		SetIcon();
		SetGrade();
	}

	private void SetEvent() 
	{
		// Both buttons share one handler, which tells them apart by GameObject name.
		UIEventListener.Get( skillBtnRage ).onClick = EventController;
		UIEventListener.Get( skillBtnHeal ).onClick = EventController;
	}

	private void EventController( GameObject go ) 
	{
		// A click sound plays only if the button carries an EFUISoundPlay component.
		EFUISoundPlay effSound = go.GetComponent<EFUISoundPlay>();
		
		if( effSound != null )
			effSound.OnApply();
		
		// Names other than "Skill001" and "Skill003" are ignored, so renaming a button object
		// stops its click from doing anything.
		switch( go.name ) 
		{	
			case "Skill001":
				SkillBtnClick( 1 );
				break;

			case "Skill003":
				SkillBtnClick( 3 );
				break;
		}
	}

	private void SkillBtnClick( int nIndex )
	{
		// Index 1 starts rage mode and 3 starts heal mode on the current battle; other values do
		// nothing.
		switch( nIndex )
		{	
			case 1:
				Global.Manager.Battle.Now.NewBeginRageMode();
				break;
			
			case 3:
				Global.Manager.Battle.Now.NewBeginHealMode();
				break;
		}
	}

	private void SetIcon() 
	{
		// The icon sprite name is derived from the unit's base index.
		nodes["SPIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon( unit.Base.Idx, false );
	}

	private void SetGrade() 
	{
		nodes["LBGrade"].Label.text = unit.Base.Grade.ToString();
	}

	private void SetCharing( bool isAble ) 
	{
		if( isAble == true ) 
		{
			// Charging plays the face group tween forward and makes the background 179 high in
			// yellow; turning it off plays the tween back and restores the blue-grey background at
			// 154 high.
			nodes["GOFaceIconGrp"].TweenPosition.PlayForward();
			nodes["SPBg"].Sprite.SetDimensions( 117, 179 );
			nodes["SPBg"].Sprite.color = new Color32( 246, 205, 0, 255 );
			isCharing = true;
		}
		else 
		{
			nodes["GOFaceIconGrp"].TweenPosition.PlayReverse();
			nodes["SPBg"].Sprite.SetDimensions( 117, 154 );
			nodes["SPBg"].Sprite.color = new Color32( 58, 93, 121, 255 );
			isCharing = false;
		}
	}
	
	// 야메 버전의 필살기 충전 연출
	private void SetRageInfo( int count, float RageGuage ) 
	{
		// Five charge slots, SPCharging_1 to SPCharging_5: slots up to count are full, slot
		// count+1 shows the partial gauge as a fraction of 100, and the rest are empty. With count
		// 2 and gauge 40, slots 1 and 2 are 1, slot 3 is 0.4, and slots 4 and 5 are 0.
		for( int i = 1; i <= 5; i ++ )
		{
			string name = string.Format( "SPCharging_" + i );
			
			if( i <= count )
				nodes[name].Sprite.fillAmount = 1;
			else
			{
				nodes[name].Sprite.fillAmount = 0;
				
				if( i == count + 1 )
					nodes[name].Sprite.fillAmount = RageGuage / 100 ;
			}
		}
		
		// The pose changes only on a transition: it turns on at the first charge and off when
		// charges drop below one.
		if( count > 0 && isCharing == false )
			SetCharing( true );
		else if( count < 1 && isCharing == true )
			SetCharing( false );
	}
	
	private void UseRageMode( GameObject go ) 
	{
		if( isCharing == false )
			return;
	}
}
