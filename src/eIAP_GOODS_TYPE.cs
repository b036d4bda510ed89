// Billing.GoodsType: what a cash shop product gives (1 diamonds, 2 a weapon box opened at once).
public enum eIAP_GOODS_TYPE
{
	CURRENCY = 1,
	BOX = 2,
}
