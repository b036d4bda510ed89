/*
 * Draws one row of a character's skill list and handles its level-up button. Init stores the skill
 * and calls SetData, which runs SetInfo and then SetLevelBtn. SetInfo fills the name, replaces
 * placeholders in the description with values computed from table rows for each skill kind, shows
 * the group for that kind and sets the level label. SetLevelBtn decides whether the upgrade button
 * is live or a locked state is shown. ClickLevelUpBtn levels the skill and redraws it. The
 * tutorial methods set bIsTutorial, which ClickLevelUpBtn reads to advance the tutorial.
 */
using App.Enum;
using App.UI;
using Core.BigInt;
using Core.Utils;
using static Global;
using JsonFx.Json;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public class SkillItem : MonoBehaviour
{
    private System.Collections.Generic.Dictionary<string, UnityNode> nodes;

    /// <summary>
    /// 파티클 실행
    /// </summary>
    private EFUIPartclePlay partclePlay;

    private GameObject upIcon;
    private TweenAlpha taUpIcon;
    private TweenAlpha taBgEff;
    private TweenPosition tpUpIcon;

    //TutorialUI setting
    private bool bIsTutorial = false;

    private Skill skill;

    private bool isAbleUp = true;

    public void Init(Skill skill)
    {
        this.skill = skill;
        // The node map is built only on the first Init. A row that the list recycles for another
        // skill reuses the same map.
        if (nodes == null)
        {
            nodes = Manager.UI.Util.GetAllChild(transform);
        }
        SetData();
    }

    private void SetData()
    {
        SetInfo();
        SetLevelBtn();
    }

    //리플렉션 좋은정보 자료 http://stackoverflow.com/questions/356403/using-c-sharp-to-set-an-objects-property-via-reflection
    protected object getObjValue(object obj, string name)
    {
        // Looks up a public instance property by its exact name and returns its value boxed, or
        // null when no such property exists. SetInfo casts the result to a float list, so a null
        // here makes the later Count or index access throw into SetInfo's catch.
        System.Type objT = obj.GetType();
        PropertyInfo pi_isAI = objT.GetProperty(name);
        if (pi_isAI == null)
        {
            return null;
        }
        obj = pi_isAI.GetValue(obj, null);
        return obj;
    }

    public void SetInfo()
    {
        // Every child of the label group is hidden before filling. Nothing in this method turns
        // any of them back on.
        for (int i = 0; i < nodes["GOLabelGrp"].transform.childCount; i++)
            nodes["GOLabelGrp"].transform.GetChild(i).gameObject.SetActive(false);
        nodes["LBSkillName"].Label.text = skill.name;

        UILabel labelTmp = nodes["LBSkillDesc"].Label;
        try
        {
            // Placeholders are brace-delimited tokens. When a description has none, it is shown
            // exactly as written.
            MatchCollection _collection = Regex.Matches(skill.desc, @"{([^}]*)}");
            if (_collection.Count == 0)
            {
                labelTmp.text = skill.desc;
            }
            else
            {
                // A level of 0 or below is treated as level 1 in every formula below, so an
                // unlearned skill previews its first-level values.
                int skillLv = (skill.level <= 0) ? 1 : skill.level;
                if (skill.skillType == SKILL_KIND.ACTIVE)
                {
                    labelTmp.text = skill.desc;

                    // The active row is looked up by skill.idx. A missing key throws, and the
                    // catch below then shows the raw description.
                    Table.Sheet.Active.Item _skillData = Table.Manager.Inst.Data.pActive.Items[skill.idx];
                    string _descLocalData = skill.desc;
                    for (int i = 0; i < _collection.Count; ++i)
                    {
                        string _tempStr = _collection[i].ToString();
                        // The first two characters and the closing brace are stripped. For the
                        // 14-character token "{xParameter.0}", Substring(2, 11) yields
                        // "Parameter.0", which is then split on the dot.
                        string _Attr = _tempStr.Substring(2, _tempStr.Length - 3);
                        string[] _descText = _Attr.Split('.');
                        // A ".Len" token is replaced by the count of strictly positive entries in
                        // the named list property. For the list [0.5, 0, 1.2], the token becomes
                        // "2".
                        if (_descText.Length > 1 && _descText[1] == "Len")
                        {
                            var v = (System.Collections.Generic.List<float>)getObjValue(_skillData, _descText[0]);
                            int ln = 0;
                            for (int j = 0; j < v.Count; ++j)
                            {
                                if (0f < v[j])
                                {
                                    ++ln;
                                }
                            }
                            _descLocalData = _descLocalData.Replace(_tempStr, ln.ToString());
                        }
                        else
                        {
                            float baseAdhValue = 0f, value = 0f;
                            bool isPercent = false;
                            switch (_descText[0])
                            {
                                case "Parameter":
                                    {
                                        // "Parameter.N" uses entry N. When Type is 4, the result
                                        // is (v[N] + Value_Level*lv)*100 shown as a percent: 0.2,
                                        // 0.05 and lv 3 give 35. Otherwise it is
                                        // v[N]*(1+Value_Level*(lv-1))*100: 1.5, 0.1 and lv 3 give
                                        // 180.
                                        int mCnt = System.Convert.ToInt32(_descText[1]);
                                        var v = (System.Collections.Generic.List<float>)getObjValue(_skillData, _descText[0]);
                                        if (_skillData.Type == 4)
                                        {
                                            value = (v[mCnt] + (_skillData.Value_Level * skillLv)) * 100f;
                                            isPercent = true;
                                        }
                                        else
                                        {
                                            baseAdhValue = v[mCnt];
                                            value = baseAdhValue * (1 + _skillData.Value_Level * (skillLv - 1)) * 100f;
                                        }

                                        break;
                                    }
                                case "Apply_Value":
                                    // This branch applies only when Type is 5. It reads the first
                                    // buff row of the group named by Buff_Par[0] and adds
                                    // Apply_Level for each level above 1. When Apply_Calc is 1 or
                                    // 3, the value becomes value*100-100, so 1.25 shows as 25.
                                    if (_skillData.Type == 5)
                                    {
                                        Table.Sheet.Buff.Item _buffData = Table.Manager.Inst.GenData.Buff[(int)_skillData.Buff_Par[0]][0];
                                        value = _buffData.Apply_Value + _buffData.Apply_Level * (skillLv - 1);
                                        if (_buffData.Apply_Calc == 1 || _buffData.Apply_Calc == 3)
                                        {
                                            value = (value * 100f) - 100f;
                                        }
                                    }
                                    break;
                                case "Apply_Time":
                                    if (_skillData.Type == 5)
                                    {
                                        Table.Sheet.Buff.Item _buffData = Table.Manager.Inst.GenData.Buff[(int)_skillData.Buff_Par[0]][0];
                                        // Apply_Time is taken unchanged from the buff row and does
                                        // not scale with the skill level.
                                        value = _buffData.Apply_Time;
                                    }
                                    break;
                                // When Type is 5, the value is 5 at level 1 and otherwise
                                // Value_Level*lv*200+5, so 0.1 at lv 3 gives 65. When Type is 3,
                                // it is Value_Level*lv*100. Any other type leaves the value at 0.
                                case "Value_Level":
                                    if (_skillData.Type == 5)
                                    {
                                        value = 5f;

                                        if (skillLv > 1)
                                        {
                                            //5 + 10 향상량 * (스킬 레벨) * 2 
                                            value = (_skillData.Value_Level * (skillLv)) * 100f * 2f + 5f;
                                        }
                                    }
                                    else if (_skillData.Type == 3)
                                    {
                                        value = _skillData.Value_Level * (skillLv) * 100f;
                                    }
                                    break;
                                // An unrecognised attribute name falls through with the value
                                // still 0, so its token is replaced by the display of zero.
                                default:
                                    break;
                            }
                            // The float is wrapped in a BigInteger only to use its ToDisplay
                            // formatting with the percent flag. It is disposed right after.
                            // Replace swaps every occurrence of this token text at once.
                            BigInteger _localValue = new BigInteger(value);
                            _descLocalData = _descLocalData.Replace(_tempStr, _localValue.ToDisplay(isPercent));
                            _localValue.Dispose();
                        }
                    }
                    // The label is set once, after every token has been replaced, so any exception
                    // midway leaves the catch to show the raw description.
                    labelTmp.text = _descLocalData;
                }
                else if (skill.skillType == SKILL_KIND.PASSIVE)
                {
                    Table.Sheet.Passive.Item _itemData = Table.Manager.Inst.Data.pPassive.Items[skill.idx];
                    STATS _type = (STATS)_itemData.Type;
                    System.Collections.Generic.List<float> _Parameter = _itemData.Parameter;
                    // ATK, DEF and HP passives scale Parameter[0] by lv raised to App.Stats.pADH1,
                    // with no scaling at level 1.
                    if (_type == STATS.ATK || _type == STATS.DEF || _type == STATS.HP)
                    {
                        labelTmp.text = Global.Utils.ToRichTextFmt(_collection, skill.desc, _Parameter[0] * ((skillLv > 1) ? UnityEngine.Mathf.Pow(skillLv, App.Stats.pADH1) : 1f));
                    }
                    else
                    {
                        // Other passive stats grow linearly: 2 + 0.5*(4-1) gives 3.5. The rounding
                        // check reads skill._passive.Type, not the table row type cast to _type
                        // above.
                        float _localValue = _Parameter[0] + _Parameter[1] * (skillLv - 1);
                        //스킬 설명에 표기되는 데이터 조정 (소수점 2째자리 까지만)
                        if (skill._passive.Type == 37)
                        {
                            double dLocalValue = System.Math.Round(_localValue, 2);
                            _localValue = (float)dLocalValue;
                        }
                        labelTmp.text = Global.Utils.ToRichTextFmt(_collection, skill.desc, _localValue);
                    }
                }
                else if (skill.skillType == SKILL_KIND.STANDBY)
                {
                    // Standby kinds are split by the row's Type. Any type not listed below leaves
                    // the label with the text it had before.
                    Table.Sheet.Standby.Item _standbyItem = Table.Manager.Inst.Data.pStandby.Items[skill.idx];
                    STANDBY_TYPE _type = (STANDBY_TYPE)_standbyItem.Type;
                    if (_type == STANDBY_TYPE.GET_STONE)
                    {
                        System.Collections.Generic.List<float> _Parameter = _standbyItem.Parameter;
                        labelTmp.text = Global.Utils.ToRichTextFmt(_collection, skill.desc, _Parameter[0] + _Parameter[1] * (skillLv - 1));
                    }
                    else if (_type == STANDBY_TYPE.RANDOM_SKILL)
                    {
                        System.Collections.Generic.List<float> _Parameter = _standbyItem.Parameter;
                        Table.Sheet.Active.Item _skillDataItem = Table.Manager.Inst.Data.pActive.Items[_standbyItem.SkillID];

                        // The description is first formatted with the linked active skill's name
                        // as {0}. Then " {0:P}%" is appended and the braces are matched again, so
                        // ToRichTextFmt fills in the level-scaled rate. The name is formatted in
                        // once more at the end. Stray braces in desc raise a FormatException,
                        // which the catch handles.
                        string _desc = string.Format(skill.desc, _skillDataItem.Name);
                        _desc = _desc + " {0:P}%";

                        _collection = Regex.Matches(_desc, @"{([^}]*)}");
                        _desc = Global.Utils.ToRichTextFmt(_collection, _desc, _Parameter[0] + _Parameter[1] * (skillLv - 1));

                        labelTmp.text = string.Format(_desc, _skillDataItem.Name);
                    }
                    else if (_type == STANDBY_TYPE.STAGE_SKILL)
                    {
                        System.Collections.Generic.List<float> _Parameter = _standbyItem.Parameter;
                        Table.Sheet.Active.Item _skillDataItem = Table.Manager.Inst.Data.pActive.Items[_standbyItem.SkillID];

                        labelTmp.text = string.Format(skill.desc, _skillDataItem.Name);
                    }
                }
                else
                {
                    // Any other skill kind reads the standby table by idx. It uses the same stat
                    // split as passives: power scaling for ATK, DEF and HP, and linear growth
                    // otherwise.
                    Table.Sheet.Standby.Item _itemData = Table.Manager.Inst.Data.pStandby.Items[skill.idx];
                    STATS _type = (STATS)_itemData.Type;
                    System.Collections.Generic.List<float> _Parameter = _itemData.Parameter;
                    if (_type == STATS.ATK || _type == STATS.DEF || _type == STATS.HP)
                    {
                        labelTmp.text = Global.Utils.ToRichTextFmt(_collection, skill.desc, _Parameter[0] * ((skillLv > 1) ? UnityEngine.Mathf.Pow(skillLv, App.Stats.pADH1) : 1f));
                    }
                    else
                    {
                        labelTmp.text = Global.Utils.ToRichTextFmt(_collection, skill.desc, _Parameter[0] + _Parameter[1] * (skillLv - 1));
                    }
                }

            }
        }
        catch (System.Exception e)
        {
            // Any failure above shows the unformatted description and logs a warning instead of
            // leaving stale text. Such failures include a missing row, a bad list index, a null
            // property or a format error.
            labelTmp.text = skill.desc;
            DebugX.LogWarning(e);
        }

        UISprite spBg = nodes["SPBg"].Sprite;
        UILabel skillNameLabel = nodes["LBSkillName"].Label;

        UILabel skillDescLabel = nodes["LBSkillDesc"].Label;

        // All three kind groups are hidden and exactly one is shown again. Kinds other than active
        // and standby reuse the passive group, label and icon.
        nodes["GOActiveGrp"].GameObject.SetActive(false);
        nodes["GOPassiveGrp"].GameObject.SetActive(false);
        nodes["GOStandbyGrp"].GameObject.SetActive(false);

        UILabel skilllevelLabel;
        Transform SkillGrp;
        UISprite SPUnitIconSprite;

        if (skill.skillType == SKILL_KIND.ACTIVE)
        {
            SkillGrp = nodes["GOActiveGrp"].transform;
            skilllevelLabel = nodes["LBActiveLevel"].Label;
            SPUnitIconSprite = nodes["SPActiveIcon"].Sprite;

            nodes["GOActiveGrp"].GameObject.SetActive(true);
        }
        else if (skill.skillType == SKILL_KIND.PASSIVE)
        {
            SkillGrp = nodes["GOPassiveGrp"].transform;
            skilllevelLabel = nodes["LBPassiveLvl"].Label;
            SPUnitIconSprite = nodes["SPPassiveIcon"].Sprite;



            nodes["GOPassiveGrp"].GameObject.SetActive(true);
        }
        else if (skill.skillType == SKILL_KIND.STANDBY)
        {
            SkillGrp = nodes["GOStandbyGrp"].transform;
            skilllevelLabel = nodes["LBStandbyLv"].Label;
            SPUnitIconSprite = nodes["SPStandbyIcon"].Sprite;


            nodes["GOStandbyGrp"].GameObject.SetActive(true);
        }
        else
        {
            SkillGrp = nodes["GOPassiveGrp"].transform;
            skilllevelLabel = nodes["LBPassiveLvl"].Label;
            SPUnitIconSprite = nodes["SPPassiveIcon"].Sprite;

            nodes["GOPassiveGrp"].GameObject.SetActive(true);
        }

        SPUnitIconSprite.spriteName = skill.skillIcon;

        // Levels above -1 show "Lv. n", or a UI text entry when the level is 0. A level of -1,
        // which SetLevelBtn treats as not opened, shows a different UI text in another colour and
        // reactivates its group.
        if (skill.level > -1)
        {
            int _dataLevel = skill.level;
            if (_dataLevel < 1)
            {
                skilllevelLabel.text = Table.Manager.Inst.Data.pUIText.Items["UI_ETC_106"].Text; // 임시 텍스트;
            }
            else
            {
                skilllevelLabel.text = "Lv. " + (_dataLevel).ToString();
            }

            skilllevelLabel.color = new Color32(180, 130, 227, 255);
        }
        else
        {
            skilllevelLabel.color = new Color32(131, 204, 255, 255);
            SkillGrp.gameObject.SetActive(true);

            skilllevelLabel.text = Table.Manager.Inst.Data.pUIText.Items["UI_Character_012"].Text; //임시 텍스트 
        }
    }

    public void SetLevelBtn()
    {
        // 해당 스킬의 비용과 마나스톤을 비교후, 마나스톤이 부족하거나, 비용이 -1이면 레벨업버튼을 숨긴다
        GameObject goActive = nodes["GOActiveStateGrp"].GameObject;
        // The upgrade button is live only if the skill is opened, the KARMA balance covers its
        // cost, the grade check passes and the cost is not -1. Otherwise the locked state is
        // shown.
        GameObject btnUpgrade = nodes["GOActiveState"].GameObject;
        GameObject btnUnuse = nodes["GONeedState"].GameObject;
        UILabel upgradeCost = btnUpgrade.transform.Find("LvlUpCost").GetComponent<UILabel>();
        UILabel unuseCost = btnUnuse.transform.Find("LvlUpCost").GetComponent<UILabel>();

        bool isAlreadyOpen = skill.level > -1;
        bool isEnoughStone = false;
        // An empty asset collection counts as not enough stone, and KARMA is not read in that
        // case.
        if (Global.Data.User.Assets.Count != 0 && skill.cost <= Global.Data.User.Assets[ASSET.KARMA].Value)
        {
            isEnoughStone = true;
        }

        // The skill can level while level+startGrade is below the unit's grade: level 2,
        // startGrade 1 and Grade 4 pass because 3<4, but level 3 fails. A level of -1 forces
        // false, and a startGrade of -1 then forces true, since that check runs last.
        bool isEnableGrade = (skill.level + skill.startGrade < Manager.UI.Data.Unit[skill.charIdx].Grade);
        if (skill.level == -1)
        {
            isEnableGrade = false;
        }

        if (skill.startGrade == -1)
        {
            isEnableGrade = true;
        }

        // A cost of -1 shows "MAX" on both the live and the locked cost labels.
        upgradeCost.text = (skill.cost != -1) ? skill.cost.ToDisplay() : "MAX";
        unuseCost.text = (skill.cost != -1) ? skill.cost.ToDisplay() : "MAX";

        if (isAlreadyOpen && isEnoughStone && isEnableGrade && skill.cost != -1)
        {
            goActive.SetActive(true);
            btnUnuse.SetActive(false);
            UIEventListener.Get(btnUpgrade).onClick = ClickLevelUpBtn;
        }
        else
        {
            bool isGradeUse = false;

            goActive.SetActive(false);
            btnUnuse.SetActive(true);
            // The click handler is cleared so that a recycled row does not keep the handler from a
            // skill it showed before.
            UIEventListener.Get(btnUpgrade).onClick = null;
            // Below max level, a failed grade check shows the grade icon with openGrade. Too
            // little stone shows a text title instead, and any other case also shows the grade
            // icon. At max level, both the title and the icon are hidden.
            if (skill.level < skill.maxLevel)
            {
                UILabel title = btnUnuse.transform.Find("Title").GetComponent<UILabel>();
                title.color = new Color32(142, 149, 148, 255);

                if (!isEnableGrade)
                {
                    isGradeUse = true;
                    nodes["GOGradeIconGrp"].GameObject.transform.Find("Grade").GetComponent<UILabel>().text = skill.openGrade.ToString();
                }
                else if (!isEnoughStone)
                {
                    title.text = Table.Manager.Inst.Data.pUIText.Items["UI_Character_005"].Text;
                }
                else
                {
                    isGradeUse = true;
                    nodes["GOGradeIconGrp"].GameObject.transform.Find("Grade").GetComponent<UILabel>().text = skill.openGrade.ToString();
                }

                title.gameObject.SetActive(!isGradeUse);
                nodes["GOGradeIconGrp"].GameObject.SetActive(isGradeUse);
            }
            else
            {
                UILabel title = btnUnuse.transform.Find("Title").GetComponent<UILabel>();
                title.gameObject.SetActive(false);
                nodes["GOGradeIconGrp"].GameObject.SetActive(false);
            }
        }
    }

    private void SetParticle()
    {
    }

    public void ClickLevelUpBtn(GameObject go)
    {
        // The balance is checked again at click time, because assets may have changed after
        // SetLevelBtn last ran.
        if (false == isAbleUp)
            return;

        SetParticle();
        if (Global.Data.User.Assets[ASSET.KARMA].Value < skill.cost)
        {
            return;
        }

        // After SkillUp, SetData redraws both the description and the button state, and the
        // character panel for charIdx is refreshed.
        skill.SkillUp();
        SetData();
        Manager.UI.Panel.RefreshCharPanelInfo(skill.charIdx);

        // In tutorial mode, a successful level-up hides the guide on this row and advances the
        // tutorial with scene 9.
        if (bIsTutorial)
        {
            TutorialSkillUpVisible(false, skill.idx);
            Manager.UI.Panel.TutorialNextScene(9, true);
        }
    }

    public bool AttachSkillUp(GameObject goAttach, int iTargetIndex, int iTargetCount)
    {
        // Only the row showing the target skill claims the attach. Returning true makes SkillList
        // stop searching the other rows.
        if (skill.idx != iTargetIndex)
            return false;

        //최대 레벨 이슈로 목표치가 작거나 같을 경우 스킬업 버튼을 비 활성화 하고, 목표치가 달성한것으로 넘어감.
        if (iTargetCount <= skill.level)
        {
            // If the skill's level already meets the target, the step is treated as complete and
            // the tutorial advances without attaching anything.
            Manager.UI.Panel.TutorialNextScene(9, true);
            return true;
        }

        // Tutorial mode is turned on before goAttach is parented under the TutorialSkillUp node of
        // the live upgrade button.
        TutorialSkillUpVisible(true, iTargetIndex);
        Manager.UI.Util.SetChild(nodes["GOActiveState"].transform.Find("BtnGrp").transform.Find("TutorialSkillUp").gameObject, goAttach);

        return true;
    }

    public void TutorialSkillUpVisible(bool bIsVisible, int iTargetIndex)
    {
        bIsTutorial = bIsVisible;

        nodes["GOActiveState"].transform.Find("BtnGrp").transform.Find("TutorialSkillUp").gameObject.SetActive(bIsVisible);

        //스킬업그레이드 버튼 그룹
        GameObject goBtn = transform.Find("UpgradeBtnGrp").gameObject;
        // The button group is switched off while its UIPanel is set up, and switched on again at
        // the end of the method.
        goBtn.SetActive(false);

        UIPanel panelBtn = goBtn.GetComponent<UIPanel>();

        if (bIsVisible)
        {
            if (panelBtn == null)
            {
                // A UIPanel is added on first show so the button group can get its own depth and
                // sorting order. When hiding, no panel is added.
                panelBtn = goBtn.AddComponent<UIPanel>();
            }
        }
        else
        {
            if (panelBtn == null)
                return;
        }

        // Showing uses the CONST table's tutorial value for both depth and sortingOrder, and
        // hiding sets both to 10.
        panelBtn.depth = bIsVisible ? (int)Table.Manager.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value : 10;

        panelBtn.sortingOrder = bIsVisible ? (int)Table.Manager.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value : 10;

        goBtn.gameObject.SetActive(true);
    }
}
