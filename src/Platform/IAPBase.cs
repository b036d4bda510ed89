using System.Collections.Generic;
using UnityEngine;
using App.Net;

namespace Platform
{
	/// <summary>
	/// 결제 플랫폼의 바탕. 스토어가 알려 준 상품 가격(Meta)을 상점 화면들에 주고, 구매는 마켓별 구현(IAP)이 한다.
	/// </summary>
	public abstract class IAPBase : MonoBehaviour
	{
		/// <summary>
		/// 스토어 상품 하나의 가격.
		/// </summary>
		public class IAPDesc
		{
			public string isoCurrencyCode;

			/// <summary>
			/// 화면에 보일 가격 (통화 기호 + 가격).
			/// </summary>
			public string localizedPrice;

			public string price;

			public IAPDesc(string isoCurrencyCode, string localizedPrice, string price)
			{
				this.isoCurrencyCode = isoCurrencyCode;
				this.localizedPrice = localizedPrice;
				this.price = price;
			}
		}

		protected static Dictionary<string, IAPDesc> pMeta = new Dictionary<string, IAPDesc>();

		/// <summary>
		/// 스토어 상품 코드 -> 가격. 스토어가 알려 준 상품만 있다.
		/// </summary>
		public static Dictionary<string, IAPDesc> Meta
		{
			get { return pMeta; }
		}

		/// <summary>
		/// Billing 테이블의 상품(idx)을 산다. 끝나면 onRecv 로 서버의 결과를 받는다.
		/// </summary>
		public abstract void BuyGoods(int idx, OnNetRecv onRecv);
	}
}
