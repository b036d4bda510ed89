/*
 * Holds golden pig event progress: join state, index and a remaining Asset that starts out
 * non-null.
 */
namespace App.Net
{
	//==================================================================================
	// 황금돼지 이벤트 진행 상태
	//==================================================================================
	public class GoldenPigEventInfo
	{
		public int joinstate;
		public int index;
		public Asset remain = new Asset();
	}
}
