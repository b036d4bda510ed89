namespace App.Enum
{
	// Type column of the Achievement table (key of Table.Ganerate.Achievement)
	public enum ACHIEVE_TYPE
	{
	}
}
