using System;

namespace App.Net
{
	//==================================================================================
	// 결제 이력 하나
	//==================================================================================
	public class IAP
	{
		/// <summary>
		/// 상품 번호 (Billing 테이블).
		/// </summary>
		public int _i;

		/// <summary>
		/// 결제 상태 (IAP_STATE).
		/// </summary>
		public int _s;

		/// <summary>
		/// 마지막 결제 날짜.
		/// </summary>
		public DateTime _d;

		/// <summary>
		/// 기간 상품에 더 남은 날 수.
		/// </summary>
		public int _da;

		/// <summary>
		/// 기간 상품이 끝나는 날짜.
		/// </summary>
		public DateTime _e;

		public IAP()
		{
		}

		public IAP(int idx)
		{
			_i = idx;
		}

		public int ProuctId { get { return _i; } }
		public int State { get { return _s; } }
		public DateTime Date { get { return _e; } }

		public void Set(IAP data)
		{
			_i = data._i;
			_s = data._s;
			_d = data._d;
			_da = data._da;
			_e = data._e;
		}
	}
}
