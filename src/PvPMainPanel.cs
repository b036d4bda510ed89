/*
 * Drives the in-battle PvP screen. Each Init looks up the panel's named child nodes once, then
 * fills in both teams' names and medals, the character slots, the alive counts and the account
 * info, and starts a repeating timer. The timer coroutine runs every tenth of a second and redraws
 * the rage gauge from the current battle and the remaining match time. Every setter reads the
 * shared `nodes` dictionary by key, so renaming a child object in the prefab breaks the matching
 * lookup. SetDeadPC is the outside entry point for refreshing dead markers and alive counts.
 */
using App.Enum;
using App.UI;
using Core.Utils;
using static Global;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvPMainPanel : BasePanel
{
    /// <summary>
    /// Child nodes keyed by object name; built on the first Init and reused by later Inits and by
    /// the timer.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;

    /// <summary>
    /// Character slot objects under GOPartyGrp. The list grows to fit the team and never shrinks;
    /// surplus slots are hidden instead.
    /// </summary>
    private List<GameObject> prefabs;

    /// <summary>
    /// Speed button instance created in SetBasePrefab; UpdateGameSpdIcon resets it through its
    /// GameSpdBtn component.
    /// </summary>
    private GameObject gameSpd;

    public GameObject leftAnchorPivotObject;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        // The null check makes node lookup and prefab creation run only on the first Init, and
        // later Inits only restart the timer and refresh data. SetBasePrefab reads nodes, so it
        // must follow the lookup.
        if (this.nodes == null)
        {
            this.nodes = Manager.UI.Util.GetAllChild(base.transform);
            this.prefabs = new List<GameObject>();
            this.SetBasePrefab();
        }
        // The timer coroutine is registered under a fixed key with the shared coroutine manager
        // rather than started on this component.
        Manager.UI.Panel.CoroutineManager.Add("PvPMainPanel_Timer", this.CRPvPTimer());
        base.SetScreenResolution(this.leftAnchorPivotObject);
        this.SetData();
    }

    protected override void SetBasePrefab()
    {
        base.SetBasePrefab();
        // Loads the game speed button prefab and attaches it under GOGameSpdGrp.
        Transform transform = this.nodes["GOGameSpdGrp"].transform;
        this.gameSpd = Manager.Resource.LoadUiResource("UI/Button/GameSpd", true);
        Manager.UI.Util.SetChild(transform.gameObject, this.gameSpd, -1);
    }

    private void SetData()
    {
        // SetCharItem must run before SetDisplayCharInfo, because the latter finds slots by the
        // object names SetCharItem gives them.
        this.SetMyTeam();
        this.SetOpponentTeam();
        this.SetMyTeamStageRankMedal();
        this.SetOpponentStageRankMedal();
        this.SetCharItem();
        this.SetDisplayCharInfo();
        this.SetAccountInfo();
        this.UpdateGameSpdIcon();
    }

    private void SetTimer()
    {
        // Remaining time is truncated to whole seconds before formatting.
        this.nodes["LBTimer"].Label.text = Manager.UI.Util.ConvetSecToTimeString((long)Manager.Battle.PvP.RemainTime, 2);
    }

    public void SetDeadPC()
    {
        // Re-reads the alive flags from the battle info, which marks dead slots and recounts the
        // score icons in one pass.
        this.SetDisplayCharInfo();
    }

    private void SetAccountInfo()
    {
        this.nodes["SPAccountIcon"].Sprite.spriteName = Manager.UI.Data.GetAccountIcon();
        this.nodes["SPAccountBg"].Sprite.spriteName = Manager.UI.Data.GetAccountBg();
        this.nodes["LBPartyLv"].Label.text = Global.Data.User.PartyLv.ToString();
    }

    public void UpdateGameSpdIcon()
    {
        this.gameSpd.GetComponent<GameSpdBtn>().ResetGameSpeed();
    }

    private void SetCharItem()
    {
        int count = Global.Data.User.PvP.team.Count;
        // Only the missing slots are created. For example, with 3 existing slots and a team of 5,
        // two slots are loaded and added at positions 3 and 4.
        if (this.prefabs.Count < count)
        {
            for (int i = this.prefabs.Count; i < count; i++)
            {
                GameObject gameObject = Manager.Resource.LoadUiResource("UI/PvP/PvPCharItem", true);
                Manager.UI.Util.SetChild(this.nodes["GOPartyGrp"].GameObject, gameObject, -1);
                this.prefabs.Add(gameObject);
            }
        }
        // Walks the characters in SortedCharInven order, so slots follow that order rather than
        // the order of the team list.
        List<int>.Enumerator enumerator = Manager.UI.Data.SortedCharInven.GetEnumerator();
        List<int> team = Global.Data.User.PvP.team;
        int num = 0;
        while (enumerator.MoveNext())
        {
            int idx = enumerator.Current;
            // List.Find returns 0 when nothing matches, so a nonzero result means idx is on the
            // team.
            if (team.Find((int x) => x == idx) != 0)
            {
                PvPCharItem component = this.prefabs[num].GetComponent<PvPCharItem>();
                component.Init(Manager.UI.Data.Unit[idx]);
                // Naming the slot after the character index lets SetDisplayCharInfo find it with
                // transform.Find.
                this.prefabs[num].name = idx.ToString();
                num++;
            }
        }
        // Slots from num onward hold no team member this time, so they are hidden. For example, 5
        // slots and 3 matches hide slots 3 and 4.
        int j = num;
        int count2 = this.prefabs.Count;
        while (j < count2)
        {
            this.prefabs[j].SetActive(false);
            j++;
        }
        enumerator.Dispose();
        // Repositions the grid so the visible slots are laid out again after hiding.
        this.nodes["GOPartyGrp"].Grid.Reposition();
    }

    private void SetDisplayCharInfo()
    {
        int num = 0;
        int num2 = 0;
        // A value of "0" counts as dead and anything else as alive. Each dead player's key must
        // name an existing slot under GOPartyGrp.
        Dictionary<string, string>.Enumerator enumerator = Manager.Battle.PvP.Info.player.GetEnumerator();
        Dictionary<string, string>.Enumerator enumerator2 = Manager.Battle.PvP.Info.opponent.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string current = enumerator.Current.Value;
            string key = enumerator.Current.Key;
            if (!(current == "0"))
            {
                num++;
            }
            else
            {
                this.nodes["GOPartyGrp"].transform.Find(key).GetComponent<PvPCharItem>().DeadPc();
            }
        }
        // Opponents have no slots on this panel, so only their alive count is taken.
        while (enumerator2.MoveNext())
        {
            string current2 = enumerator2.Current.Value;
            if (!(current2 == "0"))
            {
                num2++;
            }
        }
        this.SetScore(num, num2);
    }

    private void SetScore(int myTeamCnt, int opTeamCnt)
    {
        // Each icon group holds five children named "1" to "5", and the first N are shown. For
        // example, myTeamCnt 3 shows 1 to 3 and hides 4 and 5; counts above 5 show all five.
        for (int i = 1; i <= 5; i++)
        {
            if (i <= myTeamCnt)
            {
                this.nodes["GOMyTeamIconGrp"].transform.Find(i.ToString()).gameObject.SetActive(true);
            }
            else
            {
                this.nodes["GOMyTeamIconGrp"].transform.Find(i.ToString()).gameObject.SetActive(false);
            }
            if (i <= opTeamCnt)
            {
                this.nodes["GOOpponentIconGrp"].transform.Find(i.ToString()).gameObject.SetActive(true);
            }
            else
            {
                this.nodes["GOOpponentIconGrp"].transform.Find(i.ToString()).gameObject.SetActive(false);
            }
        }
    }

    private void SetMyTeam()
    {
        this.nodes["LBMyTeamName"].Label.text = Global.Data.User.Nick;
    }

    private void SetOpponentTeam()
    {
        this.nodes["LBOpponentName"].Label.text = Global.Data.User.pvpNext.nick;
    }

    private void SetMyTeamStageRankMedal()
    {
        // The medal is hidden first so that a rank of 0 or an empty icon name leaves no medal from
        // an earlier Init.
        this.nodes["SPMyTeamMedal"].GameObject.SetActive(false);
        int myStageRank = Global.Data.Ranking.GetMyStageRank();
        if (myStageRank != 0)
        {
            string stageRankMedalIconName = Manager.UI.Util.GetStageRankMedalIconName(myStageRank);
            if (!string.IsNullOrEmpty(stageRankMedalIconName))
            {
                this.nodes["SPMyTeamMedal"].Sprite.gameObject.SetActive(true);
                this.nodes["SPMyTeamMedal"].Sprite.spriteName = stageRankMedalIconName;
            }
        }
    }

    private void SetOpponentStageRankMedal()
    {
        this.nodes["SPOpponentMedal"].GameObject.SetActive(false);
        // The opponent's stage rank is looked up by nickname.
        int stageRank = Global.Data.Ranking.GetStageRank(Global.Data.User.pvpNext.nick);
        if (stageRank != 0)
        {
            string stageRankMedalIconName = Manager.UI.Util.GetStageRankMedalIconName(stageRank);
            if (!string.IsNullOrEmpty(stageRankMedalIconName))
            {
                this.nodes["SPOpponentMedal"].Sprite.gameObject.SetActive(true);
                this.nodes["SPOpponentMedal"].Sprite.spriteName = stageRankMedalIconName;
            }
        }
    }

    private void SetRageInfo(int count, float RageGuage)
    {
        // Three gauge segments: those up to count are full, the next one shows the partial gauge
        // as a fraction of 100, and the rest are empty. For example, count 1 and gauge 40 give
        // fills of 1.0, 0.4 and 0.
        for (int i = 1; i <= 3; i++)
        {
            string key = "SPCharingFront_" + i;
            string key2 = "SPCharingIcon_" + i;
            if (i <= count)
            {
                this.nodes[key].Sprite.fillAmount = 1f;
                this.nodes[key2].GameObject.SetActive(true);
            }
            else
            {
                this.nodes[key2].GameObject.SetActive(false);
                this.nodes[key].Sprite.fillAmount = 0f;
                if (i == count + 1)
                {
                    this.nodes[key].Sprite.fillAmount = RageGuage / 100f;
                }
            }
        }
    }

    private IEnumerator CRPvPTimer()
    {
        while (true)
        {
            // The wait comes before each update, so the first redraw happens 0.1 s after the
            // coroutine starts.
            yield return new WaitForSeconds(0.1f);
            try
            {
                // Rebuilds nodes when missing, so a tick never reads a null dictionary.
                if (this.nodes == null)
                {
                    this.nodes = Manager.UI.Util.GetAllChild(base.transform);
                }
                // Rage display is skipped while no battle is running, but the timer label still
                // updates.
                if (Manager.Battle.Now != null)
                {
                    this.SetRageInfo(Manager.Battle.Now.RageCount, Manager.Battle.Now.RageGuage);
                }
                this.SetTimer();
            }
            catch (Exception ex)
            {
                AppLogger.OnException(ex, false);
            }
        }
    }
}
