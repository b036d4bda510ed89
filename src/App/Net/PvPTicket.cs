namespace App.Net
{
	//==================================================================================
	// 결투장 도전권 (ContentPrice 2번 행: 최대 수, 회복 시간)
	//==================================================================================
	public class PvPTicket : TicketBase
	{
		public PvPTicket()
		{
			var dCountData = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[2];

			iMax = dCountData.Max;
			iRecover = dCountData.Recover_Time;
		}
	}
}
