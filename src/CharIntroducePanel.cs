/*
 * Shows a character's introduction title and text in a panel, with that character drawn through
 * the skill-shop render target. Init runs the base setup, caches the labels, reads the character
 * index from data[0], hooks the close button, binds the render texture and then fills the labels
 * from the intro table. Closing resets the battle scenario's imageTime before the base close,
 * while CloseCharIntroducePanel clears the skill-shop render before ending the panel.
 */
using App.Enum;
using App.UI;
using Core.Utils;
using static Global;
using UnityEngine;

public class CharIntroducePanel : TSBasePanel
{
    //캐릭터 인덱스
    private int nCharIndex;
    private UILabel TitleTextLabel;
    private UILabel ContentTextLabel;
    private System.Collections.Generic.Dictionary<string, UnityNode> nodesGrp;

    public GameObject SpriteRenderTarget;
    private UITexture uiTexture;

    public override void Init(UI_PANEL panel, object[] data)
    {
        // 공통부분
        base.Init(panel, data);

        // SetObject must run first, because the close-button hookup below and the labels filled by
        // SetData are all read from nodesGrp.
        SetObject();

        //캐릭터 인덱스 가져오기
        nCharIndex = (int)data[0];

        GameManager.Inst.SetCharSkillShopRenderTarget(nCharIndex);

        UIEventListener.Get(nodesGrp["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        uiTexture = SpriteRenderTarget.transform.Find("SpriteRenderTarget").gameObject.GetComponent<UITexture>();
        if (uiTexture != null)
        {
            uiTexture.mainTexture = Resources.Load("Atlas/Common/CharSkillShop") as Texture;
        }

        SpriteRenderTarget.SetActive(true);

        SetData();
    }

    public override void ClickCloseBtn(GameObject go)
    {
        Global.Manager.Battle.Scenario.imageTime = -1f;
        base.ClickCloseBtn(go);
    }

    private void SetObject()
    {
        nodesGrp = Manager.UI.Util.GetAllChild(transform);

        TitleTextLabel = nodesGrp["LBTitle"].Label;
        ContentTextLabel = nodesGrp["LBContent"].Label;
    }

    private void SetData()
    {
        // When the intro table has no row for the index, the method returns early and both labels
        // keep whatever text they already had.
        Table.Sheet.CharIntroduceInfo.Item dt = Table.Manager.Inst.GenData.CharIntroduceInfo.Find(nCharIndex);
        if (dt == null)
        {
            return;
        }
        TitleTextLabel.text = dt.Title;
        ContentTextLabel.text = dt.Content;
    }

    public override void EndPanel()
    {
        base.EndPanel();
    }
    public void CloseCharIntroducePanel()
    {
        GameManager.Inst.ClearCharSkillShop();
        EndPanel();
    }
}
