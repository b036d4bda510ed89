/*
 * GOODS is 1 and TICKET is 2, so 0 names no value.
 */
namespace App.Enum
{
	public enum SHOP_EVENT
	{
		GOODS = 1,
		TICKET,
	}
}
