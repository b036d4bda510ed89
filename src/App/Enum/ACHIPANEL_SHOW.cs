namespace App.Enum
{
	public enum ACHIPANEL_SHOW
	{
		Achi = 1,	// 0: none given
		TutorialInfo,
	}
}
