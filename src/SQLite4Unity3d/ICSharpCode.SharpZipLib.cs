using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace SQLite4Unity3d
{
	/// <summary>
	/// Flags controlling how the connection should be opened.
	/// </summary>
	#if USE_CSHARP_SQLITE
	[System.Flags]
	public enum SQLiteOpenFlags {
		ReadOnly = 1, 
		ReadWrite = 2, 
		Create = 4, 
		NoMutex = 0x8000, 
		FullMutex = 0x10000, 
		SharedCache = 0x20000, 
		PrivateCache = 0x40000, 
		ProtectionComplete = 0x00100000, 
		ProtectionCompleteUnlessOpen = 0x00200000, 
		ProtectionCompleteUntilFirstUserAuthentication = 0x00300000, 
		ProtectionNone = 0x00400000
	}
	#else
	[System.Flags]
	public enum SQLiteOpenFlags
	{
		ReadOnly = 1,  ///< The database is opened in read-only mode. If the database does not already exist, an error is returned.
		ReadWrite = 2,  ///< The database is opened for reading and writing if possible, or reading only if the file is write protected by the operating system. In either case the database must already exist, otherwise an error is returned.
		Create = 4,  ///< The database is created if it does not already exist
		NoMutex = 0x8000,
		FullMutex = 0x10000,
		SharedCache = 0x20000,  ///< The database is opened in shared cache mode.
		PrivateCache = 0x40000,
		ProtectionComplete = 0x00100000,
		ProtectionCompleteUnlessOpen = 0x00200000,
		ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
		ProtectionNone = 0x00400000,
	}
	#endif
}
