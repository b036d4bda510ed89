/*
 * Fills a row of up to two character icon slots, CharIcon_1 and CharIcon_2, under this object from
 * character or helper table rows. Each allocation records the slot under the character ID and sets
 * its face sprite. It then uses Global.Manager.UI.Data.Unit to show a lock for unowned characters,
 * or the grade and party check for owned ones. A click on a slot maps the GameObject back to its
 * ID and refreshes the character panel when that character is owned.
 */
using App.UI;
using System.Collections.Generic;
using UnityEngine;

public class CharIconRow : MonoBehaviour {

    /// <summary>
    /// Created on the first allocation and keyed by character ID; its count decides the next slot
    /// number.
    /// </summary>
    private Dictionary<int, Transform> charIcons = null;
    /// <summary>
    /// Reverse map from slot object to character ID, used by the click handler.
    /// </summary>
    private Dictionary<GameObject, int> charIdxInfo;

    public bool SetCharIcon(Table.Sheet.Character.Item item)
    {
        return AllcateCharIcon(item.ID, item.CharacterIcon);
    }
    public bool SetCharIcon(Table.Sheet.Helper.Item item)
    {
        return AllcateCharIcon(item.ID, item.CharacterIcon);
    }

    /// <summary>
    /// 프리팹 생성후 자식으로 해당 부모 위치에 가져옴
    /// </summary>
    public bool AllcateCharIcon(int charIdx, string charFace)
    {
        if (charIcons == null) {
            charIcons = new Dictionary<int, Transform>();
            charIdxInfo = new Dictionary<GameObject, int>();
        }

        // With 0 icons CharIcon_1 is used and with 1 CharIcon_2; a third call returns false and
        // changes nothing. An ID already present makes charIcons.Add throw.
        int charCnt = charIcons.Count;
        if (charCnt >= 2)
            return false;
        Transform charIcon = transform.Find("CharIcon_" + (charCnt + 1));
        SetEvent(charIcon.gameObject);
        charIdxInfo[charIcon.gameObject] = charIdx;
        charIcon.gameObject.SetActive(true);
        charIcons.Add(charIdx, charIcon);
        // SetCharFace unlocks the slot, so the lock state is set after it.
        SetCharFace(charIcon, charFace);

        if (Global.Manager.UI.Data.Unit.ContainsKey(charIdx) == false)
        {
            LockIcon(charIcon, true);
        }
        else
        {
            LockIcon(charIcon, false);
            SetGrade(charIdx);
            // A nonzero Find result counts as the ID being in SortedPC; otherwise the user's
            // current helper with the same ID also gets the party check.
            if (Global.Manager.UI.Data.SortedPC.Find(x => x == charIdx) != 0) {
                SetInParty(charIdx, true);
            }
            else if (Global.Data.User.Helper != null && Global.Data.User.Helper.Idx == charIdx)
            {
                SetInParty(charIdx, true);
            }

            
        }
        return true;    // 할당 됐으니 true 표시 
    }
    /// <summary>
    /// 파티에 등록된 캐릭터 체크 표시
    /// </summary>
    public void SetInParty(int charIdx, bool inParty) {
        Transform charIcon = charIcons[charIdx];
        Transform partyCheckIcon = charIcon.Find("CharIconGrp").Find("PartyCheckIcon");
        partyCheckIcon.gameObject.SetActive(inParty);
    }

    /// <summary>
    /// 차단기 자물쇠 개방 시 캐릭터 얼굴 오픈
    /// 해당 캐릭터 보유 후 튜토리얼을 위해 정보갱신
    /// </summary>
    public void OpenCharFace(int charIdx)
    {
        // SetGrade reads Unit[charIdx], so the character must already be in Unit before this is
        // called.
        Transform charIcon = charIcons[charIdx];
        LockIcon(charIcon, false);
        SetGrade(charIdx);

        if (Global.Manager.UI.Data.Unit.ContainsKey(charIdx))
        {
            SetInParty(charIdx, true);
        }
    }

    /// <summary>
    /// 캐릭터의 환생정보 설정
    /// </summary>
    public void SetGrade(int charIdx) {
        int grade = Global.Manager.UI.Data.Unit[charIdx].Base.Grade;
        Transform charIcon = charIcons[charIdx];
        Transform labelTrans = charIcon.Find("CharIconGrp").Find("FaceIconGrp").Find("RebornGrp");

        // A grade of 0 or below hides the reborn label; grade 3 shows "3".
        if (grade < 1)
        {
            labelTrans.gameObject.SetActive(false);
        }
        else
        {
            labelTrans.gameObject.SetActive(true);
            labelTrans.Find("Label").GetComponent<UILabel>().text = grade.ToString();
        }
    }

    /// <summary>
    /// 캐릭터 얼굴 아이콘 설정
    /// </summary>
    void SetCharFace(Transform icon, string charFace) {
        Transform charIconGrp = icon.Find("CharIconGrp");
        charIconGrp.gameObject.SetActive(true);
        Transform faceIcon = charIconGrp.Find("FaceIconGrp").Find("Icon");
        LockIcon(icon, false);
        faceIcon.GetComponent<UISprite>().spriteName = charFace;
    }

    /// <summary>
    /// 캐릭터 보유여부에 따른 얼굴과 자물쇠 아이콘 변경
    /// </summary>
    void LockIcon(Transform icon, bool isLock) {
        // The face group and the lock icon are toggled opposite ways, so exactly one of them
        // shows.
        icon.Find("CharIconGrp").gameObject.SetActive(!isLock);
        icon.Find("LockIcon").gameObject.SetActive(isLock);
    }

    /// <summary>
    /// 캐릭터 선택여부에 따른 배경 모양 변경
    /// </summary>
    public void SelectIcon(int charIdx, bool isSelect)
    {
        // An unowned character's background is left as it is.
        if (Global.Manager.UI.Data.Unit.ContainsKey(charIdx) == false)
        {
            return;
        }

        Transform charIcon = charIcons[charIdx];
        Transform bgGrp = charIcon.Find("BgGrp");
        if (isSelect)
        {
            bgGrp.Find("DisSelectBg").gameObject.SetActive(false);
            bgGrp.Find("SelectBg").gameObject.SetActive(true);
        }
        else
        {
            bgGrp.Find("DisSelectBg").gameObject.SetActive(true);
            bgGrp.Find("SelectBg").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 캐릭터 정보 툴팁 세팅 --- 현재는 버튼으로 통합되면서 필요없게됨.
    /// </summary>
    public void SetTooltip(int charIdx) {
        if (Global.Manager.UI.Data.Unit.ContainsKey(charIdx) == false)
        {
            return;
        }
    }

    private void SetEvent(GameObject go) {
        // Assigning onClick replaces any earlier click handler on the slot.
        UIEventListener.Get(go).onClick = SetCharInfo;
    }

    /// <summary>
    /// 캐릭터 아이콘을 누르면 오른쪽 정보창에 캐릭터 내용이 갱신됨
    /// </summary>
    private void SetCharInfo(GameObject go) {
        // The ID was registered for this slot in AllcateCharIcon.
        int charIdx = charIdxInfo[go];
        if (Global.Manager.UI.Data.Unit.ContainsKey(charIdx) == false)
        {
            return;
        }
        Global.Manager.UI.Panel.RefreshCharPanelInfo(charIdx, true);
    }
}
