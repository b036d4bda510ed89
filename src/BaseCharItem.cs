/*
 * Shows one character's icon, level and grade, and whether the player can afford its next
 * level-up, switching between a charged and a normal cost display. Init caches child widgets found
 * by name and must run before the other methods, which read those cached references and the unit
 * data at idx. IsAbleLevelUp compares current gold with the unit's level-up cost and a level cap.
 * It also finishes a character-training tutorial once the targeted unit reaches the level stored
 * by AttachCharItemTutorial. ScaleParticle chains a scale tween into the touch particle and a
 * caller-supplied action.
 */
using UnityEngine;
using System;

using App.UI;
using Table.Sheet;
using Core.Utils;
using Core.BigInt;

public class BaseCharItem : MonoBehaviour 
{
	public GameObject			faceGrp;
	public GameObject			levGrp;
	public GameObject			gradeGrp;
	public GameObject			infoGrp;
	public UISprite				charIcon;

	/// <summary>
	/// Key into Global.Manager.UI.Data.Unit; set only by Init and reused by every display refresh.
	/// </summary>
	int							idx;
	
	UILabel						levelLabel;
	UILabel						gradeLabel;
	Transform					bgGrp;

	UILabel						levelUpCostInfo;
	UISprite					levelUpCostInfoGraph;
	UISprite					_LevleUpBG;

	ParticleSystem 				particel;

	/// <summary>
	/// Last gold amount and level-up cost read by IsAbleLevelUp, kept as fields between refreshes.
	/// </summary>
	BigInteger 					_IsAbleLevelUp_curCost 	= new BigInteger();
	BigInteger 					_IsAbleLevelUp_cost 	= new BigInteger();


	UISprite					LevelUpbg;						// 레벨업=> 레벨 표시여부 스프라이트.
	UISprite					LevelUpArrow;					// 레벨업=> 화실표

	public bool					bIsTutorial = false;
	/// <summary>
	/// Level the tutorial unit must reach and the unit index it applies to; both go back to 0 when
	/// the tutorial clears.
	/// </summary>
	int							iTutorialCount;
	int							nTutorialTargetIndex;

	public int Idx { get { return idx; } }

	/// <summary>
	/// Child lookups use fixed child names, so a prefab missing one fails here. The particle is
	/// created only when none exists yet, so calling Init again on a reused item does not stack
	/// effects.
	/// </summary>
	public virtual void Init(int charIdx)
	{
		idx = charIdx;
		charIcon.spriteName = Global.Manager.UI.Util.GetCharcterIcon(charIdx, false);

		levelLabel = levGrp.transform.Find("Label").GetComponent<UILabel>();
		gradeLabel = gradeGrp.transform.Find("Label").GetComponent<UILabel>();
		bgGrp = infoGrp.transform.Find("BgGrp");
		levelUpCostInfo = infoGrp.transform.Find("GoldGrp").Find("Label").GetComponent<UILabel>();
		levelUpCostInfoGraph = infoGrp.transform.Find("ProcessGrp").Find("Front").GetComponent<UISprite>();
		_LevleUpBG = levGrp.transform.Find("ChargedBG").GetComponent<UISprite>();

		SetDisplay();
		IsAbleLevelUp();

		if (particel == null)
		{
			SetParticel();
		}
	}

	public virtual void SetDisplay()
	{
		SetLevelText();
		SetGradeText();
	}

	public void SetLevelText()
	{
		int lev = Global.Manager.UI.Data.Unit[idx].Base.Level;
		string levValueStr = lev.ToString();

		int fontSize = 0;
		// Levels of one to three digits use size 20 and longer ones 16; for example level 1234 has
		// four characters and gets 16.
		switch(levValueStr.Length)
		{
		case 1:		fontSize = 20;				break;
		case 2:		fontSize = 20;				break;
		case 3:		fontSize = 20;				break;
		default:	fontSize = 16;				break;
		}
		levelLabel.fontSize = fontSize;
		levelLabel.text = levValueStr;
	}

	public void SetGradeText()
	{
		int grade = Global.Manager.UI.Data.Unit[idx].Base.Grade;
		// Grade 0 hides the grade badge instead of showing a zero.
		if(grade == 0)
		{
			gradeGrp.SetActive(false);
		}
		else
		{
			gradeGrp.SetActive(true);
			gradeLabel.text = grade.ToString();
		}
	}

	void SetParticel()
	{
		string path = "Effect/eff_UI_touch";
		var effecPrefab = Global.Manager.Resource.LoadUiResource(path, true);
		GameObject effect = NGUITools.AddChild(faceGrp, effecPrefab);
		effect.name = "LevelUpEffect";
		effect.transform.localPosition = new Vector3(0, -15, 0);
		particel = effect.transform.Find("eff_ring").GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Level-up is allowed only when gold is at least the cost and the level is below the table cap
	/// plus the player's MAX_CHAR_LV stat. For example, with a cap of 100 and a stat of 5, a level
	/// 104 unit can still level up but a level 105 unit cannot.
	/// </summary>
	public void IsAbleLevelUp()
	{
		_IsAbleLevelUp_curCost 	= Global.Data.User.Assets[App.Enum.ASSET.GOLD].Value;
		_IsAbleLevelUp_cost		= Global.Manager.UI.Data.Unit[idx].GetLevelUpCost();

		int lev = Global.Manager.UI.Data.Unit[idx].Base.Level;
		levelUpCostInfo.text = _IsAbleLevelUp_cost.ToDisplay(false);

		if (_IsAbleLevelUp_curCost >= _IsAbleLevelUp_cost && 
			lev < (int)Singleton<TableConst>.Instance.CHAR_MAX_LEVEL + Global.Data.User.GetPlayerReadStats()[App.Enum.STATS.MAX_CHAR_LV])
		{
			_LevleUpBG.gameObject.SetActive(true);
			bgGrp.Find("ChargedGrp").gameObject.SetActive(true);
			bgGrp.Find("NormorlGrp").gameObject.SetActive(false);
			faceGrp.GetComponent<TweenPosition>().PlayForward();
			levelUpCostInfoGraph.fillAmount = 1.0f;
		}
		else
		{
			UILabel NormalLabel = bgGrp.Find("NormorlGrp").Find("Label").GetComponent<UILabel>();
			_LevleUpBG.gameObject.SetActive(false);
			bgGrp.Find("ChargedGrp").gameObject.SetActive(false);
			bgGrp.Find("NormorlGrp").gameObject.SetActive(true);
			faceGrp.GetComponent<TweenPosition>().PlayReverse();
			// When level-up is not allowed, the bar fills completely if gold exceeds the cost (the
			// level-cap case); otherwise it shows gold divided by cost.
			if (_IsAbleLevelUp_curCost > _IsAbleLevelUp_cost)
			{
				levelUpCostInfoGraph.fillAmount = 1.0f;
			}
			else
			{
				levelUpCostInfoGraph.fillAmount = (_IsAbleLevelUp_curCost / _IsAbleLevelUp_cost).ToFloat();
			}

			// At the cap the cost text becomes a dash and the button shows a table text instead of
			// LevelUp.
			if (lev >=(int)Singleton<TableConst>.Instance.CHAR_MAX_LEVEL+Global.Data.User.GetPlayerReadStats()[App.Enum.STATS.MAX_CHAR_LV])
			{
				levelUpCostInfo.text = "-";
				NormalLabel.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_067"].Text;
			}
			else
			{
				NormalLabel.text = "LevelUp"; 
			}
		}

		// Widgets under ChargedGrp are looked up once and then cached.
		if (LevelUpbg == null)
		{
			LevelUpbg = bgGrp.Find("ChargedGrp").Find("Back").GetComponent<UISprite>();
		}
		if (LevelUpArrow == null)
		{
			LevelUpArrow = bgGrp.Find("ChargedGrp").Find("Front").GetComponent<UISprite>();
		}

		// The arrow hint appears only for units below level 10 while the party level is below 3.
		if (lev < 10 && Global.Data.User.PartyLv < 3)
		{
			LevelUpArrow.gameObject.SetActive(true);
		}
		else
		{
			LevelUpArrow.gameObject.SetActive(false);
		}

		// Completes the tutorial once this item is the target and its level has reached the
		// required count. The click marker is hidden, sorting is restored and the state is
		// cleared, so this runs once.
		if(bIsTutorial==true && iTutorialCount<=lev && nTutorialTargetIndex==Idx) // 튜토리얼 캐릭터 육성 했을때.
		{
			bIsTutorial = false;
			Global.Manager.UI.Panel.ClearTutorial(Global.Manager.UI.Panel.GetProgressTutorialIndex());
			bgGrp.Find("TutorialClick").gameObject.SetActive(false);
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.gameObject, false, 5);
			iTutorialCount = 0;
			nTutorialTargetIndex = 0;
		}

	}		

	public void PlayParticle()
	{
		particel.Play();
	}

	/// <summary>
	/// Handlers are cleared before adding, so repeated calls run only the latest action. The tween
	/// restarts from its beginning and, when finished, plays the particle and then invokes action.
	/// </summary>
	public void ScaleParticle(Action action)
	{
		TweenScale tween = faceGrp.GetComponent<TweenScale>();

		tween.onFinished.Clear();
		tween.onFinished.Add(new EventDelegate(() => 
		                                       {
			PlayParticle();
			action();
		}));

		tween.ResetToBeginning();
		tween.PlayForward();
	}

	/// <summary>
	/// If the target unit is already at or above iCount, the tutorial is cleared at once and
	/// nothing is attached. Otherwise goAttach is parented under TutorialClick and the item is
	/// raised in tutorial sorting until IsAbleLevelUp sees the level reached.
	/// </summary>
	public void AttachCharItemTutorial( GameObject goAttach, int iCount, int nTargetIndex)
	{
		int lev = Global.Manager.UI.Data.Unit[nTargetIndex].Base.Level;

		if(iCount <=lev) // 튜토리얼 발동 레벨보다 지금 튜토리얼 발동 조건 수가 높으면 여길 건너뜀...
		{
			Global.Manager.UI.Panel.ClearTutorial(Global.Manager.UI.Panel.GetProgressTutorialIndex());
			return;
		}

		bIsTutorial = true;
		iTutorialCount = iCount;
		nTutorialTargetIndex = nTargetIndex;
		bgGrp.Find("TutorialClick").gameObject.SetActive(true);
		Global.Manager.UI.Util.SetChild(bgGrp.Find("TutorialClick").gameObject, goAttach);
		Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.gameObject, true, 0);
	}
}		
