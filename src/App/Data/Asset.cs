using Core.BigInt;
using App.Enum;

namespace App.Data
{
	/// <summary>
	/// 게임 쪽 재화 하나 (User.Assets). 값이 바뀌면 User.AssetEvt 로 알린다.
	/// </summary>
	public class Asset
	{
		protected ASSET type;
		protected BigInteger value;

		public Asset(ASSET type, BigInteger value)
		{
			this.type = type;
			this.value = value;
		}

		public ASSET Type { get { return this.type; } }

		public BigInteger Value { get { return this.value; } }

		/// <summary>
		/// 서버가 준 남은 재화로 바꾼다.
		/// </summary>
		public void SetCost(BigInteger value)
		{
			this.value = value;
			Global.Data.User.OnAssetEvt(this.type, this.value);
		}

		/// <summary>
		/// 얻은(+) 또는 쓴(-) 만큼 더한다. reason 은 기록용.
		/// </summary>
		public void Calculator(BigInteger value, string reason = "")
		{
			this.value = this.value + value;
			Global.Data.User.OnAssetEvt(this.type, this.value);
		}

		/// <summary>
		/// cost 만큼 가지고 있는지.
		/// </summary>
		public bool CheckCost(BigInteger cost)
		{
			return this.value >= cost;
		}

		/// <summary>
		/// 환생: 재화를 처음으로 (0) 되돌린다.
		/// </summary>
		public void Reborn()
		{
			this.value = BigInteger.Zero;
			Global.Data.User.OnAssetEvt(this.type, this.value);
		}
	}
}
