/*
 * Holds one int constant, 10, which is used as a plain int without a cast.
 */
namespace App.Enum
{
	public static class TUTORIAL_AREA
	{
		public const int ARMS_OPEN_CLOSE = 10;	// TUTORIAL_MAIN_INDEX.Shop_Item_Get
	}
}
