/*
 * Holds a deck name and its item map; both are initialised, so a newly constructed Deck holds an
 * empty name and an empty map rather than null.
 */
namespace App.Net
{
	//==================================================================================
	// 무기 덱: 캐릭터 번호 -> 무기 번호
	//==================================================================================
	public class Deck
	{
		public string name = string.Empty;
		public StringMap<int> items = new StringMap<int>();
	}
}
