/*
 * Mutable integer holder that Json.NET reads and writes as a bare number through the nested
 * Converter, not as an object.
 */
using System;
using Newtonsoft.Json;

namespace Core.Data
{
	/// <summary>
	/// 캐릭터 등급, 레벨처럼 자주 읽고 쓰는 정수 값. JSON 에서는 숫자 하나로 주고받는다.
	/// </summary>
	[JsonConverter(typeof(CText.Converter))]
	public class CText
	{
		protected int value;

		public void SetValue(int value)
		{
			this.value = value;
		}

		public int ToInt()
		{
			return value;
		}

		public override string ToString()
		{
			return value.ToString();
		}

		public class Converter : JsonConverter<CText>
		{
			public override CText ReadJson(JsonReader reader, Type objectType, CText existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				CText text = new CText();
				// Convert.ToInt32 takes the raw token value; a JSON null becomes 0 and a
				// fractional number is rounded to the nearest integer, ties to even.
				text.SetValue(Convert.ToInt32(reader.Value));
				return text;
			}

			public override void WriteJson(JsonWriter writer, CText value, JsonSerializer serializer)
			{
				writer.WriteValue(value.ToInt());
			}
		}
	}
}
