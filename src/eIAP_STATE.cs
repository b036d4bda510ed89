// IAP.State of a purchase in the history: 3 once the product has been bought and applied.
public enum eIAP_STATE
{
	APPLY = 3,
}
