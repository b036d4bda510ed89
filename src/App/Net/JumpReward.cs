using Core.BigInt;

namespace App.Net
{
	//==================================================================================
	// 점프(도우미 스킬)로 건너뛴 스테이지의 보상
	//==================================================================================
	public class JumpReward
	{
		/// <summary>
		/// 얻은 골드 (숫자 문자열).
		/// </summary>
		public string gold = "0";

		/// <summary>
		/// 상자 번호 -> 개수.
		/// </summary>
		public StringMap<int> box;

		/// <summary>
		/// 사탕 번호 -> 개수.
		/// </summary>
		public StringMap<int> candy;

		public BigInteger golds { get { return (BigInteger)gold; } }
	}
}
