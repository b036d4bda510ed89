namespace App.Enum
{
	// what Panel.IsActivePanel answers for a panel that is not active
	public static class UI_PANEL_STATE
	{
		public const UI_PANEL DEACTIVE = UI_PANEL.NONE;
	}
}
