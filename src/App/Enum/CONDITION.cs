/*
 * DISABLE is 0, so an unset value reads as disabled.
 */
namespace App.Enum
{
	public enum CONDITION
	{
		DISABLE = 0,
		ENABLE,
	}
}
