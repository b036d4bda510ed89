using UnityEngine;

/// <summary>
/// 메인 화면 캐릭터 줄의 도우미 버튼: 퀘스트 진행 바, 보상 표시, 스킬 게이지 최대 버프 표시.
/// </summary>
public class HelperItem : BaseCharItem
{
	public UISprite processBar;
	public GameObject rewardGrp;
	public GameObject maxGaugeGrp;
	public GameObject skillBtn;

	// 퀘스트 진행 (process / CoolTime), 보상을 받은 순간이면 보상 표시
	public void ProcessBar(float process, float CoolTime, bool isReward)
	{
		processBar.fillAmount = CoolTime > 0f ? Mathf.Clamp01(process / CoolTime) : 0f;
		rewardGrp.SetActive(isReward);
	}

	// 도우미 스킬 게이지 최대 버프가 있으면 표시
	public void SetSkillGauge()
	{
		maxGaugeGrp.SetActive(Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.HELER_SKILL_MAX_GAUGE));
	}

	// 튜토리얼 안내를 스킬 버튼에 붙인다
	public void AttachHelperSkill(GameObject goAttach)
	{
		Global.Manager.UI.Util.SetChild(skillBtn, goAttach, -1);
	}
}
