using System.Collections.Generic;
using UnityEngine;

public class TypeConverter
{
    /// <summary>
    /// Members carry no explicit values, so each one's integer is its position. Inserting or
    /// reordering shifts every later value, and any stored integer then maps to a different member.
    /// MAX must stay last, because the name table stops just before it.
    /// </summary>
    public enum TYPE
    {
        UNDIFINED,                  //미정(안씀)
        HP,                         //체력
        CUR_HP,                     //현재체력
        MP,                         //마력
        CUR_MP,                     //현재마력
        DEF,                        //방어력
        ATK,                        //공격력
        ATKSPD,                     //공격속도
        SILENCE,                    //침묵
        STUN,                       //스턴
        STONE,                      //돌됨
        SHOCK,                      //감전됨
        FREEZE,                     //얼림
        IGNITE,                     //불붙음
        DISEASE,                    //병듬
        BLEED,                      //출혈 
        POISON,                     //중독
        CONFUSION,                  //혼란
        SILENCE_IMMUNE,             //침묵 면역
        STUN_IMMUNE,                //스턴 면역
        STONE_IMMUNE,               //돌됨 면역
        SHOCK_IMMUNE,               //감전됨 면역
        FREEZE_IMMUNE,              //얼림 면역
        IGNITE_IMMUNE,              //불붙음 면역
        DISEASE_IMMUNE,             //병듬 면역
        BLEED_IMMUNE,               //출혈 면역
        POISON_IMMUNE,              //중독 면역
        CONFUSION_IMMUNE,           //혼란 면역
        CRI_RAT,                    //치명타 확률
        CRIDM_RAT,                  //치명타 데미지 배율
        CRI_AVOID,                  //치명타 회피 확률
        CRI_DEF,                    //치명타 방어 확률
        AVD_RAT,                    //회피율
        ACC_RAT,                    //적중율
        SHIELD,                     //보호막
        VAMP,                       //흡혈
        DR,                         //데미지 감소율
        DEBUFF_IMMUNE,              //디버프 면역
        DOT_IMMUNE,                 //상시뎀 면역
        ALLSTUN_IMMUNE,             //무적스턴 면역
        ME_1_ATK,                   //자신(전위-1) 공격력
        ME_1_DEF,                   //자신(전위-1) 방어력
        ME_2_ATK,                   //자신(전위-2) 공격력
        ME_2_DEF,                   //자신(전위-2) 방어력
        ME_3_ATK,                   //자신(전위-3) 공격력
        ME_3_DEF,                   //자신(전위-3) 방어력
        ME_4_ATK,                   //자신(후위-4) 공격력
        ME_4_DEF,                   //자신(후위-4) 방어력
        ME_5_ATK,                   //자신(후위-5) 공격력
        ME_5_DEF,                   //자신(후위-5) 방어력
        ME_6_ATK,                   //자신(후위-6) 공격력
        ME_6_DEF,                   //자신(후위-6) 방어력
        YOU_1_ATK,                  //상대(전위-1) 공격력
        YOU_1_DEF,                  //상대(전위-1) 방어력
        YOU_2_ATK,                  //상대(전위-2) 공격력
        YOU_2_DEF,                  //상대(전위-2) 방어력
        YOU_3_ATK,                  //상대(전위-3) 공격력
        YOU_3_DEF,                  //상대(전위-3) 방어력
        YOU_4_ATK,                  //상대(후위-4) 공격력
        YOU_4_DEF,                  //상대(후위-4) 방어력
        YOU_5_ATK,                  //상대(후위-5) 공격력
        YOU_5_DEF,                  //상대(후위-5) 방어력
        YOU_6_ATK,                  //상대(후위-6) 공격력
        YOU_6_DEF,                  //상대(후위-6) 방어력
        BLIND,                      //실명
        BLIND_IMMUNE,               //실명 면역
        COMING_HEAL,                //받는 치료량
        COOLTIME_RATE,              //쿨타임 감소량
        MANACOST_RATE,              //마력 소모량
        HP_PER_HIT,                 //타격시 체력 회복
        MP_PER_HIT,                 //타격시 마력 회복
        HP_REGEN_PER_TICK,          //1틱당 체력 회복
        MP_REGEN_PER_TICK,          //1틱당 마력 회복
        DEF_PEN,                    //방어력 관통
        YOU_1_CRI_RAT,              //상대(전위-1) 치명타 확률
        YOU_2_CRI_RAT,              //상대(전위-2) 치명타 확률
        YOU_3_CRI_RAT,              //상대(전위-3) 치명타 확률
        YOU_4_CRI_RAT,              //상대(후위-4) 치명타 확률
        YOU_5_CRI_RAT,              //상대(후위-5) 치명타 확률
        YOU_6_CRI_RAT,              //상대(후위-6) 치명타 확률
        YOU_1_CRIDM_RAT,            //상대(전위-1) 치명타 데미지 배율
        YOU_2_CRIDM_RAT,            //상대(전위-2) 치명타 데미지 배율
        YOU_3_CRIDM_RAT,            //상대(전위-3) 치명타 데미지 배율
        YOU_4_CRIDM_RAT,            //상대(후위-4) 치명타 데미지 배율
        YOU_5_CRIDM_RAT,            //상대(후위-5) 치명타 데미지 배율
        YOU_6_CRIDM_RAT,            //상대(후위-6) 치명타 데미지 배율
        DAMAGE_IMMUNE,              //본인이 받는 데미지 무시
        IMMORTAL,                   //불사
        STOP,                       //정지(무적 + 실명 + 디버프 면역 + 받는 데미지 무시 )
        TARGET_ORDER,               //타겟 취득 우선순위 (100 = 힘 최소, 200 = 체력비율 최소, 300 = 디버프 숫자 많은 순)
        TO_ATTRIBUTE_WEAKEN,        //속성 약화 (타입:속성 불(빨강), 물(하늘색), 나무(초록), 전기(하늘색), 암흑(노랑), 광(금색))
        DAMAGE_TIMES,               //스킬 발동 횟수 증가 (스킬을 쓸 때, 지정된 수치 만큼 스킬 발동수 증가)
        FREEZE_AFTER,               //얼림 추가 효과
        STONE_AFTER,                //돌됨 추가 효과
        SHOCK_AFTER,                //감전됨 추가 효과
        STUN_AFTER,                 //스턴 추가 효과
        ACC,                        //적중 값
        AVD,                        //회피 값
        FINAL_ACC_RAT,              //명중 확률
        FINAL_CRI_RAT,              //치명타 확률
        TRUE_DMG,                   //관통 데미지
        GIVE_DOT_RAT,               //지속 효과 주는 비율 증가
        TAKE_DOT_RAT,               //지속 효과 받는 비율 증가
        HEAL_ADD,                   //추가 회복량
        HEAL_ADD_RAT,               //회복 받는 비율 증가
        ADD_DMG,                    //추가 데미지
        ATT_BONUS,                  //공격력 증가
        ATT_PENAL,                  //공격력 감소
        STARTMP,                    //게임 시작시 마력
        DAMAGED_ADD,                //피격시 추가 데미지                                                
        HP_PER_DMG,                 //가한 데미지에 따른 체력흡수
        MAX
    };

    static Dictionary<string, TYPE> mTypeByStringDic = null;
    static Dictionary<string, TYPE> TypeByStringDic
    {
        get
        {
            // Built on first access and reused after, so the enum is walked only once.
            if (null == mTypeByStringDic)
            {
                mTypeByStringDic = new Dictionary<string, TYPE>();
                // Walks 0 up to MAX - 1. This covers every member only while the values stay
                // contiguous from zero, which holds because none is assigned explicitly.
                for (int i = 0; i < (int)TYPE.MAX; i++)
                {
                    // The key is the member name exactly as declared, including the spelling
                    // UNDIFINED. Renaming a member changes which input strings it accepts.
                    mTypeByStringDic.Add(((TYPE)i).ToString(), (TYPE)i);
                }
            }
            return mTypeByStringDic;
        }
    }

    /// <summary>
    /// Maps a name to its enum member by exact, case-sensitive match. "HP" resolves, but "hp" or "
    /// HP" do not. Null, empty or unknown names all give UNDIFINED rather than throwing.
    /// </summary>
    public static TYPE ConvertType(string strType)
    {
        if (false == string.IsNullOrEmpty(strType) && true == TypeByStringDic.ContainsKey(strType))
            return TypeByStringDic[strType];

        return TYPE.UNDIFINED;
    }

    public static string GetString(TYPE type)
    {
        // Every type except UNDIFINED falls through with this literal text.
        string strRet = "NULL";

        switch (type)
        {
            case TYPE.UNDIFINED:
                {
                    strRet = string.Empty;
                }
                break;
        }

        return strRet;
    }

    /// <summary>
    /// Formats a stat value for display according to its type's unit. bAbs drops the sign first, so
    /// -0.2 with bAbs shows the same as 0.2. Output goes through string.Format with the current
    /// culture, so the decimal separator can vary by locale.
    /// </summary>
    public static string GetValToTypeString(string strType, float fValue, bool bAbs = false)
    {
        if (bAbs)
        {
            fValue = Mathf.Abs(fValue);
        }

        TYPE type = ConvertType(strType);
        switch (type)
        {
            case TYPE.COOLTIME_RATE:
            case TYPE.MANACOST_RATE:
            case TYPE.CRI_RAT:  //치명타 확률
            case TYPE.CRIDM_RAT:        //치명타 데미지 배율
            case TYPE.CRI_AVOID:        //치명타 회피 확률
            case TYPE.CRI_DEF:  //치명타 방어 확률
            case TYPE.AVD_RAT:      //회피율
            case TYPE.ACC_RAT:      //적중율
            case TYPE.VAMP:  //흡혈
            case TYPE.DR:                //데미지 감소율
            case TYPE.SILENCE_IMMUNE:       //침묵 면역                
            case TYPE.STUN_IMMUNE:      //스턴 면역                
            case TYPE.STONE_IMMUNE:      //돌됨 면역
            case TYPE.SHOCK_IMMUNE:         //감전됨 면역
            case TYPE.FREEZE_IMMUNE:        //얼림 면역
            case TYPE.IGNITE_IMMUNE:        //불붙음 면역
            case TYPE.DISEASE_IMMUNE:       //병듬 면역
            case TYPE.BLEED_IMMUNE:          //출혈 면역
            case TYPE.POISON_IMMUNE:        //중독 면역
            case TYPE.CONFUSION_IMMUNE:      //혼란 면역
            case TYPE.ATKSPD:       //공격속도
            case TYPE.DEF_PEN:      //방어력 관통
            case TYPE.YOU_1_CRI_RAT:        //(전위-1)치명타 확률                
            case TYPE.YOU_2_CRI_RAT:        //(전위-2)치명타 확률                
            case TYPE.YOU_3_CRI_RAT:        //(전위-3)치명타 확률                
            case TYPE.YOU_4_CRI_RAT:        //(후위-4)치명타 확률                
            case TYPE.YOU_5_CRI_RAT:        //(후위-5)치명타 확률                
            case TYPE.YOU_6_CRI_RAT:               //(후위-6)치명타 확률                
            case TYPE.YOU_1_CRIDM_RAT:      //(전위-1)치명타 데미지 배율                
            case TYPE.YOU_2_CRIDM_RAT:      //(전위-2)치명타 데미지 배율                
            case TYPE.YOU_3_CRIDM_RAT:      //(전위-3)치명타 데미지 배율                
            case TYPE.YOU_4_CRIDM_RAT:      //(후위-4)치명타 데미지 배율                
            case TYPE.YOU_5_CRIDM_RAT:      //(후위-5)치명타 데미지 배율
            case TYPE.YOU_6_CRIDM_RAT:      //(후위-6)치명타 데미지 배율
            case TYPE.DEBUFF_IMMUNE:        //디버프 면역
            case TYPE.DOT_IMMUNE:           //상시뎀 면역
            case TYPE.ALLSTUN_IMMUNE:           //무적스턴 면역       
            case TYPE.BLIND_IMMUNE://실명 면역                            
            case TYPE.COMING_HEAL://치료받는 양               
            case TYPE.GIVE_DOT_RAT:                //지속 효과 주는 비율 증가
            case TYPE.TAKE_DOT_RAT:                //지속 효과 받는 비율 증가
            case TYPE.HEAL_ADD_RAT://회복받는 양
                // Rate types hold a fraction where 1.0 means 100%. Values are scaled and shown
                // with two decimals, e.g. 0.125 gives "12.50%" and 1.5 gives "150.00%".
                return string.Format("{0:0.00}%", (fValue * 100.0f));
            
            case TYPE.HP:   //체력
            case TYPE.DEF:      //방어력
            case TYPE.ATK:  //공격력
            case TYPE.SILENCE:  //침묵
            case TYPE.STUN:     //스턴
            case TYPE.STONE:                  //돌됨
            case TYPE.SHOCK:        //감전됨
            case TYPE.FREEZE:       //얼림
            case TYPE.IGNITE:       //불붙음
            case TYPE.DISEASE:      //병듬
            case TYPE.BLEED:        //출혈
            case TYPE.POISON:       //중독
            case TYPE.CONFUSION:        //혼란
            case TYPE.SHIELD:       //보호막
            case TYPE.ME_1_ATK:      //자신(전위-1) 공격력
            case TYPE.ME_1_DEF:         //자신(전위-1) 방어력
            case TYPE.ME_2_ATK:         //자신(전위-2) 공격력
            case TYPE.ME_2_DEF:         //자신(전위-2) 방어력
            case TYPE.ME_3_ATK:         //자신(전위-3) 공격력
            case TYPE.ME_3_DEF:         //자신(전위-3) 방어력
            case TYPE.ME_4_ATK:         //자신(후위-4) 공격력
            case TYPE.ME_4_DEF:         //자신(후위-4) 방어력
            case TYPE.ME_5_ATK:         //자신(후위-5) 공격력
            case TYPE.ME_5_DEF:         //자신(후위-5) 방어력
            case TYPE.ME_6_ATK:     //자신(후위-6) 공격력
            case TYPE.ME_6_DEF:     //자신(후위-6) 방어력
            case TYPE.YOU_1_ATK:    //(전위-1)공격력
            case TYPE.YOU_1_DEF:    //(전위-1)방어력
            case TYPE.YOU_2_ATK:    //(전위-2)공격력
            case TYPE.YOU_2_DEF:    //(전위-2)방어력
            case TYPE.YOU_3_ATK:    //(전위-3)공격력
            case TYPE.YOU_3_DEF:    //(전위-3)방어력
            case TYPE.YOU_4_ATK:    //(후위-4)공격력
            case TYPE.YOU_4_DEF:    //(후위-4)방어력
            case TYPE.YOU_5_ATK:    //(후위-5)공격력
            case TYPE.YOU_5_DEF:    //(후위-5)방어력
            case TYPE.YOU_6_ATK:    //(후위-6)공격력
            case TYPE.YOU_6_DEF:    //(후위-6)방어력
            case TYPE.BLIND:        //실명
            case TYPE.HP_PER_HIT:   //타격시 체력 회복
            case TYPE.MP_PER_HIT:   //타격시 마력 회복
            case TYPE.HP_REGEN_PER_TICK:        //1틱당 체력 회복
            case TYPE.MP_REGEN_PER_TICK:        //1틱당 마력 회복
            case TYPE.ACC:          //적중 값
            case TYPE.AVD:          //회피 값
            case TYPE.TRUE_DMG:                   //관통 데미지
            case TYPE.HEAL_ADD:                  //추가 회복량
            case TYPE.ADD_DMG:                  //추가 데미지
            case TYPE.ATT_BONUS:                  //공격력 증가
            case TYPE.ATT_PENAL:                  //공격력 감소
            case TYPE.STARTMP:                  //게임 시작시 마력
            case TYPE.DAMAGED_ADD:  //피격시 추가 데미지
                // Flat types are floored, not rounded. FloorToInt goes toward negative infinity,
                // so 3.9 shows "3" and -3.2 shows "-4" unless bAbs is set.
                return string.Format("{0:0}", Mathf.FloorToInt(fValue));

            // Types in neither list, such as MP, CUR_HP, CUR_MP or IMMORTAL, and any unknown
            // string (which becomes UNDIFINED) are formatted as flat integers. A new rate type
            // must be added to the percentage list, or 0.25 would display as "0".
            default:
                return string.Format("{0:0}", Mathf.FloorToInt(fValue));
        }       
    }

    public static string GetValToTypeStringMinMax(string strType, float fMinValue, float fMaxValue)
    {
        TYPE type = ConvertType(strType);
        switch (type)
        {
        }

        return string.Empty;
    }
}
