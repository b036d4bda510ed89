/*
 * One price type, DIAMOND, numbered 1, so 0 names no value.
 */
namespace App.Enum
{
	public enum SUDDEN_EVENT_PRICE_TYPE
	{
		DIAMOND = 1,
	}
}
