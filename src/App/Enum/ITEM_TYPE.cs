/*
 * Two item types from 1: ARMS_BOX is 1 and REFUND_ASSET is 2.
 */
namespace App.Enum
{
	public enum ITEM_TYPE
	{
		ARMS_BOX = 1,
		REFUND_ASSET,
	}
}
