/*
 * Collects a unit's combat readouts as strings for viewing in the Unity inspector. SetCharInfo
 * fills the stat strings from the current battle. Update copies the clip name from the assigned
 * animator each frame. The Add methods record recent events in five-slot buffers and keep damage
 * totals, the largest hit, a hit count and per-skill sums. Each index field must stay within 0 to
 * 4, which the Add methods keep by wrapping it after every write.
 */
using App.Data;
using App.Enum;
using Core.BigInt;
using UnityEngine;
using UnityEngine.UI;

public class DebugCharacter : MonoBehaviour
{
    public int nID;
    public UnityEngine.GameObject Target;

    // BASIC
    public UNIT_STATE CHAR_UNIT_STATE;

    [UnityEngine.HideInInspector] public Animator _Animator;
    private AnimatorClipInfo[] clipInfo;
    private AnimatorClipInfo info;

    public string _AnimName = "-";
    public string MaxHP = "-";
    public string NowHP = "-";

    /// <summary>
    /// Each array is a ring buffer written at its paired index field, so the newest entry
    /// overwrites the oldest; for example, the sixth damage value lands in slot 0.
    /// </summary>
    public string[] SetDamage = new string[5];
    public string[] GetDamage = new string[5];
    public string[] ChangeState = new string[5];
    public string[] ChangeAni = new string[5];
    public int _SetDamageIndex;
    public int _GetDamageIndex;
    public int _GetChangeStateIndex;
    public int _GetChangeAniIndex;
    public string atk = "-";
    public string def = "-";
    public string hp = "-";
    public string crit = "-";
    public string cpow = "-";
    public string atkSpd = "-";
    public string moveSpd = "-";

    public string hit = "-";
    public string dod = "-";

    public int nHitCount = 0;
    public string HitCount = string.Empty;

    /// <summary>
    /// Largest single damage dealt so far, compared against each new value in AddSetDamage.
    /// </summary>
    public BigInteger _MaxDamage = new BigInteger();
    public string MaxDamage = string.Empty;
    public string SetTotalDamage = string.Empty;
    public string GetTotalDamage = string.Empty;

    public string SkillDamage1 = string.Empty;
        public string SkillDamage2 = string.Empty;
        public string SkillDamage3 = string.Empty;
        public string SkillDamage4 = string.Empty;
        public string SkillDamage5 = string.Empty;
        public string SkillDamage6 = string.Empty;

    BigInteger _SetTotalDamage = new BigInteger();
    BigInteger _GetTotalDamage = new BigInteger();

    BigInteger _SkillDamage1 = new BigInteger();
        BigInteger _SkillDamage2 = new BigInteger();
        BigInteger _SkillDamage3 = new BigInteger();
        BigInteger _SkillDamage4 = new BigInteger();
        BigInteger _SkillDamage5 = new BigInteger();
        BigInteger _SkillDamage6 = new BigInteger();

    public void SetCharInfo(App.Data.Unit pc)
    {
        // Each guard returns before any stat is read, so the strings keep their earlier values,
        // which start as "-".
        if (Global.Manager == null)
        {
            return;
        }
        if (Global.Manager.Battle == null)
        {
            return;
        }
        if (Global.Manager.Battle.Now == null)
        {
            return;
        }

        atk = Global.Manager.Battle.Now.ATK(pc, 0, 0).ToString();
        def = Global.Manager.Battle.Now.DEF(pc, 0, 0).ToString();
        hp = Global.Manager.Battle.Now.MaxHP(pc, 0, 0).ToString();
        crit = Global.Manager.Battle.Now.CRIT(pc, 1).ToString();
        cpow = Global.Manager.Battle.Now.CPOW(pc, 1).ToString();
        atkSpd = Global.Manager.Battle.Now.ATTDELAY(pc, 1).ToString();
        moveSpd = Global.Manager.Battle.Now.MOVSPD(pc, 1).ToString();

        hit = Global.Manager.Battle.Now.HIT(pc, null).ToString();
        dod = Global.Manager.Battle.Now.DOD(pc).ToString();
    }

    public void Update()
    {
        if (_Animator == null)
        {
            return;
        }
        if (_Animator.isActiveAndEnabled == false)
        {
            return;
        }

          // Only layer 0 is read.
          clipInfo = _Animator.GetCurrentAnimatorClipInfo(0);

        // When several clips play at once, the loop leaves the name of the last clip in the array;
        // with no clips, _AnimName keeps its previous value.
        for (int a = 0; a < clipInfo.Length; a++)
        {
            info = clipInfo[a];
            _AnimName = info.clip.name;
        }
    }

    public void AddSetDamage(BigInteger _str, int _SkillIndex)
    {
        // The value is written at the current index before the index advances.
        SetDamage[_SetDamageIndex++] = _str.ToString();
        _SetTotalDamage += _str;
        // The comparison is strict, so a hit equal to the current maximum leaves MaxDamage
        // unchanged.
        if (_MaxDamage < _str)
        {
            _MaxDamage = _str;
            MaxDamage = _str.ToDisplay(false);
        }

        SetTotalDamage = _SetTotalDamage.ToDisplay(false);

        // The hit count rises on every call, whatever the skill index.
        nHitCount++;
        HitCount = this.nHitCount.ToString();

        // The reset keeps the next write inside the five-slot array.
        if (_SetDamageIndex >= 5)
        {
            _SetDamageIndex = 0;
        }

        // Indices 1 to 6 each add to their own sum. Any other index, such as 0, still counts
        // toward the total, the maximum and the hit count, but toward no skill sum.
        switch (_SkillIndex)
            {
                case 1: _SkillDamage1 += _str; SkillDamage1 = _SkillDamage1.ToDisplay(false); break;
                case 2: _SkillDamage2 += _str; SkillDamage2 = _SkillDamage2.ToDisplay(false); break;
                case 3: _SkillDamage3 += _str; SkillDamage3 = _SkillDamage3.ToDisplay(false); break;
                case 4: _SkillDamage4 += _str; SkillDamage4 = _SkillDamage4.ToDisplay(false); break;
                case 5: _SkillDamage5 += _str; SkillDamage5 = _SkillDamage5.ToDisplay(false); break;
                case 6: _SkillDamage6 += _str; SkillDamage6 = _SkillDamage6.ToDisplay(false); break;
            }
    }

    public void AddGetDamage(BigInteger _str)
    {
        // Received damage keeps a total but no maximum or hit count.
        GetDamage[_GetDamageIndex++] = _str.ToString();
        _GetTotalDamage += _str;
        GetTotalDamage = _GetTotalDamage.ToDisplay(false);

        if (_GetDamageIndex >= 5)
        {
            _GetDamageIndex = 0;
        }
    }

    public void AddChangeAni(string _str)
    {
        // ChangeAni and ChangeState wrap at five entries, the same way as the damage buffers.
        ChangeAni[_GetChangeAniIndex++] = _str;

        if (_GetChangeAniIndex >= 5)
        {
            _GetChangeAniIndex = 0;
        }
    }

    public void AddChangeState(string _str)
    {
        ChangeState[_GetChangeStateIndex++] = _str;

        if (_GetChangeStateIndex >= 5)
        {
            _GetChangeStateIndex = 0;
        }
    }
}
