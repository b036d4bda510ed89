namespace App.Net
{
	//==================================================================================
	// 우편 하나
	//==================================================================================
	public class InBox
	{
		public long gid;
		public int category;
		public string name;
		public string title;
		public string body;

		/// <summary>
		/// 보낸 시각 (초).
		/// </summary>
		public long date;

		/// <summary>
		/// 1: 받지 않음, 2: 받음.
		/// </summary>
		public int state;

		/// <summary>
		/// 붙은 보상 (없으면 null).
		/// </summary>
		public RewardList items;
	}
}
