/*
 * One member, DEBUFF, set to 1, so 0 matches no named value.
 */
namespace App.Enum
{
	public enum BUFF_TRIGGER
	{
		DEBUFF = 1,
	}
}
