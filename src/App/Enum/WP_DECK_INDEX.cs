namespace App.Enum
{
	// weapon set deck number (GOSlot1..5)
	public enum WP_DECK_INDEX
	{
		ELEMENT_ONE = 1,
		ELEMENT_TWO,
		ELEMENT_THR,
		ELEMENT_TS,
		EVENT_TOUR,
	}
}
