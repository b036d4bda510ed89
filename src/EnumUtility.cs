using System;

/// <summary>
/// enum 의 개수, 순번, 이름 변환.
/// </summary>
public static class EnumUtility
{
	public static int GetEnumCount<T>() where T : struct, Enum
	{
		return Enum.GetValues(typeof(T)).Length;
	}

	// 선언 순서로 index 번째 값
	public static T GetEnumTypeByIndex<T>(int index) where T : struct, Enum
	{
		return (T)Enum.GetValues(typeof(T)).GetValue(index);
	}

	public static T GetEnumTypeByName<T>(string name) where T : struct, Enum
	{
		return (T)Enum.Parse(typeof(T), name);
	}

	public static string GetEnumNameByType<T>(T value) where T : struct, Enum
	{
		return Enum.GetName(typeof(T), value);
	}
}
