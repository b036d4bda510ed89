/*
 * One shared Json.NET settings object whose resolver drops properties without a setter; Decode and
 * Encode both use it, so those properties are neither read nor written.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Core.Utils
{
	/// <summary>
	/// 패킷, 테이블, 로컬 파일의 JSON 변환.
	/// 공개 필드와 읽기/쓰기 속성만 다룬다 (읽기 전용 속성은 쓰지 않는다).
	/// </summary>
	public static class NJson
	{
		private class MemberResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				PropertyInfo info = member as PropertyInfo;
				// Only properties are checked; fields, and properties with any setter, including a
				// private one, go through the default handling.
				if (info != null && info.CanWrite == false)
				{
					property.Ignored = true;
				}
				return property;
			}
		}

		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new MemberResolver(),
		};

		public static T Decode<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		public static string Encode<T>(T value)
		{
			return JsonConvert.SerializeObject(value, settings);
		}
	}
}
