/*
 * Four item types numbered 1 to 4, starting with BOX.
 */
namespace App.Enum
{
	public enum SHOP_ITEM_TYPE
	{
		BOX = 1,
		GOODS,
		PARTY,
		PERMANENT_SHOP_BUFF,
	}
}
