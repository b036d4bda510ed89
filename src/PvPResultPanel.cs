/*
 * Shows the end-of-match PvP result screen from the server's game-end reply, which is passed as
 * the first data element. Init builds the node map, the two particle players and the quit button
 * handler once. On every Init it then plays the result sound and particles, picks the win, lose or
 * draw images, writes the point, diamond, speed and box rewards and the ranking change, and starts
 * a five-second coroutine. The quit button and that coroutine both load the Scenario scene, so the
 * screen leaves on its own if the player does nothing.
 */
using App.Enum;
using App.Net;
using Core.BigInt;
using Core.Utils;
using static Global;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvPResultPanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    private PvPGameEnd.Ack resultData;

    /// <summary>
    /// Particle players for the two effect paths; created once and all played together on a win.
    /// </summary>
    private List<EFUIPartclePlay> partclePalys;

    public AudioClip winSound;

    public AudioClip loseSound;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        if (this.nodes == null)
        {
            this.nodes = Manager.UI.Util.GetAllChild(base.transform);
            this.partclePalys = new List<EFUIPartclePlay>();
            this.partclePalys.Add(new EFUIPartclePlay(base.transform, "Effect/eff_glow"));
            this.partclePalys.Add(new EFUIPartclePlay(base.transform, "Effect/eff_win"));
            this.SetEvnet();
        }
        // data[0] must be a PvPGameEnd.Ack; any other type makes the cast throw.
        this.resultData = (PvPGameEnd.Ack)data[0];
        this.SetData();
        base.StartCoroutine(this.CRQuit());
    }

    private void SetEvnet()
    {
        UIEventListener.Get(this.nodes["GOQuitBtnGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickQuitBtn);
    }

    private void SetData()
    {
        this.PlaySound();
        this.PlayPatical();
        this.SetResultImg();
        this.SetRewardInfo();
        this.SetPoint();
    }

    private void PlaySound()
    {
        UIPlaySound component = base.transform.GetComponent<UIPlaySound>();
        // Only result 1 gets the win clip; 2, 3 and any other value get the lose clip.
        if (this.resultData.pvpResult == 1)
        {
            component.audioClip = this.winSound;
        }
        else
        {
            component.audioClip = this.loseSound;
        }
        component.Play();
    }

    private void PlayPatical()
    {
        // Particles play only when the result is 1.
        bool flag = this.resultData.pvpResult == 1;
        if (flag)
        {
            int i = 0;
            int count = this.partclePalys.Count;
            while (i < count)
            {
                this.partclePalys[i].Play();
                i++;
            }
        }
    }

    private void SetResultImg()
    {
        // All six images are hidden first, so an unknown result code shows none of them and leaves
        // the title text unchanged.
        this.nodes["GOImgWin"].GameObject.SetActive(false);
        this.nodes["GOImgLose"].GameObject.SetActive(false);
        this.nodes["GOImgDraw"].GameObject.SetActive(false);
        this.nodes["GOImgTextWin"].GameObject.SetActive(false);
        this.nodes["GOImgTextLose"].GameObject.SetActive(false);
        this.nodes["GOImgTextDraw"].GameObject.SetActive(false);
        switch (this.resultData.pvpResult)
        {
            case 1:
                this.nodes["GOImgWin"].GameObject.SetActive(true);
                this.nodes["GOImgTextWin"].GameObject.SetActive(true);
                this.nodes["LBTitle"].Label.text = Manager.UI.Util.UIText("UI_PVP_023");
                break;
            case 2:
                this.nodes["GOImgLose"].GameObject.SetActive(true);
                this.nodes["GOImgTextLose"].GameObject.SetActive(true);
                this.nodes["LBTitle"].Label.text = Manager.UI.Util.UIText("UI_PVP_025");
                break;
            case 3:
                this.nodes["GOImgDraw"].GameObject.SetActive(true);
                this.nodes["GOImgTextDraw"].GameObject.SetActive(true);
                this.nodes["LBTitle"].Label.text = Manager.UI.Util.UIText("UI_PVP_024");
                break;
        }
    }

    private void SetRewardInfo()
    {
        // Negative points already carry a minus sign from ToString, and all others get "+". So -10
        // shows "-10", 0 shows "+0" and 15 shows "+15".
        if (this.resultData.point < 0)
        {
            this.nodes["LBpointIconCnt"].Label.text = this.resultData.point.ToString();
            this.nodes["LBPointCnt"].Label.text = this.resultData.point.ToString();
        }
        else
        {
            this.nodes["LBpointIconCnt"].Label.text = "+" + this.resultData.point;
            this.nodes["LBPointCnt"].Label.text = "+" + this.resultData.point;
        }
        this.nodes["LBDiaCnt"].Label.text = "+" + this.resultData.diamond.cost;
        // The speed reward is a table constant followed by a localised unit text.
        this.nodes["LBSpeedCnt"].Label.text = "+" + Singleton<TableConst>.Instance.PvP_Reward_Speedx3_time + Manager.UI.Util.UIText("UI_Character_024");
        // The box id must exist in ArmsBoxDesc, or the indexer throws.
        Table.Sheet.ArmsBoxDesc.Item item = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[this.resultData.boxID];
        this.nodes["GOBoxIcon"].Sprite.spriteName = item.Small_Icon_Sprite;
        // The three listed box sprites are placed at y 11, two units higher than every other box
        // sprite at y 9.
        switch (item.Small_Icon_Sprite)
        {
            case "icon_sbox_a01":
            case "icon_sbox_a02":
            case "icon_sbox_a03":
                this.nodes["GOBoxRewardGrp"].transform.localPosition = new Vector3(8f, 11f, 0f);
                break;
            default:
                this.nodes["GOBoxRewardGrp"].transform.localPosition = new Vector3(8f, 9f, 0f);
                break;
        }
        this.nodes["LBBoxName"].Label.text = item.Name;
        this.nodes["LBBoxCnt"].Label.text = "+1";
    }

    private void SetPoint()
    {
        int ranking = Global.Data.User.pvpInfo.ranking;
        int ranking2 = this.resultData.ranking;
        // Stored ranking minus new ranking. For example, moving from 50 to 45 gives 5 and shows "▲
        // 5", moving from 45 to 50 gives -5 and shows "▼ 5", and no change shows "-".
        int num = ranking - ranking2;
        string text = string.Empty;
        bool flag = num == 0;
        if (flag)
        {
            text = "-";
        }
        else
        {
            bool flag2 = num > 0;
            if (flag2)
            {
                text = "▲ " + Math.Abs(num);
            }
            else
            {
                text = "▼ " + Math.Abs(num);
            }
        }
        this.nodes["LBPvPPoint"].Label.text = Manager.UI.Util.UIText("UI_ETC_180") + ":" + this.resultData.pvp.points;
        this.nodes["LBNowRank"].Label.text = Manager.UI.Util.UIText("UI_PVP_012") + ":" + ranking2 + " (" + text + ") ";
    }

    private void ClickQuitBtn(GameObject go)
    {
        // The argument is ignored, so CRQuit can call this with null.
        Manager.UI.Panel.LoadScene("Scenario", false);
    }

    private IEnumerator CRQuit()
    {
        // Leaves automatically after five seconds; the coroutine is started again on each Init.
        yield return new WaitForSeconds(5f);
        this.ClickQuitBtn(null);
        yield break;
    }
}
