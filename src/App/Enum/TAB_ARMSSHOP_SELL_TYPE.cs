/*
 * Two sell types from 1: IN_APP is 1 and PREMIUM_PACKAGE is 2.
 */
namespace App.Enum
{
	public enum TAB_ARMSSHOP_SELL_TYPE
	{
		IN_APP = 1,
		PREMIUM_PACKAGE,
	}
}
