/*
 * Collection of IAP payment records under string keys, which also accepts numeric keys.
 */
namespace App.Net
{
	public class IAPMap : StringMap<IAP>
	{
	}
}
