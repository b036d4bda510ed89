/*
 * A single member, MoneyTab, at 0, which is the default of any unset value.
 */
namespace App.Enum
{
	public enum ShopTap
	{
		MoneyTab = 0,
	}
}
