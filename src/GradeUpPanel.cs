/*
 * Shows a character's grade-up screen with current-grade stats on the left, next-grade stats on
 * the right, the karma balance, and an upgrade button that is enabled only when the next grade has
 * a cost the player can pay. Init takes the character index from data[0] and rebuilds every view.
 * Pressing upgrade calls the unit's GradeUp, sends a grade-up request, and on the reply applies
 * the server's grade and remaining karma, then plays the effects. Tutorial methods mark the
 * upgrade and close buttons and change the panel's sorting, which ClosePanel later restores.
 */
using System.Collections.Generic;
using UnityEngine;
using Table;
using App.Net;
using Core.Utils;
using App.UI;
using Core.BigInt;
using App.Enum;
using Core;

public class GradeUpPanel : TSBasePanel {
    private Dictionary<string, UnityNode> nodes = null;
    private GameObject leftInfo = null;
    private GameObject rightInfo = null;

    /// <summary>
    /// Guard against repeated upgrade presses: set true by Init and after a successful reply, false
    /// while a request is pending.
    /// </summary>
    private bool isAbleUp;
    private List<ParticleSystem> effects = null;
    private GameObject upIcon = null;
    private TweenScale tsGrade = null;
    private int charIdx = 0;

    /// <summary>
    /// Tutorial state: either Attach method sets the flag, and iGradeUpMaxCount is the grade that
    /// ends the upgrade tutorial; with a target of 3, the reply that reports grade 3 or higher ends
    /// it.
    /// </summary>
    private bool bIsTutorial = false;                       
    private int iGradeUpMaxCount = 0;
    /// <summary>
    /// Parent panel depth and sortingOrder, saved by GradeupPanelTutorialSorting(false) and put
    /// back by GradeupPanelTutorialSorting(true).
    /// </summary>
    private int iSaveDepth = 0;
    private int iSaveSortingOrder = 0;
    public override void Init(App.Enum.UI_PANEL panel, object[] data) {

        base.Init(panel, data);

        // Child lookups run once; later Inits reuse the cached objects.
        if (leftInfo == null) {
            Transform infoGrp = mainPanel.transform.Find("InfoGrp");
            leftInfo = infoGrp.Find("LeftInfo").gameObject;
            rightInfo = infoGrp.Find("RightInfo").gameObject;

            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
        }

        // data[0] must be a boxed int; any other type throws an invalid cast.
        charIdx = (int)data[0];
        isAbleUp = true;

        InitGo();

        transform.gameObject.SetActive(true);
    }

	public override void UpdateAsset(ASSET type)
	{
        if(type == ASSET.KARMA)
        {
            SetAsset();
            SetUpgardeBtn();
        }
    }
    public override void UpdateCharInfo(System.Object charIdx, bool _bSort = true )
    {
        // Refreshes both sides from the panel's charIdx field, not from the charIdx argument.
        SetCharInfo(leftInfo, Global.Manager.UI.Data.Unit[this.charIdx].Base.Grade);
        SetCharInfo(rightInfo, Global.Manager.UI.Data.Unit[this.charIdx].Base.Grade + 1);
    }

    private void InitGo() {
        SetCharInfo(leftInfo, Global.Manager.UI.Data.Unit[charIdx].Base.Grade);
        SetCharInfo(rightInfo, Global.Manager.UI.Data.Unit[charIdx].Base.Grade+1);
        SetAsset();
        SetEvent();
        SetParticle();
        SetUpgardeBtn();
    }

    private void SetCharInfo(GameObject go, int grade) {
        Transform faceGrp = go.transform.Find("FaceIconGrp");
        Transform infoGrp = go.transform.Find("InfoGrp").Find("Info");

        UILabel gradeLbl = faceGrp.Find("GradeGrp").Find("Label").GetComponent<UILabel>();
        UISprite iconSpr = faceGrp.Find("Icon").GetComponent<UISprite>();
        // Both sides show the same character icon; only the grade and stats differ.
        iconSpr.spriteName = Global.Manager.UI.Util.GetCharcterIcon(charIdx, false);
        gradeLbl.text = grade.ToString();

        string atk = "-";
        string def = "-";
        string hp = "-";
        // A character missing from the inventory keeps "-" for all three stats.
        if(Global.Data.User.CharacterInven.ContainsKey(charIdx)) {
            App.Data.PC pc = Global.Data.User.CharacterInven[charIdx].Tag;
            // Stats are computed for the grade passed in, with 1 as the second argument on both
            // sides, so left and right differ only by grade.
            atk = Global.Manager.Battle.Now.ATK(pc, 1, grade).ToDisplay(true);
            def = Global.Manager.Battle.Now.DEF(pc, 1, grade).ToDisplay(true);
            hp = Global.Manager.Battle.Now.MaxHP(pc, 1, grade).ToDisplay(true);
        }

        Transform atkGrp = infoGrp.Find("Atk");
        atkGrp.Find("Label").GetComponent<UILabel>().text = atk;

        Transform defGrp = infoGrp.Find("Def");
        defGrp.Find("Label").GetComponent<UILabel>().text = def;

        Transform hpGrp = infoGrp.Find("Hp");
        hpGrp.Find("Label").GetComponent<UILabel>().text = hp;
    }

    public void SetAsset() {
        nodes["LBKarmaInfo"].Label.text = Global.Data.User.Assets[ASSET.KARMA].Value.ToDisplay(false);
    }

    private void SetEvent() {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClosePanel;
    }

    private void SetUpgardeBtn() {
        int now = Global.Manager.UI.Data.Unit[charIdx].Base.Grade;

        // Cost of the next grade; -1 stands for no cost available and is shown as "-".
        BigInteger cost = Singleton<Manager>.Inst.GetGradeCost(now + 1);
        string costText = cost == -1 ? "-" : cost.ToDisplay(false);

        // Disabled when karma falls short or there is no cost. For example, at grade 3 with a
        // grade-4 cost of 500 and 300 karma, the inactive button shows 500; with 500 or more
        // karma, the active button shows instead.
        if (cost > Global.Data.User.Assets[ASSET.KARMA].Value || cost == -1) {
            nodes["GOActiveBtnGrp"].GameObject.SetActive(false);
            nodes["GOInactiveBtn"].GameObject.SetActive(true);

            //판매량 다 채운 상태와 재화 부족한 상태를 구분해서 텍스트 다르게 출력.
            if(cost == -1)
            {
                  nodes["LBInactiveTitle"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items[ "UI_ETC_065" ].Text;
            }
            else
            {
                nodes["LBInactiveTitle"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items[ "UI_Character_005" ].Text;
            }
            nodes["LBInactiveKaramCost"].Label.text = costText;
            // Clearing the handler keeps the hidden active button from triggering an upgrade.
            UIEventListener.Get(nodes["GOActiveBtn"].GameObject).onClick = null;
        }
        else {
            nodes["GOActiveBtnGrp"].GameObject.SetActive(true);
            nodes["GOInactiveBtn"].GameObject.SetActive(false);

            nodes["LBKarmaCost"].Label.text = costText;
            UIEventListener.Get(nodes["GOActiveBtn"].GameObject).onClick = ClickUpgradeBtn;
        }
    }

    private void SetParticle() {
        // Effects are built once per panel instance, and reopening the panel reuses them.
        if (effects != null) return;

        effects = new List<ParticleSystem>();
        Transform fxGrp = rightInfo.transform.Find("FaceIconGrp").Find("EffectGrp");

        GameObject prefab = Global.Manager.Resource.LoadUiResource("Effect/eff_UI_gradeup");
        // One copy of the prefab goes under the right-side face icon, and each of its direct
        // children adds one entry to effects.
        Transform effect = NGUITools.AddChild(fxGrp.gameObject, prefab).transform;

        tsGrade = rightInfo.transform.Find("FaceIconGrp").Find("GradeGrp").GetComponent<TweenScale>();

        int childCount = effect.childCount;
        for (int i = 0; i < childCount; i++)
            effects.Add(effect.GetChild(i).GetComponent<ParticleSystem>());
    }

    private void ClosePanel(GameObject go) {

        //튜토리얼 종료처리
        if(bIsTutorial)
        {
            bIsTutorial = false;

            //Close버튼 끄기.
            nodes["GOCloseBtn"].transform.Find("TutorialGradeClose").gameObject.SetActive(false);

            //튜토리얼 씬 진행
            Global.Manager.UI.Panel.TutorialNextScene((int)App.Enum.TUTORIAL_SCENE.GRADE_UP, true);
            Global.Manager.UI.Panel.ChangeTutorialDepthSorting(nodes["GOCloseBtn"].GameObject, false);

            // Restores the panel depth and sorting saved when the upgrade tutorial began, and sets
            // both buttons one above those values.
            GradeupPanelTutorialSorting(true);
        }
        EndPanel();
    }

    private void ClickUpgradeBtn(GameObject go) {
        if (!isAbleUp) return;
        // Cleared before any check so a second tap cannot send another request. If GradeUp returns
        // false, the method returns with the flag still false, and only Init or a successful reply
        // sets it true again.
        isAbleUp = false;
        int iNow = Global.Manager.UI.Data.Unit[charIdx].Base.Grade;
        // GradeUp receives the target grade; a false result stops here without sending a request.
        bool bIsGradeUp = Global.Manager.UI.Data.Unit[charIdx].GradeUp(charIdx, iNow + 1);
        if (bIsGradeUp == false)
        {
            return;
        }

        App.UI.Unit unit = Global.Manager.UI.Data.Unit[charIdx];
        // Requests the grade plus one; the unit's grade is not changed until the reply arrives.
        PcGradeUp.Req req = new PcGradeUp.Req(unit.Base.Idx, unit.Base.Grade+1, unit.isHelper);
        Singleton<ApiTrans>.Inst.PushSync(req, OnReqGradeUp);
    }

    private void OnReqGradeUp(string _strResult, string _strReply, ReqBase _ReqBase) {
        try {
            // Any result other than "success" becomes an exception, so the shared catch logs it
            // and shows the error panel.
            if (_strResult != "success")
                throw new System.Exception(_strResult);

            var ack = NJson.Decode<PcGradeUp.Ack>(_strReply);
            // Cost of the grade just reached, used only for the log text.
            BigInteger cost = Singleton<Manager>.Inst.GetGradeCost(ack.grade);
            string costStr = cost == -1 ? "-" : cost.ToDisplay(false);

            App.UI.Unit unit = Global.Manager.UI.Data.Unit[charIdx];
            // Logged before SetGrade so the old grade from unit.Base is paired with the new
            // ack.grade.
            Global.GLog_PcGradeUp(unit.Base.Idx, unit.Base.Grade, ack.grade, costStr);

            Global.Manager.UI.Data.Unit[charIdx].SetGrade(ack.grade);
            // Karma is set to the server's remaining amount rather than reduced locally.
            Global.Data.User.Assets[ASSET.KARMA].SetCost(ack.remain.value);
            Global.Manager.UI.Panel.RefreshRankingScore();
            Global.Manager.UI.Data.SendRankingData();

            int iEffCount = effects.Count;
            // Restarts every collected particle system and then the right-side grade tween to mark
            // the change.
            for (int i = 0; i < iEffCount; ++i)
                effects[i].Play();
            tsGrade.ResetToBeginning();
            tsGrade.PlayForward();

            // Reached only if every step above succeeded; an exception leaves upgrades blocked
            // until the next Init.
            isAbleUp = true;

            //튜토리얼 종료처리
            //1. 등급업 체크 (설정 갯수보다 많거나 같을 때 등급업 패널 종료.)
            if(bIsTutorial && iGradeUpMaxCount <= ack.grade)
            {
                //2. 정리한다.(버튼 이펙트, 전체 튜토리얼 플래그)
                ClearTutorial();

                //3. 튜토리얼 씬 종료. -> 스킬슬롯 추가.
                Global.Manager.UI.Panel.TutorialNextScene((int)App.Enum.TUTORIAL_SCENE.SKILLSLOT_ADD);
            }
        }
        // 이외 모든 예외 처리. 공용
        catch (System.Exception ex) {
            AppLogger.OnException(ex);
            Global.Manager.UI.Panel.ShowErrorPanel(ex);
        }
    }
    /// <summary>
    /// 튜토리얼 : 등급업 버튼
    /// </summary>
    public void AttachGradeUpClick(GameObject goAttach, int iTargetIndex, int iTargetCount)
    {
        //만약 데이터 인덱스가 다르면 리턴.
        if(charIdx != iTargetIndex)
        {
            // A tutorial aimed at another character leaves this panel untouched.
            return;
        }

        //튜토리얼 진행중 체크.
        bIsTutorial = true;
        // Target grade checked in OnReqGradeUp against each reply's grade.
        iGradeUpMaxCount = iTargetCount;

        //이펙트 연결 및 활성화.
        GameObject goGradeUpEffect = nodes["GOActiveBtn"].transform.Find("TutorialGradeUp").gameObject;

        goGradeUpEffect.SetActive(true);
        Global.Manager.UI.Util.SetChild(goGradeUpEffect, goAttach , -1);

        Global.Manager.UI.Panel.ChangeTutorialDepthSorting(nodes["GOActiveBtn"].GameObject, true);
        // Saves the current panel depth and sorting before changing them; this must run before the
        // restore in ClosePanel, or the restore applies zeros.
        GradeupPanelTutorialSorting( false );

    }
    /// <summary>
    /// 튜토리얼 임시 종료
    /// </summary>
    private void ClearTutorial()
    {
        // Hides the marker and undoes the upgrade button's tutorial sorting, but leaves the parent
        // panel's values changed; only ClosePanel with the flag set restores them.
        nodes["GOActiveBtn"].transform.Find("TutorialGradeUp").gameObject.SetActive(false);
        iGradeUpMaxCount = 0;
        bIsTutorial = false;

        Global.Manager.UI.Panel.ChangeTutorialDepthSorting(nodes["GOActiveBtn"].GameObject, false);
    }
    /// <summary>
    /// 튜토리얼 : 화살표 추가.
    /// </summary>
    public void AttachGradeUpClose(GameObject goAttach)
    {
        //튜토리얼 진행중 체크.
        bIsTutorial = true;

        //이미지 활성화.
        nodes["GOCloseBtn"].transform.Find("TutorialGradeClose").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GOCloseBtn"].transform.Find("TutorialGradeClose").gameObject, goAttach, -1);

        // This does not save the panel sorting, so the later restore uses values saved by
        // AttachGradeUpClick, or zero if that never ran.
        Global.Manager.UI.Panel.ChangeTutorialDepthSorting(nodes["GOCloseBtn"].GameObject, true);
    }
    /// <summary>
    /// [ 튜토리얼 ] 강화에서 사용할때의 DepthSorting
    /// </summary>
    /// <param name="bIsReset"></param>
    private void GradeupPanelTutorialSorting ( bool bIsReset )
    { 
        // Tutorial sorting base, read from the constants table on every call.
        int iSortingOrder = (int) Singleton<Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
        if ( bIsReset )
        {
            // 원상복귀
            mainPanel.transform.parent.GetComponent<UIPanel>().sortingOrder = iSaveSortingOrder;
            mainPanel.transform.parent.GetComponent<UIPanel>().depth = iSaveDepth;

            //버튼은 이전단계보다 하나 높게.
            nodes["GOCloseBtn"].GameObject.GetComponent<UIPanel>().sortingOrder = iSaveSortingOrder + 1;
            nodes["GOCloseBtn"].GameObject.GetComponent<UIPanel>().depth = iSaveDepth + 1;

            // Both buttons sit one above the restored values; a saved depth of 5 and sorting order
            // of 20 give the buttons depth 6 and sorting order 21.
            nodes["GOActiveBtn"].GameObject.GetComponent<UIPanel>().sortingOrder = iSaveSortingOrder + 1;
            nodes["GOActiveBtn"].GameObject.GetComponent<UIPanel>().depth = iSaveDepth + 1;

        }
        else
        { 
            // 저장
            iSaveDepth = mainPanel.transform.parent.GetComponent<UIPanel>().depth;
            iSaveSortingOrder = mainPanel.transform.parent.GetComponent<UIPanel>().sortingOrder;

            // 변경
            mainPanel.transform.parent.GetComponent<UIPanel>().depth = 10;
            // The panel moves to depth 10 and one sorting order below the constant, so a constant
            // of 100 gives 99.
            mainPanel.transform.parent.GetComponent<UIPanel>().sortingOrder = (iSortingOrder - 1);
        }
    }
}
