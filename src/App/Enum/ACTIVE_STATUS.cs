namespace App.Enum
{
	// what Panel.IsActivePanel answers for a panel that is not active
	public static class ACTIVE_STATUS
	{
		public const UI_PANEL NONE = UI_PANEL.NONE;
	}
}
