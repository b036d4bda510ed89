/*
 * One member with an explicit number that equals UNIT_SN.FIONA_FAIRY.
 */
namespace App.Enum
{
	public enum CHAR
	{
		FIONA_FAIRY = 1007,	// 1007 Fiona
	}
}
