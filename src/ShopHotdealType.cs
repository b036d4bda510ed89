// Billing products that the shop lists treat apart: 132 is the gold fever key (hidden unless its series allows it).
public enum ShopHotdealType
{
	HOTDEAL_GODFEVER = 132,
}
