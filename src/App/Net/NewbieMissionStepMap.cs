/*
 * Collection of NewbieMissionStep entries under string keys, which also accepts numeric keys.
 */
namespace App.Net
{
	public class NewbieMissionStepMap : StringMap<NewbieMissionStep>
	{
	}
}
