/*
 * Eight period types from 0 to 7, with NOT as the zero default.
 */
namespace App.Enum
{
	public enum SHOP_PERIOD_TYPE
	{
		NOT = 0,
		ONE,
		DAY,
		MONTH,
		ITERM,
		SERIES,
		SERIES_UNION,
		UNION,
	}
}
