namespace CustomServer
{
	/// <summary>
	/// USER_GROUP 유저 그룹
	/// </summary>
	public enum UserGroup
	{	
		/// <summary>
		/// 없음
		/// </summary>
		DEFAULT = 0, 

		/// <summary>
		/// Groups 1 to 6 are explicit, and DEFAULT 0 is also the enum's default value.
		/// </summary>
		EUNROK = 1, 

		BOHYUN = 2, 

		SANGWOO = 3, 

		MOONSIK = 4, 

		HONGJAE = 5, 

		RAM = 6, 

	}
}
