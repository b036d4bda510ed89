/*
 * Shows the reward result after a reborn or a sleep-mode return. Init picks the texts by how many
 * items data holds, writes the BigInteger reward from data[0] to the cost label, and wires the
 * confirm button to EndPanel. Labels are found by fixed child paths under mainPanel, so renaming
 * those children breaks the lookups.
 */
using Table;
using UnityEngine;
using Core.Utils;
using App.Enum;
using App.UI;

/// <summary>
/// @ 제목 : 주사위 회수 완료 패널 
/// @ UI 구성 ( 오프라인 보상 금액 표시 , 확인 버튼 )
/// @ 기능 : 주사위 회수 및 오프라인 보상 받기
/// </summary>
public class RetrunedPanel : TSBasePanel
{
    #region 초기화

    /// <summary>
    /// 초기화 [ 보상 표시 / 이벤트 처리 ] 
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="data"></param>
	public override void Init(UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

        // One item shows the reborn texts and two items show the sleep-mode texts; any other count
        // leaves the labels as they were. The second item itself is never read.
        if (data.Length == 1)
        {
            SetInfo((Core.BigInt.BigInteger)data[0]);
        }
        else if( data.Length == 2)
        {
            SetSleepInfo((Core.BigInt.BigInteger)data[0]);
        }
	}

	/// <summary>
	/// 타이틀, 설명, 보상 표시 
	/// </summary>
    /// <param name="cost"></param>
    void SetInfo(Core.BigInt.BigInteger cost)
    {
        // Title, description, reward and button each look up their own children under mainPanel.
        SetTitle();
        SetDesc();
        SerRewardDesc(cost);
        SetBtn();
    }

    void SetTitle()
    {
        Transform TitleGrp = mainPanel.transform.Find("Title");
        UILabel TitleText = TitleGrp.Find("Label").GetComponent<UILabel>();

        TitleText.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_008"].Text;
    }

    void SetDesc()
    {
        Transform DescGrp = mainPanel.transform.Find("DescGrp").Find("DescGrp");
        UILabel DescText = DescGrp.Find("Label").GetComponent<UILabel>();

        DescText.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_009"].Text;
    }

    /// <summary>
    /// The reward heading comes from the text table; the amount is formatted with ToDisplay.
    /// </summary>
    void SerRewardDesc(Core.BigInt.BigInteger cost)
    {
        Transform RewardGrp = mainPanel.transform.Find("RewardGrp");
        UILabel RewardText = RewardGrp.Find("TitleGrp").Find("Label").GetComponent<UILabel>();
        UILabel RewardCostText = RewardGrp.Find("CostGrp").Find("Label").GetComponent<UILabel>();

        RewardText.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_010"].Text;
        RewardCostText.text = cost.ToDisplay();
    }

	/// <summary>
	/// 버튼 설정 [확인] 
	/// </summary>
	void SetBtn()
	{
		Transform BtnGrp = mainPanel.transform.Find("BtnGrp");
        Transform okBtn = BtnGrp.Find("ConfirmBtnGrp");
        UILabel okText = okBtn.Find("Label").GetComponent<UILabel>();

        okText.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_011"].Text;
        // Confirm only ends the panel; nothing else is applied here.
        UIEventListener.Get(okBtn.gameObject).onClick = ClosePanel;
	}

    //--- 확인
    void ClosePanel(GameObject go)
    {
        EndPanel();
    }
	#endregion

    /// <summary>
    /// Same layout as SetInfo but with the sleep-mode title and description; the reward heading
    /// text is shared.
    /// </summary>
    void SetSleepInfo(Core.BigInt.BigInteger cost)
    {
        SetSleepTitle();
        SetSleepDesc();
        SerSleepRewardDesc(cost);
        // Reuses SetBtn, so the confirm text and close handler match the reborn case.
        SetBtn();
    }

    void SetSleepTitle()
    {
        Transform TitleGrp = mainPanel.transform.Find("Title");
        UILabel TitleText = TitleGrp.Find("Label").GetComponent<UILabel>();

        TitleText.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_SLEEPMODE_34"].Text;
    }

    void SetSleepDesc()
    {
        Transform DescGrp = mainPanel.transform.Find("DescGrp").Find("DescGrp");
        UILabel DescText = DescGrp.Find("Label").GetComponent<UILabel>();

        DescText.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_SLEEPMODE_35"].Text;
    }

    void SerSleepRewardDesc(Core.BigInt.BigInteger cost)
    {
        Transform RewardGrp = mainPanel.transform.Find("RewardGrp");
        UILabel RewardText = RewardGrp.Find("TitleGrp").Find("Label").GetComponent<UILabel>();
        UILabel RewardCostText = RewardGrp.Find("CostGrp").Find("Label").GetComponent<UILabel>();

        RewardText.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_010"].Text;
        RewardCostText.text = cost.ToDisplay();
    }

    /// <summary>
    /// 버튼 설정 [확인] 
    /// </summary>
    void SetSleepBtn()
    {
        Transform BtnGrp = mainPanel.transform.Find("BtnGrp");
        Transform okBtn = BtnGrp.Find("ConfirmBtnGrp");
        UILabel okText = okBtn.Find("Label").GetComponent<UILabel>();

        okText.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_011"].Text;
        UIEventListener.Get(okBtn.gameObject).onClick = CloseSleepPanel;
    }

    //--- 확인
    void CloseSleepPanel(GameObject go)
    {
        EndPanel();
    }
}
