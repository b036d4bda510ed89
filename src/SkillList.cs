/*
 * Builds and shows the scrolling skill list for one character. The constructor caches nodes, the
 * grid, the wrap content and the sort toggle, and hooks the toggle. Init stores the character
 * index and calls SetList. SetList rebuilds nowItems from the active and passive tables, creates
 * the pooled row objects once and lets the wrap content recycle them through OnInitializeItem. The
 * sort toggle sets nSortState, which limits the list to skills that can level now. UpdateAsset and
 * the tutorial methods pass calls on to every pooled SkillItem.
 */
using App.Enum;
using App.UI;
using Core.BigInt;
using Core.Utils;
using static Global;
using System.Collections.Generic;
using UnityEngine;

public class SkillList
{
    private GameObject parent;

    private int nowIdx;

    private System.Collections.Generic.Dictionary<string, UnityNode> nodes;
    private GameObject grid;
    private EFUIWrapContent wrap;

    private List<Skill> nowItems;

    /// <summary>
    /// These row objects are created only by SetList when the pool is empty, so the pool holds at
    /// most seven rows, which the wrap content reuses for all entries.
    /// </summary>
    private List<GameObject> prefabPool;

    //스킬업 튜토리얼 용 판넬 달린 스킬아이템 객체
    private GameObject goSkillup = null;

    private GameObject goSortToggle;


    // 스킬 정렬 처리
    private int nSortState = 0;                 // 스킬 정렬 상태

    #region 멤버 메서드
    public SkillList(GameObject parent)
    {
        this.parent = parent;
        nodes = Manager.UI.Util.GetAllChild(parent.transform);
        grid = nodes["GOItemGrid"].GameObject;
        goSortToggle = parent.transform.Find("SortBtnGrp").Find("SortToggle").gameObject;
        wrap = grid.GetComponent<EFUIWrapContent>();
        nowItems = new List<Skill>();
        prefabPool = new List<GameObject>();

        SetEvent();
    }

    public void Init(int charIdx, bool _bSort = true)
    {
        nowIdx = charIdx;
        SetList(_bSort);
    }

    /// <summary>
    /// Hiding resets the filter and unchecks the toggle directly, which does not run
    /// ClickSortSkill, so the next SetList lists every skill.
    /// </summary>
    public void DisActive()
    {
        nSortState = 0;
        UIToggle toggle = goSortToggle.GetComponent<UIToggle>();
        if (toggle != null)
        {
            toggle.value = false;
        }

        parent.SetActive(false);
    }

    public void OnActive()
    {
        nSortState = 0;
        parent.SetActive(true);
    }

    private void SetListItem()
    {
        nowItems.Clear();

        List<Table.Sheet.Active.Item> _activeItems = Table.Manager.Inst.GenData.Active[nowIdx];
        List<Table.Sheet.Passive.Item> _passiveItems = Table.Manager.Inst.GenData.Passive[nowIdx];

        for (int i = 0, loop = _activeItems.Count; i < loop; i++)
        {
            // Active rows with IsSkill 0 are skipped. Passive rows are all included, subject to
            // the filter.
            if (_activeItems[i].IsSkill == 0)
            {
                continue;
            }

            Skill sk = new Skill(_activeItems[i]);
            if (nSortState == 0)
            {
                nowItems.Add(sk);
            }
            else if (IsEnableSkill(sk))
            {
                nowItems.Add(sk);
            }
        }

        for (int i = 0, loop = _passiveItems.Count; i < loop; i++)
        {
            Skill sk = new Skill(_passiveItems[i]);
            if (nSortState == 0)
            {
                nowItems.Add(sk);
            }
            else if (IsEnableSkill(sk))
            {
                nowItems.Add(sk);
            }
        }

        //SortOrder
        nowItems.Sort(CompareActiveSkill);
    }

    /// <summary>
    /// This uses the same live-button test as SkillItem.SetLevelBtn. Here a level of -1 does not
    /// reset isEnableGrade, but isAlreadyOpen already fails for it, so the result is the same.
    /// </summary>
    private bool IsEnableSkill(Skill refSkill)
    {
        bool bIsPlay = false;

        bool isAlreadyOpen = refSkill.level > -1;
        bool isEnoughStone = false;
        if (Global.Data.User.Assets.Count != 0 && refSkill.cost <= Global.Data.User.Assets[ASSET.KARMA].Value)
        {
            isEnoughStone = true;
        }

        bool isEnableGrade = (refSkill.level + refSkill.startGrade < Manager.UI.Data.Unit[refSkill.charIdx].Grade);
        if (refSkill.startGrade == -1)
        {
            isEnableGrade = true;
        }

        if (isAlreadyOpen && isEnoughStone && isEnableGrade && refSkill.cost != -1)
        {
            bIsPlay = true;
        }

        return bIsPlay;
    }

    public int CompareID(int xId, int yId)
    {
        if (xId < yId)
        {
            return -1;
        }
        else if (xId == yId)
        {
            return 0;
        }

        return 1;
    }

    public int CompareGrade(Skill x, Skill y)
    {
        if (x.TableOpenGrade < y.TableOpenGrade)
        {
            return -1;
        }
        else if (x.TableOpenGrade == y.TableOpenGrade)
        {
            return CompareID(x.idx, y.idx);
        }

        return 1;
    }

    /// <summary>
    /// Active skills come before all others. Within each side, skills are ordered by
    /// TableOpenGrade, then by idx. A passive of grade 1 therefore still follows an active of grade
    /// 5.
    /// </summary>
    public int CompareActiveSkill(Skill x, Skill y)
    {
        if (x.skillType == SKILL_KIND.ACTIVE && y.skillType == SKILL_KIND.ACTIVE)
        {
            return CompareGrade(x, y);
        }
        else if (x.skillType == SKILL_KIND.ACTIVE && y.skillType != SKILL_KIND.ACTIVE)
        {
            return -1;
        }
        else if (x.skillType != SKILL_KIND.ACTIVE && y.skillType == SKILL_KIND.ACTIVE)
        {
            return 1;
        }

        return CompareGrade(x, y);
    }

    private void SetList(bool _bSort = true)
    {
        SetListItem();

        // 오브젝트 캐싱
        if (prefabPool.Count < 1)
        {
            // With fewer than seven skills, the extra slots repeat the last skill: three skills
            // give 0,1,2,2,2,2,2. An empty list creates no rows, so a later SetList with items
            // fills the pool.
            for (int i = 0; i < 7 && nowItems.Count > 0; ++i)
            {
                AllcateIcon(nowItems[Mathf.Min(i, nowItems.Count - 1)]);
            }
        }

        // 이벤트 연결
        wrap.onInitializeItem = OnInitializeItem;

        // Passing false leaves the wrap's index range and positions as they were, after nowItems
        // has already been rebuilt.
        if (_bSort)
        {
            SortList();
        }
    }

    private void SortList()
    {
        // The wrap's index range is set to the item count before clipping and positions are reset.
        wrap.SetMinMaxIndex(nowItems.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    private void AllcateIcon(Skill skill)
    {
        GameObject o = Manager.Resource.LoadUiResource("UI/Character/SkillItem");
        Manager.UI.Util.SetChild(grid, o);

        SkillItem skillItem = o.GetComponent<SkillItem>();
        skillItem.Init(skill);
        prefabPool.Add(o);
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // A real index past the end of nowItems hides the pooled row instead of destroying it.
        // Each shown row is renamed to its skill's idx.
        if (nowItems.Count > realIndex)
        {
            Skill data = nowItems[Mathf.Abs(realIndex)];

            SkillItem pi = go.GetComponent<SkillItem>();
            pi.Init(data);
            go.name = data.idx.ToString();

            go.SetActive(true);
        }
        else
        {
            //파괴하지말고 감추자
            go.SetActive(false);
        }
    }

    /// <summary>
    /// 마나스톤 갯수에 따른 버튼 상태관리
    /// </summary>
    public void UpdateAsset()
    {
        for (int i = 0, loop = prefabPool.Count; i < loop; i++)
        {
            // Only the button state of each pooled row is refreshed. Descriptions are not redrawn.
            prefabPool[i].GetComponent<SkillItem>().SetLevelBtn();
        }
    }

    /// <summary>
    /// 튜토리얼 : 스킬 업그레이드 버튼
    /// </summary>
    /// <param name="goAttach"></param>
    /// <param name="iTargetIndex"></param>
    /// <param name="iTargetCount"></param>
    public void AttachSkillLevelupPanelTutorial(GameObject goAttach, int iTargetIndex, int iTargetCount)
    {
        bool bRet = false;
        // The search stops at the first pooled row that claims the target. If no pooled row is
        // currently showing that skill, nothing is attached.
        for (int i = 0, iLoopCount = prefabPool.Count; i < iLoopCount; i++)
        {
            bRet = prefabPool[i].GetComponent<SkillItem>().AttachSkillUp(goAttach, iTargetIndex, iTargetCount);
            if (bRet == true)
                break;
        }
    }

    public void TutorialSKillLevelupListVisible(bool bIsVisible, int iTargetIndex)
    {
        for (int i = 0, iLoopCount = prefabPool.Count; i < iLoopCount; i++)
        {
            // Every pooled row gets the same visibility, which also sets or clears its tutorial
            // flag.
            prefabPool[i].GetComponent<SkillItem>().TutorialSkillUpVisible(bIsVisible, iTargetIndex);
        }
    }
    #endregion

    #region 이벤트 메서드
    /// <summary>
    /// 기존 스킬 이벤트들을 적용함
    /// </summary>
    private void SetEvent()
    {
        // 스킬정렬버튼
        UIEventListener.Get(goSortToggle).onClick = ClickSortSkill;
    }

    /// <summary>
    /// 스킬 정렬 버튼
    /// </summary>
    /// <param name="go"></param>
    private void ClickSortSkill(GameObject go)
    {
        // The toggle's value is read after the click: checked sets filter 1 and unchecked sets 0.
        // The list is then rebuilt and re-sorted with the default sort flag.
        UIToggle toggle = go.GetComponent<UIToggle>();
        if(toggle != null)
        {
            if(toggle.value)
            {
                nSortState = 1;
            }
            else
            {
                nSortState = 0;
            }
            SetList();
        }
    }
    #endregion
}
