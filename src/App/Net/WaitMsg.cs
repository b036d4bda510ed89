/*
 * A pooled record of one pending request: it holds the request, its receive callback, a retry
 * count, a ttl and two long values. CleanUp resets every field to null or zero.
 */
using UnityEngine;
using Core.Utils;

namespace App.Net
{
	//==================================================================================
	// 요청 패킷
	//==================================================================================
	public class WaitMsg : Core.Utils.PooledObject
	{
		public ReqBase req;
		public OnNetRecv recv;
		public int retry;
		public long ttl;

		public long __t1;
		public long __t2;

		public override void CleanUp()
		{
			recv = null;
			req = null;
			retry = 0;
			ttl = 0;

			__t1 = 0;
			__t2 = 0;
		}
	}
}
