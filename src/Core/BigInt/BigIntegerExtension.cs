namespace Core.BigInt
{
	/// <summary>
	/// 정수 값을 BigInteger 와 같은 단위 표시로.
	/// </summary>
	public static class BigIntegerExtension
	{
		public static string ToDisplay(this long value, bool point = true)
		{
			return new BigInteger(value).ToDisplay(point);
		}
	}
}
