/*
 * Builds a game log request made of a log type and a list of exactly nine string values.
 */
using System.Collections.Generic;
using App.Enum;

namespace App.Net
{
	//==================================================================================
	// 게임 로그 기록 (종류와 값 아홉 개)
	//==================================================================================
	public class PushGameLog
	{
		public class Req : ReqBase
		{
			public int type;
			public List<string> values;

			public Req(GAME_LOG type, string value1, string value2, string value3, string value4, string value5, string value6, string value7, string value8, string value9)
			{
				api = "_push_game_log";
				// The enum is stored as its integer value, because the field that is sent is an
				// int.
				this.type = (int)type;
				// The values keep argument order, and null arguments go into the list unchanged.
				values = new List<string> { value1, value2, value3, value4, value5, value6, value7, value8, value9 };
			}
		}
	}
}
