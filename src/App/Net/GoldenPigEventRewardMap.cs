/*
 * Collection of GoldenPigEventReward entries under string keys, which also accepts numeric keys.
 */
namespace App.Net
{
	public class GoldenPigEventRewardMap : StringMap<GoldenPigEventReward>
	{
	}
}
