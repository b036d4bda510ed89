namespace App.Enum
{
	// what Panel.IsActivePanel answers for a panel that is not active
	public static class ActivateState
	{
		public const UI_PANEL Not_Active = UI_PANEL.NONE;
	}
}
