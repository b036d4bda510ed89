/*
 * Shows a dungeon's boss thumbnail and the possible reward grades for one level. Init takes the
 * dungeon table entry in data[0] and a level-info key in data[1]. SetInfo reads that level's arm
 * box list, maps each entry through DungeonRewardInfo to a grade icon, and writes its name and
 * drop percentage into numbered slots.
 */
using System.Collections.Generic;
using System;
using Core;
using Core.Utils;
using App;
using App.UI;
using App.Enum;
using Table;

public class DgRewardInfoPanel : TSBasePanel
{
    Dictionary<string, UnityNode> nodes;
    Table.Sheet.DungeonBasicData.Item item;
	Table.Sheet.DungeonLevelInfo.Item pLevel;

	int level;

	Dictionary<int, GradeInfo> gradeInfo;

	/// <summary>
	/// The loop stops when index reaches this value; since index starts at 1, at most five rewards
	/// fill slots _1 to _5.
	/// </summary>
	int MAX_DENGEON_SHOW_REWARD = 6;

	public DgRewardInfoPanel()
	{
		Dictionary<int, GradeInfo> temp = new Dictionary<int, GradeInfo> ();

		// Keys 1 to 5 must cover every Rarity returned by DungeonRewardInfo, or the icon lookup in
		// SetInfo fails.
		temp.Add (1, new GradeInfo ("weapon_grade_01", "UI_ArmGradeName_001_02"));
		temp.Add (2, new GradeInfo ("weapon_grade_02", "UI_ArmGradeName_002_02"));
		temp.Add (3, new GradeInfo ("weapon_grade_03", "UI_ArmGradeName_003_02"));
		temp.Add (4, new GradeInfo ("weapon_grade_04", "UI_ArmGradeName_004_02"));
		temp.Add (5, new GradeInfo ("weapon_grade_05", "UI_ArmGradeName_005_02"));

		gradeInfo = temp;
	}

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }

        item = (Table.Sheet.DungeonBasicData.Item)data[0];

		level = (int)data [1];
		// data[1] is used directly as the key into pDungeonLevelInfo.
		pLevel = Singleton<Table.Manager>.Inst.Data.pDungeonLevelInfo.Items [level];

        SetData();
    }

    void SetData()
    {
        SetIcon();
        SetInfo();
    }

    void SetIcon()
    {
        nodes["SPBossIcon"].Sprite.spriteName = item.DungeonThumbnail;
    }

    void SetInfo()
    {
		List<Table.Sheet.ArmsBox.Item> boxList = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox (pLevel.ArmBox);
		int index = 1;

		for (int i = 0; i < boxList.Count; ++i) 
		{
            if (index == MAX_DENGEON_SHOW_REWARD)
            {
                break;
            }

			Table.Sheet.ArmsBox.Item box = boxList [i];

			int type = box.EventType;
			int grade = box.Rarity;
			// A rarity of 0 is looked up as grade 1.
			if (grade == 0) 
			{
				grade = 1;
			}

			Table.Sheet.DungeonRewardInfo.Item info = Singleton<Table.Manager>.Inst.GenData.DungeonRewardInfo.Find (type, grade);
			int key = info.Rarity;

			nodes ["SPRewardIcon_" + index].Sprite.spriteName = gradeInfo [key].armIcon;

			// Example: a ratio of 1250 shows "<name>\n12.5 %".
			nodes ["LBRewardDesc_" + index].Label.text = info.Name + "\n" + parcent(box.Ratio) + " %";

            ++index;
		}
    }

	/// <summary>
	/// The ratio is read in hundredths of a percent. 300 gives 3 and prints "3". 1234 gives "12.34"
	/// with N2. 1250 gives "12.50", whose trailing zero switches it to N1, "12.5". N formats also
	/// follow the current culture's separators.
	/// </summary>
	string parcent(int rate)
	{
		float rateToParcent = (float)rate / 100.0f;

		string result = string.Empty;

		if (rateToParcent == (int)rateToParcent) 
		{
			result = rateToParcent.ToString();
		}
		else
		{
			result = rateToParcent.ToString("N2");

			if (result [result.Length - 1].Equals ('0')) 
			{
				result = rateToParcent.ToString ("N1");
			}
		}

		return result;
	}

	string ArmRatio(int grade)
	{
		return null;
	}

	string BoxRatio(int grade)
	{
		return null;
	}

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }

	class GradeInfo
	{
		public string armIcon;
		public string armname;

		public GradeInfo(string armIcon, string armname)
		{
			this.armIcon = armIcon;
			this.armname = armname;
		}
	}
}
