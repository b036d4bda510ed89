// Billing.Sale_Icon_Type of a cash shop package: which timed badge it shows (4 the recommend one).
public enum eIAP_SALE_ICON_TYPE
{
	NEW_TIME = 3,
	RECOMMEND_TIME = 4,
}
