/*
 * Plays a timed series of speech bubbles over a battle. Init sorts the table rows for one dialogue
 * ID into ten slots keyed by Seq, creates one left and one right bubble, and starts a 0.2-second
 * timer. Each tick adds game time and shows the next slot once its time is reached. When the next
 * slot is empty or past slot 10, the timer hands off to a close coroutine that hides the bubbles
 * after the configured close time. The battle's IsDialoguePlay flag is set while the timer runs
 * and cleared at close or in EndPanel.
 */
using App.Enum;
using Core;
using System;
using System.Collections;
using System.Collections.Generic;
using App.UI;
using Table;
using Table.Ganerate;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

public class DialoguePanel : BasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    private DialogueList pDialogueList;

    /// <summary>
    /// Slots 1 to 10, shown in order. A slot may hold several candidate lines, and one of them is
    /// picked at random when it is shown.
    /// </summary>
    private Dictionary<int, DialogueList> pShowDialogueInfo;

    private int nDialogueID;    // 불러온 대화 ID
    private int nShowDialogueIndex; // 보여줄 대화 인덱스

    private int iDialogueCloseTime; // 대화창 닫히는 시간

    private float fDialogueTime; // 실제 시간 측정
    private float fCheckClostTime; // 대화 종료후 시간 측정용


    /// <summary>
    /// Base step for both coroutines in real seconds. It is scaled by game speed when
    /// applyTimeScale is set.
    /// </summary>
    private const float fTickTime = 0.2f;

    GameObject goLeftDialogue;
    GameObject goRightDialogue;

    private bool applyTimeScale;
    #region UNITY_FUNC
    /// <summary>
    /// data[0] is the dialogue ID and data[1] says whether the game speed scales the timers.
    /// </summary>
    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
            SetEvent();
        }

        // The slot dictionary is built once. EndPanel empties the lists but keeps the keys for the
        // next Init.
        if (null == pShowDialogueInfo)
        {
            pShowDialogueInfo = new Dictionary<int, DialogueList>();

            for (int i = 1; i <= 10; i++)
            {
                DialogueList dialogueList = new DialogueList();
                pShowDialogueInfo.Add(i, dialogueList);
            }
        }

        nDialogueID = (int)data[0];
        applyTimeScale = (bool)data[1];
        fDialogueTime = 0f;
        fCheckClostTime = 0f;
        nShowDialogueIndex = 1;

        iDialogueCloseTime = (int)Singleton<TableConst>.Instance.Dialogue_CloseTime;

        SetData();
    }
    #endregion

    #region SETTING
    void SetData()
    {
        InitDialogBoxItem();
    }
    #endregion


    #region UI
    void InitDialogBoxItem()
    {
        pDialogueList = Singleton<Table.Manager>.Inst.GenData.Dialogue[nDialogueID];
        if(null == pDialogueList)
        {
            return;
        }

        // Rows whose Seq is outside 1 to 10 are ignored.
        foreach (var v in pDialogueList)
        {
            if(pShowDialogueInfo.ContainsKey(v.Seq))
            {
                DialogueList temp = pShowDialogueInfo[v.Seq];
                temp.Add(v);
            }
        }

        // The timer's first tick comes 0.2 seconds later, after the bubbles below exist.
        Global.Manager.UI.Panel.CoroutineManager.Add("DialogueTimeCheck_Timer", CRDialogueTimeCheck());

        DialogueBoxItem BoxItem = null;
        // Right
        if (null == goRightDialogue)
        {

            Transform transformRightParent = nodes["GODialogGrp0"].transform;

            goRightDialogue = Global.Manager.Resource.LoadUiResource("UI/Dialogue/DialogueBoxItem_Right");
            BoxItem = goRightDialogue.GetComponent<DialogueBoxItem>();
            BoxItem.Init();

            Global.Manager.UI.Util.SetChild(transformRightParent.gameObject, goRightDialogue);
        }

        // Left
        if (null == goLeftDialogue)
        {
            Transform transformLeftParent = nodes["GODialogGrp1"].transform;

            goLeftDialogue = Global.Manager.Resource.LoadUiResource("UI/Dialogue/DialogueBoxItem_Left");
            BoxItem = goLeftDialogue.GetComponent<DialogueBoxItem>();
            BoxItem.Init();

            Global.Manager.UI.Util.SetChild(transformLeftParent.gameObject, goLeftDialogue);
        }

        // Both bubbles stay hidden until the first slot is due.
        goLeftDialogue.SetActive(false);
        goRightDialogue.SetActive(false);
    }

    void AttachDialogBoxItem()
    {
        Table.Sheet.Dialogue.Item Data = null;

        if(pShowDialogueInfo[nShowDialogueIndex].Count == 1)
        {
            Data = pShowDialogueInfo[nShowDialogueIndex][0];
        }
        else
        {
            // With several candidates, one is picked by remainder: 7 with 3 candidates picks index
            // 1.
            int rnd = Global.Manager.Random.ArmBox;
            int rndIndex = rnd % pShowDialogueInfo[nShowDialogueIndex].Count;

            if( rndIndex > pShowDialogueInfo[nShowDialogueIndex].Count)
            {
                return;
            }

            Data = pShowDialogueInfo[nShowDialogueIndex][rndIndex];

        }

        if( null == Data)
        {
            return;
        }

        int nShowDirection = Data.ShowDirection; // 홀수 : 우측 말풍선, 짝수 : 좌측 말풍선

        // ShowDirection 3 leaves 1 and shows the right bubble; 4 leaves 0 and shows the left
        // bubble.
        int nShowDirectionRes = nShowDirection % 2;

        if (0 == nShowDirectionRes)
        {
            goLeftDialogue.GetComponent<DialogueBoxItem>().ChangeShowText(Data.CharacterID, Data.Dialogue);

            goLeftDialogue.SetActive(true);
            goRightDialogue.SetActive(false);
        }
        else
        {
            goRightDialogue.GetComponent<DialogueBoxItem>().ChangeShowText(Data.CharacterID, Data.Dialogue);

            goLeftDialogue.SetActive(false);
            goRightDialogue.SetActive(true);
        }
    }

    /// <summary>
    /// Time stops while the battle is paused or the dungeon panel is open, and the bubbles are
    /// hidden then. At speed 2 each tick adds 0.4 seconds.
    /// </summary>
    IEnumerator CRDialogueTimeCheck()
    {
        Global.Manager.Battle.Now.IsDialoguePlay = true;
        while (true)
        {
            yield return new WaitForSeconds(fTickTime);

            try
            {
                if(!Global.Manager.Battle.Now.IsPause && !Global.Manager.UI.Panel.IsActive(UI_PANEL.DUNGEON_PANEL))
                {
                    float tickTime = fTickTime * (applyTimeScale ? Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed() : 1);
                    fDialogueTime += tickTime;
                    SetDialogueInfo();
                }
                else
                {
                    goLeftDialogue.SetActive(false);
                    goRightDialogue.SetActive(false);
                }


            }
            catch (Exception err)
            {
                AppLogger.OnException(err);
            }
        }
    }

    /// <summary>
    /// The check runs before the time is added, so the bubbles hide on the first tick after the
    /// total passes the close time; the coroutine then removes itself.
    /// </summary>
    IEnumerator DialogueCloseTiemCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(fTickTime);

            try
            {
                if(fCheckClostTime > iDialogueCloseTime)
                {
                    goLeftDialogue.SetActive(false);
                    goRightDialogue.SetActive(false);
                    fCheckClostTime = 0f;
                    Global.Manager.UI.Panel.CoroutineManager.Del("DialogueCloseTiemCheck_Timer");
                    Global.Manager.Battle.Now.IsDialoguePlay = false;
                }

                float tickTime = fTickTime * (applyTimeScale ? Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed() : 1);
                fCheckClostTime += tickTime;
            }
            catch (Exception err)
            {
                AppLogger.OnException(err);
            }
        }
    }

    void SetDialogueInfo()
    {
        // An empty or missing slot ends the series. The timer is swapped for the close coroutine,
        // and the index and time are reset for the next run.
        if(!pShowDialogueInfo.ContainsKey(nShowDialogueIndex) || pShowDialogueInfo[nShowDialogueIndex].Count == 0)
        {
            Global.Manager.UI.Panel.CoroutineManager.Del("DialogueTimeCheck_Timer");
            Global.Manager.UI.Panel.CoroutineManager.Add("DialogueCloseTiemCheck_Timer", DialogueCloseTiemCheck());

            nShowDialogueIndex = 1;
            fDialogueTime = 0f;

            return;
        }

        if (nShowDialogueIndex > pShowDialogueInfo.Count)
        {
            return;
        }
        if (0 == pShowDialogueInfo[nShowDialogueIndex].Count)
        {
            return;
        }

        // A slot is shown once the time passes its first row's Time. Only one slot advances per
        // tick.
        if (fDialogueTime >= pShowDialogueInfo[nShowDialogueIndex][0].Time)
        {
            AttachDialogBoxItem();

            nShowDialogueIndex += 1;
        }
    }
    #endregion

    #region PACKET
    #endregion

    #region PUBLIC_FUNC
    void SetEvent()
    {

    }

    /// <summary>
    /// Empties the slot lists, hides both bubbles, stops all named timers and clears the battle's
    /// dialogue flag.
    /// </summary>
    public override void EndPanel()
    {
        base.EndPanel();

        if(pShowDialogueInfo != null)
        {
            foreach (var v in pShowDialogueInfo)
            {
                if(null != v.Value)
                {
                    v.Value.Clear();
                }
            }
        }

        goLeftDialogue.SetActive(false);
        goRightDialogue.SetActive(false);

        Global.Manager.UI.Panel.CoroutineManager.Del("DgAutoPanel_Timer");
        Global.Manager.UI.Panel.CoroutineManager.Del("DialogueTimeCheck_Timer");
        Global.Manager.UI.Panel.CoroutineManager.Del("DialogueCloseTiemCheck_Timer");
        Global.Manager.Battle.Now.IsDialoguePlay = false;
    }

    private void ClosePanel(GameObject go)
    {
        Global.Manager.UI.Panel.CoroutineManager.Del("DgAutoPanel_Timer");
        EndPanel();
    }

    /// <summary>
    /// Stops both dialogue coroutines and drops every slot, so the next Init builds the dictionary
    /// again.
    /// </summary>
    public virtual void OnDestroy()
    {
        Global.Manager.UI.Panel.CoroutineManager.Del("DialogueTimeCheck_Timer");
        Global.Manager.UI.Panel.CoroutineManager.Del("DialogueCloseTiemCheck_Timer");
        if (pShowDialogueInfo != null)
        {
            foreach (var v in pShowDialogueInfo)
            {
                if (null != v.Value)
                {
                    v.Value.Clear();
                }
            }

            pShowDialogueInfo.Clear();
        }
    }
    #endregion
}
