/*
 * One member, PremiumIAP, numbered 1, so 0 names no value.
 */
namespace App.Enum
{
	public enum GOODS_TYPE
	{
		PremiumIAP = 1,
	}
}
