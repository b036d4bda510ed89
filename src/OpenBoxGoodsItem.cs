/*
 * Fills one reward row of the box-open panel from a BoxOpenPanel.BoxGoods entry, reading
 * reward.type as App.Enum.REWARD_TYPE and reward.value as a key into table and weapon data. Init
 * caches child nodes by name on first use, turns off the optional particle objects, stores the
 * reward and runs SetData. Each SetData step rewrites one part of the row: background and progress
 * bar, level label, title, count labels, icon and guild mark. For weapon rewards several steps
 * read the same weapon entry at reward.value. idx reports -1 after ClearData and otherwise the
 * held reward's idx.
 */
using UnityEngine;
using Table;
using System.Collections.Generic;
using Core.BigInt;
using App.UI;

/// <summary>
/// Box open 패널 보상 항목
/// </summary>
public class OpenBoxGoodsItem : MonoBehaviour
{
    #region variables

    //---------------------------------------------------------
    // Private 변수
	private Dictionary<string, UnityNode> nodes;

	/// <summary>
	/// Null before Init and after ClearData; every SetData step dereferences it, so SetData must
	/// only run after Init has assigned it.
	/// </summary>
	private BoxOpenPanel.BoxGoods reward;

	/// <summary>
	/// Kept across Init calls, so a reused row fetches a weapon atlas from the pool only when the
	/// needed atlas name changes.
	/// </summary>
	private UIAtlas atlas;

    #region RewardItemRecycle
    public int idx
    {
        get
        {
            if (reward == null)
            {
                return -1;
            }
            return reward.idx;
        }
    }
    //---------------------------------------------------------
    #endregion
    // Serialized Private 변수
    #region Serialized

    public GameObject goGuild;
    /// <summary>
    /// Public, but Init overwrites it on the first call with an effect player bound to the
    /// GOEffectGrp node.
    /// </summary>
    public EFUIPartclePlay partclePlay;
    public GameObject partcleArtifact;
    public GameObject partcleLegendary;
    public GameObject particleHoly;

    #endregion

	#endregion

	#region Init

	/// <summary>
	/// 초기화
	/// 오픈박스 보상을 데이터에 따라 초기화
	/// </summary>
	public void Init(BoxOpenPanel.BoxGoods reward)
	{
		// The name-to-node lookup is built once per component; later Init calls reuse the cached
		// lookup and the same effect player.
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
            partclePlay = new EFUIPartclePlay(nodes["GOEffectGrp"].transform, "Effect/eff_box_open");
		}

        // 파티클 이펙트가 있을 경우 끔
        if (partcleArtifact != null)
        {
            partcleArtifact.SetActive(false);
        }
        if (partcleLegendary != null)
        {
            partcleLegendary.SetActive(false);
        }
        if (particleHoly != null)
        {
            particleHoly.SetActive(false);
        }


		// SetData and its steps read the reward through this field, not the parameter, so the
		// assignment must come before SetData.
		this.reward = reward;

        SetData();
	}


    #region RewardItemRecycle
    /// <summary>
    /// Only drops the reward reference; cached nodes, the atlas and the displayed widgets stay as
    /// they are until the next Init.
    /// </summary>
    public void ClearData()
    {
        this.reward = null;
    }
    //-----------------------------------------------------------------
    #endregion
	#endregion 

	#region SetData

	void SetData()
	{
		// 아이콘 변경
		SetIcon();
		// 프로세스 바 변경
		SetProcess();
		// 서브정보 ex)레벨업, 돌파
		SetSubInfoLabel();
		// Title 변경
		SetNameLabel();
		// 아이템의 갯수를 수정
		SetRewardCount();
		// 보상에 따른 이미지 설정
		SetItem();
        // 파티클 설정
        SetParticel();
        // 길드 아이콘 설정
        SetGuildIcon();
    }

	/// <summary>
	/// 아이템 아이콘 변경
	/// </summary>
	void SetIcon()
	{
		switch((App.Enum.REWARD_TYPE)this.reward.type)
		{
			case App.Enum.REWARD_TYPE.STONE:
			case App.Enum.REWARD_TYPE.DIAMOND:
			case App.Enum.REWARD_TYPE.GOLD:
			case App.Enum.REWARD_TYPE.CHARACTER:
			case App.Enum.REWARD_TYPE.DUNGEON_TICKET:
            case App.Enum.REWARD_TYPE.PVP_COIN:
			case App.Enum.REWARD_TYPE.SHOP_BUFF:
			case App.Enum.REWARD_TYPE.COSTUME:
				break;
            // 무기 
			case App.Enum.REWARD_TYPE.ARMS:
				int value = Manager.Inst.Data.pArms.Items[this.reward.value].Grade;
                break;
		}
	}

	/// <summary>
	/// 아이템의 프로세스 바 변경
	/// </summary>
	void SetProcess()
	{
        // 아이템 등급
        int itemType = 0;

        // If either check fails, itemType stays 0. Grades outside 0 to 5 also leave it 0, because
        // the switch below has no default.
        if (reward.type != 6 //사용자 재화일 경우 제외
            && reward.value != 0)//value가 0인 데이터가 갖고 있음
		{
            switch(Global.Manager.UI.Data.Weapon.items[this.reward.value].GetGrade())
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
                    itemType = Global.Manager.UI.Data.Weapon.items[this.reward.value].GetGrade();
					break;
			}
		}

        // 무기는 강화도 시키기 때문에 예외처리.......하드코딩 ..........
		if(this.reward.type == (int)App.Enum.REWARD_TYPE.ARMS)
		{
			this.nodes["GOProcessGrp"].GameObject.SetActive(true);
            int levelupCount = Global.Manager.UI.Data.Weapon.items[this.reward.value].GetLevelUpItemCount();
            App.Net.WeaponItem weapon = Global.Manager.UI.Data.Weapon.items[this.reward.value].Base;
            
			// 게이지바 조절
			float progress = (float)weapon.Count/(float)levelupCount;
            // Clamps the fill so an overfull count does not stretch the bar: Count 7 with
            // levelupCount 5 gives 1.4, drawn as 1, while Count 3 gives 0.6.
            progress = progress > 1f ? 1f : progress;
			// The bar fills by scaling SPFront along x only.
			this.nodes["SPFront"].transform.localScale = new Vector3(progress, 1, 0);
            // Uses the same threshold as SetSubInfoLabel, so the up icon and the next-level label
            // appear together.
            if (weapon.Count >= levelupCount)
            {
                // 레벨업 이미지 활성화
                this.nodes["GOUpIcon"].GameObject.SetActive(true);
            }
            else
            {
                this.nodes["GOUpIcon"].GameObject.SetActive(false);
            }

			// Tier 조절
            this.nodes["SPBg"].Sprite.spriteName = "05_Weapon_Box00" + itemType;

			// 카운트 조절
			this.nodes["LBNowCount"].Label.text = weapon.Count +" / "+ levelupCount;
		}
		else
		{
			this.nodes["GOProcessGrp"].GameObject.SetActive(false);
            // Non-weapon rewards hide the bar and always use suffix 6, giving 05_Weapon_Box006.
            this.nodes["SPBg"].Sprite.spriteName = "05_Weapon_Box00" + 6;
		}
    }

	/// <summary>
	/// 하단 서브 정보
	/// 무기의 경우 레벨업, 절대자 표시 해야함
	/// </summary>
	void SetSubInfoLabel()
	{
		// 무기일 경우
		if(this.reward.type == (int)App.Enum.REWARD_TYPE.ARMS)
		{
			int levelupCount = Global.Manager.UI.Data.Weapon.items[this.reward.value].GetLevelUpItemCount();
			App.Net.WeaponItem weapon = Global.Manager.UI.Data.Weapon.items[this.reward.value].Base;

			if(weapon.Count >= levelupCount)
			{
				// 레벨업
				this.nodes["LBLevel"].GameObject.SetActive(true);
				// Shows the level the weapon will reach, e.g. Level 4 displays LV.5.
				this.nodes["LBLevel"].Label.text = "LV."+ (weapon.Level + 1);
			}
			else
			{
				// 레벨업 미달
				this.nodes["LBLevel"].GameObject.SetActive(false);
			}
		}
		else
		{
			// 무기가 아닌 경우 Off
			this.nodes["LBLevel"].GameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Title을 변경
	/// </summary>
	void SetNameLabel()
	{
		// DUNGEON_TICKET and any type without a case leave the title empty.
		string name = string.Empty;
		switch((App.Enum.REWARD_TYPE)this.reward.type)
		{
			case App.Enum.REWARD_TYPE.STONE:
				name = Global.Manager.UI.Util.UIText("UI_ETC_056");
				break;
			case App.Enum.REWARD_TYPE.DIAMOND:
				name = Global.Manager.UI.Util.UIText("UI_ETC_057");
				break;
			case App.Enum.REWARD_TYPE.GOLD:
				name = Global.Manager.UI.Util.UIText("UI_ETC_043");
				break;
            case App.Enum.REWARD_TYPE.PVP_TICKET:
                name = Global.Manager.UI.Util.UIText("UI_ETC_182");
                break;
            case App.Enum.REWARD_TYPE.PVP_COIN:
                name = Global.Manager.UI.Util.UIText("UI_ETC_181");
                break;
			case App.Enum.REWARD_TYPE.ARMS:
                App.Net.WeaponItem weapon = Global.Manager.UI.Data.Weapon.items[this.reward.value].Base;

                // The name comes from the arms table at weapon.Idx of the owned entry. The grade
                // line uses key UI_ArmGradeName_00 plus the grade, e.g. UI_ArmGradeName_003.
                name = name + Manager.Inst.Data.pArms.Items[weapon.Idx].Name + "\n";
				name+= Global.Manager.UI.Util.UIText("UI_ArmGradeName_00"+Global.Manager.UI.Data.Weapon.items[this.reward.value].GetGrade());
				break;
			case App.Enum.REWARD_TYPE.DUNGEON_TICKET:
				break;
			case App.Enum.REWARD_TYPE.CHARACTER:
                name = Manager.Inst.Data.pCharacter.Items[this.reward.value].Name;
				break;
			case App.Enum.REWARD_TYPE.SHOP_BUFF:
				name = Manager.Inst.Data.pShop.Items[this.reward.value].Name;
				break;
			case App.Enum.REWARD_TYPE.COSTUME:
				name = Manager.Inst.Data.pCostume.Items[this.reward.value].Name;
				break;
		}

		this.nodes["LBTitle"].Label.text = name;
	}

	/// <summary>
	/// 우측 아이템 갯수를 설정
	/// </summary>
	void SetRewardCount()
	{
        // Currency types show a formatted amount in the centre label. ARMS and DUNGEON_TICKET show
        // the plain count next to the unit label. CHARACTER and COSTUME always show 1.
        string count = string.Empty;
        switch ((App.Enum.REWARD_TYPE)this.reward.type)
		{
		case App.Enum.REWARD_TYPE.STONE:
		case App.Enum.REWARD_TYPE.DIAMOND:
		case App.Enum.REWARD_TYPE.GOLD:
        case App.Enum.REWARD_TYPE.PVP_TICKET:
        case App.Enum.REWARD_TYPE.PVP_COIN:
			this.nodes["LBUnit"].GameObject.SetActive(false);
            // reward.count is cast to long and formatted by BigInteger.ToDisplay for the centre
            // label.
            BigInteger item = new Core.BigInt.BigInteger((long)reward.count);
            count = item.ToDisplay(false);
            this.nodes["LBItemCount"].GameObject.SetActive(false);
            this.nodes["LBCenterItemCount"].GameObject.SetActive(true);
            // Label dimensions are set here and in the ARMS branch only; the CHARACTER and COSTUME
            // branch keeps whatever size the label last had.
            this.nodes["LBCenterItemCount"].Label.SetDimensions(105, 34);
            this.nodes["LBCenterItemCount"].Label.text = count;
			break;
        case App.Enum.REWARD_TYPE.ARMS:
        case App.Enum.REWARD_TYPE.DUNGEON_TICKET:
            this.nodes["LBUnit"].GameObject.SetActive(true);
            count +=  reward.count.ToString();
            this.nodes["LBItemCount"].GameObject.SetActive(true);
            this.nodes["LBCenterItemCount"].GameObject.SetActive(false);
            this.nodes["LBItemCount"].Label.SetDimensions(32, 34);
            this.nodes["LBItemCount"].Label.text = count;
            break;
        case App.Enum.REWARD_TYPE.CHARACTER:
        case App.Enum.REWARD_TYPE.COSTUME:
            this.nodes["LBUnit"].GameObject.SetActive(false);
            this.nodes["LBItemCount"].GameObject.SetActive(false);
            this.nodes["LBCenterItemCount"].GameObject.SetActive(true);
            this.nodes["LBCenterItemCount"].Label.text = "1";
            break;
        // Sets no text, so LBCenterItemCount keeps whatever text it already holds from earlier use
        // of this row or from the prefab.
        case App.Enum.REWARD_TYPE.SHOP_BUFF:
            this.nodes["LBUnit"].GameObject.SetActive(false);
            this.nodes["LBItemCount"].GameObject.SetActive(false);
            this.nodes["LBCenterItemCount"].GameObject.SetActive(true);
            this.nodes["LBUnit"].GameObject.SetActive(false);
            break;
        }
	}

	/// <summary>
	/// Reward 타입에 따라 아이템 설정
	/// </summary>
	void SetItem()
	{
		// Every icon widget is switched off first so a reused row shows only the icon chosen
		// below; a type with no case ends with none visible.
		this.nodes["GOAssetGrp"].GameObject.SetActive(false);
        this.nodes["SPCharIcon"].GameObject.SetActive(false);
        this.nodes["SPWeaponIcon"].GameObject.SetActive(false);
        this.nodes["SPSingeAsset"].GameObject.SetActive(false);
        this.nodes["SPShopBuff"].GameObject.SetActive(false);
        this.nodes["SPStone"].GameObject.SetActive(false);
        

		switch((App.Enum.REWARD_TYPE)this.reward.type)
		{
			case App.Enum.REWARD_TYPE.DIAMOND:
				this.SetAssetIcon("icon_dia_01");
				break;
			case App.Enum.REWARD_TYPE.GOLD:
				this.SetAssetIcon("icon_gold_01");
				break;
			case App.Enum.REWARD_TYPE.STONE:
				this.SetAssetStoneIcon();
				break;
			case App.Enum.REWARD_TYPE.PVP_TICKET:
				this.SetAssetIcon("icon_pvp01");
				break;
            // pvp코인
			case App.Enum.REWARD_TYPE.PVP_COIN:
                this.SetAssetIcon("icon_pcoin02");
				break;
			case App.Enum.REWARD_TYPE.CHARACTER:
				this.nodes["SPCharIcon"].GameObject.SetActive(true);
				this.nodes["SPCharIcon"].Sprite.spriteName = Manager.Inst.Data.pCharacter.Items[this.reward.value].CharacterIcon;
				break;
			case App.Enum.REWARD_TYPE.DUNGEON_TICKET:
				this.nodes["SPSingeAsset"].GameObject.SetActive(true);
				break;
			case App.Enum.REWARD_TYPE.ARMS:
				this.nodes["SPWeaponIcon"].GameObject.SetActive(true);

				Table.Sheet.Arms.Item item = Manager.Inst.Data.pArms.Items[reward.value];

				string atlasName = "Big "+Manager.Inst.Data.pArms.Items[this.reward.value].Atlas_Name;

				// Fetches from the pool only when nothing is cached or the cached atlas name
				// differs, so consecutive weapons from one atlas share a single fetch.
				if(this.atlas == null || (this.atlas != null && this.atlas.name != atlasName) )
				{
					this.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/"+atlasName);
				}

				this.nodes["SPWeaponIcon"].Sprite.atlas = this.atlas;
				// Weapon sprite names are "w" followed by the table's Arm_Icon, looked up in the
				// atlas chosen above.
				this.nodes["SPWeaponIcon"].Sprite.spriteName =  "w"+item.Arm_Icon;

				break;
			case App.Enum.REWARD_TYPE.SHOP_BUFF:
				this.nodes["SPShopBuff"].GameObject.SetActive(true);
				break;
			case App.Enum.REWARD_TYPE.COSTUME:
				this.nodes["SPCharIcon"].GameObject.SetActive(true);
				this.nodes["SPCharIcon"].Sprite.spriteName = Manager.Inst.Data.pCostume.Items[this.reward.value].CharacterIcon;
                this.nodes["SPCharIcon"].Sprite.MakePixelPerfect();
                break;
			default:
				return;
		}
	}

    /// <summary>
    /// Every child of GOAssetGrp gets the same common icon atlas and sprite name, so all copies in
    /// the group show one currency icon.
    /// </summary>
    void SetAssetIcon(string spriteName)
	{
		this.nodes["GOAssetGrp"].GameObject.SetActive(true);
		for (int i = 0, j = this.nodes["GOAssetGrp"].transform.childCount; i < j; i++)
		{
            this.nodes["GOAssetGrp"].transform.GetChild(i).GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewCommon Icon");
            this.nodes["GOAssetGrp"].transform.GetChild(i).GetComponent<UISprite>().spriteName = spriteName;
		}
	}

	void SetAssetStoneIcon()
	{
		// Only activates SPStone and sets no sprite name, so the sprite shows whatever it already
		// holds.
		this.nodes["SPStone"].GameObject.SetActive(true);
    }

	/// <summary>
	/// 파티클 설정
	/// </summary>
	void SetParticel()
	{
		return;
	}

    void SetGuildIcon()
    {
        // The guild mark shows only for ARMS rewards whose table row has Guild equal to 1. A null
        // row, any other Guild value or any other reward type hides it.
        if(reward.type == (int)App.Enum.REWARD_TYPE.ARMS)
        {
            Table.Sheet.Arms.Item arms = Manager.Inst.Data.pArms.Items[reward.value];
            if(arms != null)
            {
                if(arms.Guild == 1)
                {
                    goGuild.SetActive(true);
                }
                else
                {
                    goGuild.SetActive(false);
                }
            }
            else
            {
                goGuild.SetActive(false);
            }
        }
        else
        {
            goGuild.SetActive(false);
        }
    }
    #endregion
}
