/*
 * Shows one auto-reward entry as an icon, a grade frame, and level and count labels. Init looks up
 * the child sprites and labels by name once and keeps the lookup in nodesGrp. It then stores the
 * count and reward type and calls SetData. SetData hides both icon sprites, picks the item or
 * weapon icon and the label text by reward type, and finally sets the grade frame from
 * GetGradeIconName. Stone, gold, diamond and karma rewards use fixed icons from one shared atlas,
 * while weapon and box rewards take their atlas and icon names from the caller.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Enum;
using App.UI;
using Core.BigInt;

public class DgAutoRewardItem : MonoBehaviour
{
	private UISprite gradeIconSprite;
	private UISprite itemIconSprite;
	private UISprite WeaponIconSprite;

	private UILabel itemLevelLabel;
	private UILabel itemCountLabel;

	private int AutoRewardCount;
	private int AutoRewardType;

	/// <summary>
	/// Child nodes keyed by name; it stays null until the first Init, which is how Init knows
	/// SetObject has not run yet.
	/// </summary>
	private Dictionary<string, UnityNode> nodesGrp;

	public void Init( int nRewardType, int nRewardGrade, string strRewardAtlasName, string strRewardIconName, int nRewardLevel, int nRewardCount, int nRewardIndex )
	{
		if( nodesGrp == null )
			SetObject();

		AutoRewardCount = nRewardCount;
		// SetData switches on the stored type rather than on a parameter, so the type has to be
		// stored before the call below.
		AutoRewardType = nRewardType;

		SetData( nRewardGrade, strRewardAtlasName, strRewardIconName, nRewardLevel, nRewardCount );
	}

	void SetObject()
	{
		// Every key looked up below must exist as a child name under this object, or the
		// dictionary indexer throws.
		nodesGrp = Global.Manager.UI.Util.GetAllChild( transform );

		gradeIconSprite = nodesGrp["SPGradeIcon"].Sprite;
		itemIconSprite = nodesGrp["SPItemIcon"].Sprite;
		WeaponIconSprite = nodesGrp["SPWeaponIcon"].Sprite;

		itemLevelLabel = nodesGrp["LBLevel"].Label;
		itemCountLabel = nodesGrp["LBCount"].Label;
	}

	void SetData( int nRewardGrade, string strRewardAtlasName, string strRewardIconName, int nRewardLevel, int nRewardCount )
	{
		// Both icons start hidden so only the one a case turns on is visible; for a type not
		// listed in the switch, both stay hidden and the labels keep their earlier text.
		WeaponIconSprite.gameObject.SetActive( false );
		itemIconSprite.gameObject.SetActive( false );

		switch( ( REWARD_TYPE )AutoRewardType )
		{
		case REWARD_TYPE.STONE:
			if (itemIconSprite)
			{
				itemIconSprite.gameObject.SetActive(true);
				itemIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get( "Atlas/Common/NewDungeonAtlas" );
				itemIconSprite.spriteName = "Dungeon_Reward_Icon_Stone_Big";
			}				
			if ( itemLevelLabel ) 
			{
				itemLevelLabel.text = string.Empty;
			}
			if (itemCountLabel) 
			{
				// Stone counts print as a plain integer, while gold, diamond and karma counts go
				// through BigInteger.ToDisplay.
				itemCountLabel.text = "x" + AutoRewardCount.ToString();
			}
			break;
		case REWARD_TYPE.GOLD:
			VisibleSprite( false );
			if ( itemIconSprite )
			{
				itemIconSprite.gameObject.SetActive( true );
				itemIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get( "Atlas/Common/NewDungeonAtlas" );
				itemIconSprite.spriteName = "Dungeon_Reward_Icon_Gold_Big";
			}
			if ( itemLevelLabel ) 
			{
				itemLevelLabel.text = string.Empty;
			}
			if ( itemCountLabel ) 
			{
				BigInteger count = ( BigInteger )AutoRewardCount;
				itemCountLabel.text = "x" + count.ToDisplay( false );
			}
			break;
		case REWARD_TYPE.DIAMOND:
			VisibleSprite( false );
			if (itemIconSprite) 
			{
				itemIconSprite.gameObject.SetActive(true);
				itemIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get( "Atlas/Common/NewDungeonAtlas" );
				itemIconSprite.spriteName = "Dungeon_Reward_Icon_Dia_Big";
			}
			if ( itemLevelLabel ) 
			{
				itemLevelLabel.text = string.Empty;
			}
			if ( itemCountLabel ) 
			{
				BigInteger count = ( BigInteger )AutoRewardCount;
				itemCountLabel.text = "x" + count.ToDisplay( false );
			}
			break;
		case REWARD_TYPE.ARMS:
		case REWARD_TYPE.WEAPON:
			VisibleSprite( true );
			if ( WeaponIconSprite )
			{
				WeaponIconSprite.gameObject.SetActive( true );
				// Weapon art comes from the caller: the atlas name is appended to the common atlas
				// folder, and the icon name is used as given.
				WeaponIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get( "Atlas/Common/" + strRewardAtlasName );
				WeaponIconSprite.spriteName = strRewardIconName;
			}
			if ( itemLevelLabel )
			{
				// Only weapon and arms rewards show a level; for example, level 7 prints "Lv 7".
				itemLevelLabel.text = "Lv " + nRewardLevel.ToString();
			}
			if ( itemCountLabel )
			{
				itemCountLabel.text = "x" + AutoRewardCount.ToString();
			}
			break;
		case REWARD_TYPE.ARMS_BOX:
			VisibleSprite( true );
			if ( WeaponIconSprite )
			{
				WeaponIconSprite.gameObject.SetActive( true );
				WeaponIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get( "Atlas/Common/" + strRewardAtlasName );
				WeaponIconSprite.spriteName = strRewardIconName;
			}
			if ( itemLevelLabel )
			{
				itemLevelLabel.text = string.Empty;
			}
			if ( itemCountLabel )
			{
				// A box shows neither a level nor a count.
				itemCountLabel.text = string.Empty;
			}
			break;
		case REWARD_TYPE.KARMA:
			if (itemIconSprite)
			{
				itemIconSprite.gameObject.SetActive(true);
				itemIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get( "Atlas/Common/NewDungeonAtlas" );
				itemIconSprite.spriteName = "Dungeon_Reward_Icon_Soul_Big";
			}	
			if ( itemLevelLabel ) 
			{
				itemLevelLabel.text = string.Empty;
			}
			if ( itemCountLabel ) 
			{
				BigInteger count = ( BigInteger )AutoRewardCount;
				itemCountLabel.text = "x" + count.ToDisplay( false );
			}
			break;
		}

		if ( gradeIconSprite )
		{
			// The grade frame is turned on for every reward type, including types the switch does
			// not handle.
			gradeIconSprite.gameObject.SetActive( true );
			string spriteName = GetGradeIconName( nRewardGrade );
			gradeIconSprite.spriteName = spriteName;
		}
	}

	/// <summary>
	/// Shows exactly one of the two icon sprites: the weapon one when true, the item one otherwise.
	/// </summary>
	void VisibleSprite( bool bIsWeapon )
	{
		itemIconSprite.gameObject.SetActive( !bIsWeapon );
		WeaponIconSprite.gameObject.SetActive( bIsWeapon );
	}

	/// <summary>
	/// Maps grade 0 to Box006 and grades 1 to 5 to Box001 through Box005; for example, grade 3
	/// gives "05_Weapon_Box003". Any other grade returns an empty sprite name.
	/// </summary>
	string GetGradeIconName( int nGrade )
	{
		string spriteName = string.Empty;

		switch( nGrade )
		{
		case 0:
			spriteName = "05_Weapon_Box006";
			break;
		case 1:
			spriteName = "05_Weapon_Box001";
			break;
		case 2:
			spriteName = "05_Weapon_Box002";
			break;
		case 3:
			spriteName = "05_Weapon_Box003";
			break;
		case 4:
			spriteName = "05_Weapon_Box004";
			break;
		case 5:
			spriteName = "05_Weapon_Box005";
			break;
		}

		return spriteName;
	}
}
