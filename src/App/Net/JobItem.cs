namespace App.Net
{
	//==================================================================================
	// TransQueue 의 HTTP 작업 하나. 콜백의 sender 로 넘어간다.
	//==================================================================================
	public class JobItem
	{
		public string url;
		public UnityEngine.WWWForm form;
		public OnRecv onRecv;

		/// <summary>
		/// 부른 쪽이 넘긴 값 (예: 저장할 파일 이름).
		/// </summary>
		public object Tag;

		/// <summary>
		/// 이 시각(ms, ApiTrans.Now) 이후에 요청한다.
		/// </summary>
		public long startTime;

		// 끝난 결과.
		public string error;
		public string body;
	}
}
