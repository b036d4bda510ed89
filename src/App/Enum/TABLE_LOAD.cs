namespace App.Enum
{
	// steps of Table.Manager.Load (Table.Manager.State)
	public enum TABLE_LOAD
	{
		INIT = 0,
		VERSION,
		TBL,
		READY,
		END,
		FAIL,
	}
}
