/*
 * Fills one fork reward slot for an arm. Init looks up the arm row; then the icon, grade
 * background, grade name and aura take colours from a per-grade table. The count comes from the
 * current dungeon's reward formula. Nodes are cached on the first Init, and the loaded atlas is
 * kept between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.BigInt;
using Table;
using Table.Sheet;

public class DgForkRewardItem : DgForkNextItemBase
{
	#region private member variables section
	Arms.Item item;
	UIAtlas atlas;

	/// <summary>
	/// Background, aura and name colours per grade. Only grades 1 to 5 are present, so any other
	/// grade makes the lookups in SetIcon throw. Grades 1 to 3 have a fully transparent aura.
	/// </summary>
	readonly Dictionary<int, GradeColor> gradeColor = new Dictionary<int, GradeColor>()
	{
		{ 1, new GradeColor(new Color32(202, 215,  50, 255), new Color32(  0,   0,   0, 0), new Color32(255, 255, 255, 255)) },
		{ 2, new GradeColor(new Color32( 62, 254,  98, 255), new Color32(  0,   0,   0, 0), new Color32(  0, 255,  12, 255)) },
		{ 3, new GradeColor(new Color32( 19, 116, 236, 255), new Color32(  0,   0,   0, 0), new Color32(  0, 252, 255, 255)) },
		{ 4, new GradeColor(new Color32(172,  19, 236, 255), new Color32(176,   0, 255, 255), new Color32(228, 0, 255, 255)) },
		{ 5, new GradeColor(new Color32(210,  60,  20, 255), new Color32(255,  84,   0, 255), new Color32(255,   54, 0, 255)) },
	};
	#endregion

	#region public function
	public void Init(int armIdx)
	{
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(transform);
		}

		item = Table.Manager.Inst.Data.pArms.Items[armIdx];

		SetData();
	}
	#endregion

	#region private function
	private void SetData()
    {
		SetIcon();
		SetCount();
    }

	private void SetIcon()
	{
		// The atlas reloads only when none is held or the arm's atlas name differs from the held
		// atlas's name.
		if (atlas == null || (atlas != null && atlas.name != item.Atlas_Name))
		{
			atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + item.Atlas_Name);
		}

		nodes["SPGradeBg"].Sprite.color = gradeColor[item.Grade].bg;
		nodes["SPIcon"].Sprite.atlas = atlas;
		nodes["SPIcon"].Sprite.spriteName = item.Arm_Icon;
		nodes["SPIcon"].transform.localScale = new Vector3(item.Select_Icon_Size, item.Select_Icon_Size, 0);

		// Builds the text key from the grade, e.g. grade 3 gives "UI_ArmGradeName_003"; the text
		// is shown in square brackets.
		string key = "UI_ArmGradeName_00" + item.Grade;
		nodes["LBGradeName"].Label.text =  "[" + Table.Manager.Inst.Data.pUIText.Items[key].Text + "]";
		nodes["LBGradeName"].Label.color = gradeColor[item.Grade].name;

		nodes["SPAura"].Sprite.color = gradeColor[item.Grade].aura;
	}

	private void SetCount()
    {
		nodes["LBCount"].Label.text = "x" + CalcCount();
	}

	private int CalcCount()
    {
		App.Net.Dungeon dungeon = Global.Data.User.Dungeons[Global.Data.User.CurrentDungeon];
		DungeonData.Item item = Table.Manager.Inst.Data.pDungeonData.Items[Global.Data.User.CurrentDungeon];

		// Base count plus the per-level increase times the dungeon's current level, rounded down:
		// with 3 and 0.5 at level 5, 5.5 becomes 5.
		int count = Mathf.FloorToInt(item.RewardArm_Count + item.RewardArm_Count_Inc * dungeon.NowLevel);

		return count;
    }
	#endregion

	#region define
	class GradeColor
	{
		public Color bg;
		public Color aura;
		public Color name;

		public GradeColor(Color bg, Color aura, Color name)
        {
			this.bg = bg;
			this.aura = aura;
			this.name = name;
        }
    }
	#endregion
}
