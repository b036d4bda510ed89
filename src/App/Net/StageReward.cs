namespace App.Net
{
	//==================================================================================
	// 스테이지에 걸린 보상
	//==================================================================================
	public class StageReward
	{
		/// <summary>
		/// 상자 번호 (없으면 0).
		/// </summary>
		public int _b;

		/// <summary>
		/// 미믹 사탕 번호 (없으면 0).
		/// </summary>
		public int _m;

		public int MimicCandy { get { return _m; } }
	}
}
