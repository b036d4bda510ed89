namespace App.Enum
{
	// weapon set deck number (GOSlot1..3, GOSlot1001, GOSlot2001)
	public enum WP_DECK_INDEX
	{
		ELEMENT_ONE = 1,
		ELEMENT_TWO,
		ELEMENT_THR,
		ELEMENT_TS = 1001,	// WeaponSavePanel's GOSlot1001*, the PvP guard deck (RetrunPanel.PVP_GUARD_DEFAULT_DECK)
		EVENT_TOUR = 2001,	// GOSlot2001*
	}
}
