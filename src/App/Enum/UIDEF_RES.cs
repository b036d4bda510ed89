namespace App.Enum
{
	// names of UI resources
	public static class UIDEF_RES
	{
		public const string UI_POOL = "__ui_pool";	// Logo and Loading look it up by this name
	}
}
