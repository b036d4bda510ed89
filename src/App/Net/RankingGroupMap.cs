/*
 * Collection of RankingGroup entries under string keys, which also accepts numeric keys.
 */
namespace App.Net
{
	public class RankingGroupMap : StringMap<RankingGroup>
	{
	}
}
