/*
 * Collection of PeriodEvent entries under string keys, which also accepts numeric keys.
 */
namespace App.Net
{
	public class PeriodEventMap : StringMap<PeriodEvent>
	{
	}
}
