using Core.BigInt;

namespace App.Net
{
	//==================================================================================
	// 오프라인 보상
	//==================================================================================
	public class OffRewards
	{
		/// <summary>
		/// 오른 스테이지 수.
		/// </summary>
		public int stage;

		/// <summary>
		/// 도착 스테이지.
		/// </summary>
		public int stageNo;

		/// <summary>
		/// 두 배 보상일 때의 도착 스테이지.
		/// </summary>
		public int doubleJump;

		/// <summary>
		/// 두 배 보상 가격 (다이아).
		/// </summary>
		public long doubleCost;

		/// <summary>
		/// 얻은 골드 (숫자 문자열).
		/// </summary>
		public string golds = "0";

		/// <summary>
		/// 상자 번호 -> 개수.
		/// </summary>
		public StringMap<int> box = new StringMap<int>();

		/// <summary>
		/// 사탕 번호 -> 개수.
		/// </summary>
		public StringMap<int> candy = new StringMap<int>();

		public BigInteger gainGolds { get { return (BigInteger)golds; } }

		public void Clear()
		{
			stage = 0;
			stageNo = 0;
			doubleJump = 0;
			doubleCost = 0;
			golds = "0";
			box.Clear();
			candy.Clear();
		}
	}
}
