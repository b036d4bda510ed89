/*
 * Drives the step-by-step tutorial overlay. Init resets the dialogue widgets and calls
 * CheckShowTutorial, which picks the first unfinished tutorial from the panel controller, skips it
 * when a reward is pending or its mission conditions already hold, and otherwise shows its current
 * scene. A scene shows a marker object and, when its scene row names a dialogue, a line-by-line
 * dialogue that clicks advance; when the lines run out, the scene number rises and the next scene
 * is shown. ClearTutorial ends a tutorial and reports it to the server, and bIsReq blocks a second
 * report or a new check until the reply arrives.
 */
using UnityEngine;
using App.Net;
using Core.Utils;
using System.Collections.Generic;
using App.Enum;
using Core;
using App.UI;
using Core.BigInt;
using Table;
using Platform;

public class TutorialPanel : BasePanel {
	/// <summary>
	/// Child nodes keyed by name, gathered on the first Init and reused on later opens.
	/// </summary>
	Dictionary<string, UnityNode> nodes;
	/// <summary>
	/// Table row of the tutorial being shown; ShowScene, ForcusClickEvent and ClearTutorial return
	/// early while it is null.
	/// </summary>
	Table.Sheet.Tutorial_New.Item pItem;

	bool bTutorialSceneShow = false;
	/// <summary>
	/// 1-based scene number within the current tutorial; AttachTutorialMark treats 0 as 1, and
	/// clearing a tutorial resets it to 1.
	/// </summary>
	int nNowShowScene = 0;
	int nDialogueMaxCount = 0;
	Panel pUICtrl = null;
	/// <summary>
	/// Lines of the active dialogue; null means no dialogue is loaded, and SetDialogue only loads a
	/// new list while this is null or empty.
	/// </summary>
	Table.Ganerate.DialogueList pDialogueList;
	/// <summary>
	/// Index of the next line ShowDialogue will show, raised after each line is shown.
	/// </summary>
	int nDialogueIndex = 0;
	public GameObject goSceneGrp = null;
	/// <summary>
	/// Set while a TutorialStepEnd request is in flight, so RewardWaitTutorial and
	/// CheckShowTutorial do nothing until AckTutorialStepEnd clears it.
	/// </summary>
	bool bIsReq = false;

	public TutorialPanel() {
	}

	public bool IsTutorialSceneShow() {
		return bTutorialSceneShow;
	}

	public override void Init(UI_PANEL panel, object[] data){
		base.Init(panel, data);

		// Node lookup and click handlers are set up once, because Init runs again each time the
		// panel opens.
		if(nodes == null) {
			nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
			SetEvent();
		}
		if(pUICtrl == null) {
			pUICtrl = Global.Manager.UI.Panel;
		}

		goSceneGrp.SetActive(false);

		// 초기화
		nodes["GOLeftDialogue"].GameObject.SetActive(false);
		nodes["GORightDialogue"].GameObject.SetActive(false);
		nodes["SPSceneBG"].GameObject.SetActive(false);

		// data[0] is a tutorial index; when it is non-zero, data[1] must hold the scene to resume,
		// and otherwise the panel starts at scene 1. CheckShowTutorial may still replace pItem
		// with the first unfinished tutorial.
		int nTutorialIndex = (int)data [0];
		if (nTutorialIndex != 0) {
			pItem = Table.Manager.Inst.GenData.TutorialInfoList.Find (nTutorialIndex);
			nNowShowScene = (int)data [1];
		} else {
			nNowShowScene = 1;
		}
		// Clears dialogue progress and the request flag, so a reopened panel does not resume a
		// stale dialogue or stay blocked.
		pDialogueList = null;
		nDialogueIndex = 0;
		bIsReq = false;

		CheckShowTutorial();
	}

	#region 튜토리얼 컨트롤

	public void SetShowScene() {

		// ShowScene loads the dialogue before AttachTutorialMark runs, because the mark decides
		// whether to show the click blocker by checking whether a dialogue list is loaded.
		ShowScene();

		AttachTutorialMark();

	}

	#region Set 함수들

	void SetEvent() {
		// 튜토리얼 다이얼로그 이벤트
		GameObject goLeft = nodes["GOLeftDialogue"].GameObject.transform.Find("DialogueBox").gameObject;
		GameObject goRight = nodes["GORightDialogue"].GameObject.transform.Find("DialogueBox").gameObject;
		UIEventListener.Get(goLeft).onClick = ClickDialogue;
		UIEventListener.Get(goRight).onClick = ClickDialogue;

		// Clicking the scene background also advances the dialogue, so a tap anywhere on the
		// dimmed area moves to the next line.
		UIEventListener.Get(nodes["SPSceneBG"].GameObject).onClick = ClickDialogue;
	}

	void ClickDialogue (GameObject go) {
		ShowDialogue();
	}

	public void DoneTutorial(int nDoneTutorial) {
		// 완료될때만 값을 저장해서 다음에 진행해야하는 튜토리얼을 찾아 보여준다.
		pUICtrl.AddDoneTutorial(nDoneTutorial);

		// Dropping the list lets the next SetDialogue load a fresh dialogue instead of keeping the
		// old one.
		pDialogueList = null;
	}
	
	public void RewardWaitTutorial(int nDoneTutorial) {
		if (bIsReq == true) {
			return;
		}
		App.Net.TutorialStepEnd.Req req = new App.Net.TutorialStepEnd.Req();
		req.tutorialID = nDoneTutorial;
		// The flag is set before the push, so further ClearTutorial calls before the reply send no
		// second report.
		bIsReq = true;
		App.Net.ApiTrans.Inst.Push(req, AckTutorialStepEnd);
	}

	/// <summary>
	/// 튜토리얼 완료시 보상 알림 함수
	/// </summary>
	/// <param name="result">Result.</param>
	/// <param name="reply">Reply.</param>
	/// <param name="req">Req.</param>
	protected void AckTutorialStepEnd(string result, string reply, App.Net.ReqBase req) {

		// Released first, so the flag is cleared even when decoding throws and the catch only
		// logs.
		bIsReq = false;
		try {
			if (result == "success") {

				Core.Utils.Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

				App.Net.TutorialStepEnd.Ack ack = Core.Utils.NJson.Decode<App.Net.TutorialStepEnd.Ack>(reply);
				if(ack.tutorial.idx == 1) { // 첫 튜토리얼
					DradevoTrackerPlatform.Inst.FunnelTutorialEnd();
				}
				Global.GLog_TutorialEnd(ack.tutorial.idx, Global.Data.User.Stage);

				// A state of 1 means the tutorial now waits for its reward; the controller records
				// it, and the asset panel, if it is open, shows its notification.
				if (ack.tutorial.state == 1) {
					bIsReq = false;
					pUICtrl.TutorialAddRewardWait(ack.tutorial.idx);

					// 업적 알림 표시
					if (Global.Manager.UI.Panel.Control.ContainsKey(UI_PANEL.ASSET_PANEL)) {
						AssetPanel assetPanel = (AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL];
						assetPanel.SetAchiNotify();
					}
				}
			}
		} catch (System.Exception exception) {
			Core.Utils.AppLogger.OnException(exception, false);
		}

	}

	public void ClearTutorial(int nDoneTutorial) {
		// Hides the click blocker and reports completion before resetting scene state; the report
		// is skipped if one is already pending.
		ForcusClickEvent(false);
		RewardWaitTutorial(nDoneTutorial);
		bTutorialSceneShow = false;
		nNowShowScene = 1;

		if (pItem == null) {
			return;
		}
		// For duty tutorials, the battle resumes only when neither the game info panel nor the
		// shop panel is open; otherwise the tutorial info depth is lowered instead.
		if (pItem.Duty == 1) {
			if (Global.Manager.UI.Panel.IsActivePanel(App.Enum.UI_PANEL.GAME_INFO_PANEL) == App.Enum.ACTIVE_STATUS.NONE && Global.Manager.UI.Panel.IsActivePanel(App.Enum.UI_PANEL.SHOP_PANEL) == App.Enum.ACTIVE_STATUS.NONE) {
				if(Global.Manager.Battle.Now.IsPause == true) {
					Global.Manager.Battle.Now.Resume();
				}
			} else {
				pUICtrl.SetTutorialInfoDepth(false);
			}
		}
	}

	#endregion

	public void CheckShowTutorial() {
		// 이미 보냈으면, 보내지 말자.
		if (bIsReq == true) {
			return;
		}

		// The controller returns 0 when no tutorial is left to show.
		int nTutorialIndex = pUICtrl.FindNotDoneTutorial ();

		if (nTutorialIndex == 0) {
			return;
		}

		// A tutorial waiting for its reward is not shown again; IsRewardWaitCheck also updates its
		// progress and reward click state.
		if (IsRewardWaitCheck (nTutorialIndex)) {
			return;
		}

		pItem = Table.Manager.Inst.GenData.TutorialInfoList.Find (nTutorialIndex);

		// Returns false after clearing the tutorial when its mission conditions already hold, so
		// nothing is shown.
		if (DutySituationCheck () == false) {
			return;
		}

		// Start is logged only on scene 1 of a tutorial the controller is not already tracking as
		// in progress, so a resumed tutorial is not logged twice.
		if (nNowShowScene == 1 && nTutorialIndex != pUICtrl.GetProgressTutorialIndex ()) {
			//튜토리얼 첫 시작, 이후 튜토리얼 로그
			if (nTutorialIndex == 1) { // 첫 튜토리얼
				DradevoTrackerPlatform.Inst.FunnelTutorialStart();
			}
			if (nTutorialIndex < 17) { // 해당 튜토리얼 인덱스까지 로그 등록(설계상 17번까지 지정)
				TutorialLog (nTutorialIndex);
			}
		}

		// Indexes from 17 up are not shown as scenes; StageCheck clears them once the user's stage
		// reaches the row's Count.
		if (nTutorialIndex >= 17) {
			StageCheck ();
		} else {
			SetShowScene ();
		}
	}

	private void AttachTutorialMark() {
		// 튜토리얼 마크 보여주는곳
		if (nNowShowScene == 0) {
			nNowShowScene = 1;
		}

		GameObject GOAttach = null;
		System.Text.StringBuilder sbKey = new System.Text.StringBuilder ();
		// Marker nodes are named from the tutorial type and scene, so Type 2 and scene 3 give
		// "GO_2_3"; a scene without such a node shows no marker and leaves the scene flag
		// unchanged.
		sbKey.Append ("GO_").Append (pItem.Type).Append ("_").Append (nNowShowScene.ToString ());

		if (nodes.ContainsKey (sbKey.ToString()) == false) {
			return;
		}

		GOAttach = nodes [sbKey.ToString ()].GameObject;
		GOAttach.SetActive (true);

		bTutorialSceneShow = true;

		// 마크 보여질 때 이미지 클릭 방지 이벤트
		if (pDialogueList == null || pDialogueList.Count == 0) {
			ForcusClickEvent (true);
		}

		// 관련 적용 건물이면 패널 지워주기
		if (pItem.Duty == 1) {
			// Sub panels are closed on the first scene of a duty tutorial, and also on scene 2 of
			// tutorial 16.
			if (nNowShowScene == 1 || (pItem.ID == 16 && nNowShowScene == 2)) { // 첫번 째 장면 || 이건 건물 새로 나온 것(기사단)
				Global.Manager.UI.Panel.CloseAllSubPanel(); // 모든 하단 패널 떼어 버림 우선
			}
			if(!Global.Manager.Battle.Now.IsPause) {
				Global.Manager.Battle.Now.Pause();
			}
		}

		// Hands the marker and the row's type, target and count to the panel controller for this
		// tutorial and scene.
		Global.Manager.UI.Panel.AttachTutorial (GOAttach, pItem.Type, pItem.ID, nNowShowScene, pItem.Type_Target, pItem.Count);
	}

	public void ChangeNextScene(int nNextScene, bool bForcusChange = true, bool bIsRewardCheck = true) {
		if (bForcusChange == true) {
			ForcusClickEvent (false);
		}
		// With the reward check on, nothing advances once the tracked tutorial is waiting for its
		// reward or is done.
		if (bIsRewardCheck == true) {
			if (IsRewardWaitCheck (pUICtrl.GetProgressTutorialIndex ()) == true || pUICtrl.IsDoneTutorial (pUICtrl.GetProgressTutorialIndex ()) == true) {
				return;
			}
		}
		nNowShowScene = nNextScene;
		SetShowScene ();

		// Without the reward check, the scene is shown once, then the state resets to scene 1 with
		// the scene flag off, so the next check starts over.
		if(bIsRewardCheck == false) {
			// 보상을 안쓴 버튼이 눌렸음
			bTutorialSceneShow = false;
			nNowShowScene = 1;
		}
	}

	public void ShowScene() {
		if (pItem == null) {
			return;
		}
		Table.Sheet.Tutorial_Scene.Item pTutorialInfo = null;
		// Scene rows are looked up by tutorial ID and scene number; a missing row leaves the
		// screen as it is.
		pTutorialInfo = Table.Manager.Inst.GenData.TutorialSceneList.Find (pItem.ID, nNowShowScene);
		if (pTutorialInfo == null) {
			return;
		}

		// A Dialogue of 0 means the scene has no text, so dialogue widgets and background are
		// cleared and only the marker is shown.
		if (pTutorialInfo.Dialogue == 0) {
			ClearTutorialDialogueInfo ();
			return;
		}
		SetDialogue(pTutorialInfo.Dialogue);

		ShowDialogue();
	}
	
	void SetDialogue(int nDialogueID) {
		if (Table.Manager.Inst.GenData.Dialogue.ContainsKey(nDialogueID) == false) {
			return;
		}

		// A dialogue already in progress is kept, so a repeated ShowScene continues from the
		// current line instead of restarting.
		if (pDialogueList == null || pDialogueList.Count == 0) {
			pDialogueList = Table.Manager.Inst.GenData.Dialogue[nDialogueID];
			nDialogueIndex = 0;
			nDialogueMaxCount = pDialogueList.Count;
		}

		UISprite spTutorialBG = nodes["SPSceneBG"].GameObject.GetComponent<UISprite>();
		spTutorialBG.gameObject.SetActive(true);
		ConvertTutorialBackground(spTutorialBG);
	}

	void ShowDialogue() {
		GameObject goLeftDialogue = nodes["GOLeftDialogue"].GameObject;
		GameObject goRightDialogue = nodes["GORightDialogue"].GameObject;

		goLeftDialogue.SetActive(false);
		goRightDialogue.SetActive(false);

		if (goLeftDialogue == null || goRightDialogue == null || pDialogueList == null || pDialogueList.Count == 0) {
			ClearTutorialDialogueInfo();
			return;
		}

		// 다음 튜토리얼
		if (nDialogueMaxCount <= nDialogueIndex) {
			ClearTutorialDialogueInfo();

			if(pUICtrl.IsTutorialCheckRewardWait(pItem.ID) == false && pUICtrl.IsDoneTutorial(pItem.ID) == false) {
				nNowShowScene ++;
				ChangeNextScene(nNowShowScene, false);
			}
			return;
		}

		if (Global.Manager.Battle.Now.IsPause == false) {
			Global.Manager.Battle.Now.Pause();
		}

		UILabel uiLabelText = null;
		GameObject go = null;
		// ShowDirection 1 places the line in the left box; any other value uses the right box.
		if (pDialogueList[nDialogueIndex].ShowDirection == 1) {
			go = goLeftDialogue;
		} else {
			go = goRightDialogue;
		}
		go.SetActive (true);
		uiLabelText = go.transform.Find("DialogueBox").transform.Find("DecInfo").GetComponent<UILabel>();
		uiLabelText.text = pDialogueList[nDialogueIndex].Dialogue;

		bTutorialSceneShow = true;

		// 캐릭터일러 셋팅

		UISprite spSpriteDialogue = go.transform.Find("SpriteDialogue").transform.GetComponent<UISprite>();
		if(spSpriteDialogue == null) {
			return;
		}
		// Character IDs without a case keep whatever sprite was shown before.
		switch (pDialogueList[nDialogueIndex].CharacterID) {
		case 1001:
			spSpriteDialogue.spriteName = "10_Tutorial_img04";
			break;
		case 3001:
			spSpriteDialogue.spriteName = "10_Tutorial_img00";
			break;
		case 1007:
			spSpriteDialogue.spriteName = "10_Tutorial_img01";
			break;
		case 1003:
			spSpriteDialogue.spriteName = "10_Tutorial_img02";
			break;
		case 1002:
			spSpriteDialogue.spriteName = "10_Tutorial_img03";
			break;
		default:
			break;
		}

		// 캐릭터 일러 높이 처리
		gameObject.GetComponent<UIPanel>().depth = (int)Table.Manager.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value + 1;
		
		nDialogueIndex ++;
	}

	public void ForcusClickEvent(bool bIsShow) {
		if (pItem == null) {
			return;
		}
		UISprite spNoYetBuildClickEvent = null;
		bool bNoImage = false;

		// Listed tutorial and scene pairs use an imageless blocker so a side dialogue stays
		// visible; every other case uses the large blocker.
		switch (pItem.ID) {
		case 6:
			if (nNowShowScene == 3) { // 사이드 뉴비알림 다이얼로그 몬스터를 안 찾아 올 수 있으니 조건 예외처리를 하자.
				bNoImage = true;
			}
			break;
		case 7:
			if (nNowShowScene == 6 || nNowShowScene == 8) { // 퀴즈모드의 경우 사이드 뉴비 알림 다이얼로그가 같이 보여짐
				bNoImage = true;
			}
			break;
		case 5:
			if (nNowShowScene == 5) { // 강화하기 튜토리얼로 넘어가기 전에 주머니 터치하기 예외처리
				bNoImage = true;
			}
			break;
		default:
			break;
		}
		if (bNoImage == true) { // 빈 스프라이트로 터치 다이얼로그 불 안 가리고 하기 (zIndex)
			spNoYetBuildClickEvent = nodes["SPNoImageClickEvent"].GameObject.GetComponent<UISprite>();
		} else { // 짱짱 큰 스프라이트 터치 방지
			spNoYetBuildClickEvent = nodes["SPClickEvent"].GameObject.GetComponent<UISprite>();
		}

		// Showing applies only to duty tutorials and resizes the blocker to cover the panel;
		// hiding applies in every case.
		if (bIsShow) {
			// 보여주기
			if (pItem.Duty == 1) {
				spNoYetBuildClickEvent.gameObject.SetActive (true);
				ConvertTutorialBackground (spNoYetBuildClickEvent, false);
			}
		} else {
			// 숨기기
			spNoYetBuildClickEvent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 다이얼로그와 배경 이미지를 지워주는 처리
	/// </summary>
	private void ClearTutorialDialogueInfo() {
		GameObject goLeftDialogue = nodes["GOLeftDialogue"].GameObject;
		GameObject goRightDialogue = nodes["GORightDialogue"].GameObject;
		goLeftDialogue.SetActive(false);
		goRightDialogue.SetActive(false);
		nodes["SPSceneBG"].GameObject.SetActive(false);

		nDialogueIndex = 0;
		nDialogueMaxCount = 0;
		bTutorialSceneShow = false;
		pDialogueList = null;

		// 메세지만 제거
		if (pItem.Duty != 1) {
			if (Global.Manager.UI.Panel.IsActivePanel(App.Enum.UI_PANEL.GAME_INFO_PANEL) == App.Enum.ACTIVE_STATUS.NONE && Global.Manager.UI.Panel.IsActivePanel(App.Enum.UI_PANEL.SHOP_PANEL) == App.Enum.ACTIVE_STATUS.NONE) {
				if(Global.Manager.Battle.Now.IsPause == true) {
					Global.Manager.Battle.Now.Resume();
				}
			}
		} else {
			ForcusClickEvent(true);
		}
		gameObject.GetComponent<UIPanel>().depth = (int)Table.Manager.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value - 1;
	}

	private bool IsRewardWaitCheck(int nTutorilIndex) {
		bool bRewardWait = Global.Manager.UI.Panel.IsTutorialCheckRewardWait(nTutorilIndex);

		// Index 0 is treated like a pending reward: the scene flag is cleared and true is
		// returned, so callers stop.
		if (nTutorilIndex == 0 || bRewardWait == true) {
			bTutorialSceneShow = false;
			if (bRewardWait == true) {
				pUICtrl.SetProgressTutorialInfo(nTutorilIndex, 0);
				pUICtrl.SetRewardWaitClickCheck(nTutorilIndex);
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// 튜토리얼 배경 스프라이트 크기 튜토리얼 패널 보다 조금 더 크게 적용해주기
	/// </summary>
	private void ConvertTutorialBackground(UISprite uISprite, bool bIsWidth = false) {
		// Panel corners are converted to this transform's local space, and the size is the
		// absolute x and y of the bottom-left and top-right corners added together, plus 5;
		// corners at (-360,-640) and (360,640) give 725 by 1285. The collider gets the full size.
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		Vector3[] corners = panel.worldCorners;
		
		for (int j = 0; j < 4; j++) {
			Vector3 v = corners[j];
			v = transform.InverseTransformPoint(v);
			corners[j] = v;
		}
		
		int width = System.Convert.ToInt32(Mathf.Abs(corners[0].x)) + System.Convert.ToInt32(Mathf.Abs(corners[2].x)) + 5;
		int height = System.Convert.ToInt32(Mathf.Abs(corners[0].y)) + System.Convert.ToInt32(Mathf.Abs(corners[2].y)) + 5;

		if (uISprite != null) {
			// bIsWidth changes only the sprite's width and keeps its height, while the collider
			// still takes the full height.
			if (bIsWidth) {
				uISprite.SetDimensions(width, uISprite.height);
			} else {
				uISprite.SetDimensions(width, height);
			}
		}
		BoxCollider coli  = uISprite.GetComponent<BoxCollider>() as BoxCollider;
		coli.size = new Vector3(width, height, 0);
	}

	public void TutorialSlimeBox(bool bVisible) {
		goSceneGrp.SetActive (bVisible);
		goSceneGrp.transform.Find ("Slimebox").gameObject.SetActive (bVisible);

		// Hiding the slime box ends tutorial 16; showing it closes sub panels first.
		if (bVisible == false) {
			ClearTutorial(16);
		} else {
			Global.Manager.UI.Panel.CloseAllSubPanel();
		}
	}

	void StageCheck() {
		int nNowStage = Global.Data.User.Stage;
		// With Count 30, a user at stage 30 or above has the tutorial cleared and logged; below
		// that, nothing is shown.
		if (nNowStage >= pItem.Count) {
			ClearTutorial (pItem.ID);
			TutorialLog (pItem.ID);
		}
	}

	/// <summary>
	/// True while a click blocker or the dialogue background is active.
	/// </summary>
	public bool IsDutyProgressTutorialScene() {
		return nodes["SPClickEvent"].GameObject.activeSelf || nodes["SPSceneBG"].GameObject.activeSelf || nodes["SPNoImageClickEvent"].GameObject.activeSelf;
	}

	#region 미션 상황에 관련 처리

	bool DutySituationCheck() { 
		// 바로 클리어
		bool bIsRebirth = (Global.Data.User.Reborn.count > 0);
		// 미션 클리어 조건
		bool bIsMissionCheck = false;

		// 특정 예외 사항 처리 ID 로 데이터 체크
		switch (pItem.ID) {
		case 1:
			int nBuildLevel = pItem.Count;
			BigInteger nComparePiecesMaxValue = new BigInteger();
			// Adds the level-up costs from level 1 up to Count-1, so Count 3 adds the costs of
			// levels 1 and 2. Too little gold, or a target not placed in a slot, counts as met.
			for (int i = 1; i < nBuildLevel; i++) {
				nComparePiecesMaxValue += Global.Manager.UI.Data.Unit[pItem.Type_Target].GetLevelUpCost (i);
			}

			if (Global.Data.User.Assets [ASSET.GOLD].Value < nComparePiecesMaxValue || Global.Data.User.Slots.Contains (pItem.Type_Target) == false) {
				// 돈이 없거나, 슬라임 판에 배치 되어 있지 않다면
				bIsMissionCheck = true;
			}
			break;
		case 2:
			Table.Sheet.Shop.Item pBuyBuff = Global.Manager.UI.Data.BuffShop[pItem.Type_Target].Info;
			float fGameSpeedResetTime = TableConst.Instance.Game_Speed_3_Buy_Limit;
			// Met when the game-speed timer is above the buy limit minus the buff's lifetime.
			if (Global.Manager.UI.Data.GameSpeed.GetTime () > (fGameSpeedResetTime - pBuyBuff.Lifetime)) {
				bIsMissionCheck = true;
			}
			break;
		case 4:
			int nLongSwordCount4 = 0;
			foreach (KeyValuePair<int, Table.Sheet.Arms.Item> pArms in Table.Manager.Inst.Data.pArms.Items) {
				if (pArms.Value.Type == Table.Manager.Inst.Data.pCharacter.Items [pItem.Type_Target].UnitType) {
					if (Global.Manager.UI.Data.Weapon.ContainsKey (pArms.Value.ID)) {
						nLongSwordCount4++;
					}
				}
			}

			// Counts owned arms of the target character's unit type; met when the target's weapon
			// is not 1001 or fewer than two such arms are owned.
			if (Global.Manager.UI.Data.Unit [pItem.Type_Target].Base.Weapon != 1001 || nLongSwordCount4 < 2) {
				bIsMissionCheck = true;
			}
			break;
		case 5:
			int nLongSword5 = 0;
			int nTargetWeaponID = 0;
			foreach (KeyValuePair<int, Table.Sheet.Character.Item> pCharacter in Table.Manager.Inst.Data.pCharacter.Items) {
				if (Global.Manager.UI.Data.Weapon.items [pItem.Type_Target].Base.Type == pCharacter.Value.UnitType) {
					nTargetWeaponID = pCharacter.Value.ID;
					break;
				}
			}

			bool bIsLevelUpArm = false;
			// Any owned arm above level 1 makes the condition met; otherwise owned level-1 arms of
			// the target's unit type are counted.
			foreach (KeyValuePair<int, Table.Sheet.Arms.Item> pArms in Table.Manager.Inst.Data.pArms.Items) {
				if (Global.Manager.UI.Data.Weapon.ContainsKey(pArms.Value.ID)) {
					if (Global.Manager.UI.Data.Weapon.items [pArms.Value.ID].Base.Level > 1) {
						bIsLevelUpArm = true;
						break;
					} else {
						if (pArms.Value.Type == Table.Manager.Inst.Data.pCharacter.Items [pItem.Type_Target].UnitType) {
							nLongSword5++;
						}
					}
				}
			}

			bool bIsComfaris = false;
			App.UI.WeaponItem pWeaponItem = Global.Manager.UI.Data.Weapon.items [pItem.Type_Target];
			int nWeaponItemCount = pWeaponItem.Base.Count;
			int nLevelUpItemCount = pWeaponItem.GetLevelUpItemCount();
			if (nWeaponItemCount < nLevelUpItemCount) {
				bIsComfaris = true;
			}

			bool bIsStone5 = false;
			if (Global.Data.User.Assets [ASSET.STONE].Value < 5) {
				bIsStone5 = true;
			}

			// Any one of these makes tutorial 5 count as met: an arm already levelled, fewer than
			// two matching arms, fewer items than the level-up needs, or under 5 stone.
			if (bIsLevelUpArm == true || nLongSword5 < 2 || bIsComfaris == true || bIsStone5 == true) {
				bIsMissionCheck = true;
			}
			break;
		case 7:
			bool bIsLongSword6 = false;
			foreach (System.Collections.Generic.KeyValuePair<string, App.Net.Character> kvp in Global.Data.User.CharacterInven) {
				if (kvp.Value.grade.ToInt() > 0) {
					bIsLongSword6 = true;
					break;
				}
			}

			bool bIsArtifactUpgrade7 = false;
			BigInteger nComfariCount = new BigInteger();

			// Adds the grade costs for grades 1 through Count plus the active-up cost at level 1,
			// so Count 2 adds grades 1 and 2. Any character with a grade above 0, or too little
			// karma, counts as met.
			for(int i = 1; i <= pItem.Count; i ++) {
				nComfariCount += Table.Manager.Inst.GetGradeCost(i);
			}
			nComfariCount += Table.Manager.Inst.GetActiveUpCost(
				pItem.Type_Target,		// 해당 인덱스
				1		// 해당 레벨
				);
			if (Global.Data.User.Assets [ASSET.KARMA].Value < nComfariCount) {
				bIsArtifactUpgrade7 = true;
			}

			if (bIsLongSword6 || bIsArtifactUpgrade7) {
				bIsMissionCheck = true;
			}
			break;
		default:
			break;
		}

		// Tutorial 7 ignores rebirth; IDs 3 and 6 have no case above, so only rebirth clears them;
		// other IDs are always shown.
		switch (pItem.ID) {
		// 리본 있는 상황 클리어
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
			if (bIsRebirth || bIsMissionCheck) {
				DutyClearTutorial (pItem.ID);
				return false;
			}
			break;
		case 7:
			if (bIsMissionCheck) {
				DutyClearTutorial (pItem.ID);
				return false;
			}
			break;
		default:
			break;
		}

		return true;
	}

	void TutorialLog(int nTutorialIndex) {
		// 튜토리얼 스테이지 로그
		Global.GLog_TutorialStart(nTutorialIndex, Global.Data.User.Stage);
	}

	void DutyClearTutorial(int nTutorialIndex) {
		// Sets progress to 1 for this tutorial before ClearTutorial hides the blocker and sends
		// the report.
		pUICtrl.SetProgressTutorialInfo (nTutorialIndex, 1);
		ClearTutorial(nTutorialIndex);
		pUICtrl.SetTutorialInfoDepth (false);
	}

	#endregion

	#endregion
}
