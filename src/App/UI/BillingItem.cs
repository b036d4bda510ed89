namespace App.UI
{
	/// <summary>
	/// 상점 목록의 한 줄: 결제 상품, 상품 종류, 할인율.
	/// </summary>
	public class BillingItem
	{
		public Table.Sheet.Billing.Item item;
		public int type;
		public int ratio;

		public BillingItem(Table.Sheet.Billing.Item item, int ratio = 0)
		{
			this.item = item;
			this.type = item.GoodsType;
			this.ratio = ratio;
		}
	}
}
