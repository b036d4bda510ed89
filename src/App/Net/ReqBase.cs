namespace App.Net
{
	//==================================================================================
	// 요청 패킷의 바탕. 공개 필드가 JSON 으로 나간다 (api 는 서버 호출 이름, 예: "_account_get").
	//==================================================================================
	public class ReqBase
	{
		public string api;

		/// <summary>
		/// 재접속 때 다시 보내지 않는 요청 (주기적으로 보내는 보고 등).
		/// </summary>
		protected internal bool ignoreQueue;

		protected object tags;

		/// <summary>
		/// 응답 콜백에서 꺼내 쓸 값 (보내지 않는다).
		/// </summary>
		public object Tags { get { return tags; } }

		public void SetTags(object value)
		{
			tags = value;
		}
	}
}
