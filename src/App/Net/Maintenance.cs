namespace App.Net
{
	//==================================================================================
	// 점검 안내 ({S3}/{Branch}/game.json)
	//==================================================================================
	public class Maintenance
	{
		/// <summary>
		/// 1: 점검 중.
		/// </summary>
		public int flag;

		/// <summary>
		/// 언어 코드 -> 안내 문구.
		/// </summary>
		public StringMap<string> langs = new StringMap<string>();
	}
}
