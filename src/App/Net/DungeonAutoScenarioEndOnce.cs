/*
 * Marks one scenario pass of an auto dungeon as finished; the request carries only the dungeon
 * index iIdx, and this class declares no response type.
 */
namespace App.Net
{
	//==================================================================================
	// 던전 오토 - 시나리오 1회 종료
	//==================================================================================
	public class DungeonAutoScenarioEndOnce
	{
		public partial class Req : ReqBase
		{
			// req
			public int iIdx;
			public Req()
			{
				api = "_dungeon_auto_scenario_end_once";
			}
		}
	}
}
