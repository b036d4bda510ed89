/*
 * Asks the player to confirm a paid reset of dungeon rewards. The reset button is enabled only
 * when the diamond balance covers the cost. On a successful reply it updates diamonds and the
 * stored dungeon, refreshes the fork panel, and closes.
 */
using System.Collections.Generic;
using Core;
using Core.Utils;
using App;
using App.UI;
using App.Enum;
using Table;
using Net = App.Net;

public class DgRewardResetPanel : TSBasePanel
{
    Dictionary<string, UnityNode> nodes;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }

        // Binding runs on every Init, because assigning onClick replaces the previous handler
        // rather than adding one.
        SetEvent();
        SetData();
    }

    void SetData()
    {
        SetIcon();
        SetBtn();
    }

    void SetIcon()
    {
        var gradeList = nodes["GOGradeList"].transform;
        int cnt = gradeList.childCount;
        for (int i = 0, icnt = cnt; i < icnt; ++i)
        {
            var childObj = gradeList.GetChild(i);
			// Child i reads the text key "UI_ArmGradeName_00" plus i + 1; child 0 reads
			// "UI_ArmGradeName_001", so there must be a key for every child.
			var textKey = "UI_ArmGradeName_00" + (i + 1);
			childObj.Find("Label").GetComponent<UILabel>().text = "["+ Singleton<Table.Manager>.Inst.Data.pUIText.Items[textKey].Text + "]";
        }
    }

    void SetBtn()
    {
        float cost = Global.Manager.UI.Data.Dungeon.resetRewardCost;

        nodes["LBResetCost"].Label.text = cost.ToString();
        // When the cost exceeds the diamond balance, the cover is shown and the click handler
        // removed, so the button does nothing.
        if ((Core.BigInt.BigInteger)cost > Global.Data.User.Assets[ASSET.DIAMOND].Value)
        {
            nodes["GOCoverBtn"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOResetBtn"].GameObject).onClick = null;
            return;
        }
        nodes["GOCoverBtn"].GameObject.SetActive(false);
        UIEventListener.Get(nodes["GOResetBtn"].GameObject).onClick = ClickResetBtn;
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOBarrier"].GameObject).onClick = ClickCloseBtn;
    }

    


    void ClickResetBtn(UnityEngine.GameObject go)
    { 
        Global.Manager.UI.Data.Dungeon.RewardReset(OnResetResp);
    }

    protected void OnResetResp(string result, string reply, Net.ReqBase reqBase)
    {
        // Any error result throws here, before the reply is decoded or local data is changed.
        Singleton<Net.ApiTrans>.Inst.IfErrorThrowException(result);

        Net.DungeonReset.Ack res = NJson.Decode<Net.DungeonReset.Ack>(reply);
        
        // The diamond balance is updated only when the reply carries a remaining value.
        if (res.remain != null)
        {
            Global.Data.User.Assets[ASSET.DIAMOND].SetCost(res.remain.value);
        }
        // The stored dungeon is replaced whole, at the index the reply names.
        Global.Data.User.Dungeons[res.dungeon.Index] = res.dungeon;

        // 포크 데이터 갱신후 렌더 해준다
        DgForkPanel forkPanel = (DgForkPanel)Global.Manager.UI.Panel.GetActiveBasePanel (UI_PANEL.DUNGEON_FORK_PANEL);
        if (forkPanel != null)
        {
            forkPanel.UpdateForkRewardIcon ();
        }

        // Reads the registered fork panel even when it is not active, and updates its reset button
        // before this panel closes.
        DgForkPanel forkPanelBase = (DgForkPanel)Global.Manager.UI.Panel.Control[UI_PANEL.DUNGEON_FORK_PANEL];
        forkPanelBase.SetResetBtn();
        EndPanel();
    }
}
