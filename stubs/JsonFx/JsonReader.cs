// Stand-in for JsonFx's JsonFx.Json namespace: src/ only names it (`using JsonFx.Json;`) and calls nothing in it.
namespace JsonFx.Json
{
	public class JsonReader
	{
	}
}
