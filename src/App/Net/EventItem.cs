namespace App.Net
{
	//==================================================================================
	// 진행 중인 이벤트 하나 (시각은 초)
	//==================================================================================
	public class EventItem
	{
		/// <summary>
		/// Event 테이블 번호.
		/// </summary>
		public int idx;

		/// <summary>
		/// UI_EVENT_SHOW_STYLE.
		/// </summary>
		public int category;

		/// <summary>
		/// 시작 알림 문구.
		/// </summary>
		public string notify;

		public long begin;
		public long end;
	}
}
