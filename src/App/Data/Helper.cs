/*
 * Wraps a network helper record as a PC with unit type 2 and keeps a per-day counter capped by a
 * table constant.
 */
using System;
using Core;
using Table;
using App.Net;
using Core.Utils;
using Protocol;
using UnityEngine;

namespace App.Data {
	public class Helper : PC {
		protected new App.Net.Helper pBase;

		public Helper(App.Net.Helper iBase) : base(iBase)
		{
			this.pBase = iBase;
			this.unitType = 2;
		}
		
		/// <summary>
		/// On the same calendar day as the stored stamp, answers whether the count is still under
		/// the cap; on any other day it resets the count to 0 and restamps it, so each call can
		/// change state.
		/// </summary>
		public bool CheckDayLimit() {
			DateTime now = DateTime.Now;
			if ((now.Year == pBase.lastDiaGen.Year) && 
			    (now.Month == pBase.lastDiaGen.Month) && 
			    (now.Day == pBase.lastDiaGen.Day)) {
				return pBase.count < Singleton<TableConst>.Instance.STAGE_BOX_CASH_LIMIT; 
			}
			
			pBase.lastDiaGen = now;
			pBase.count = 0;
			
			return true;
		}
		
		public bool AddDayLimit(int count)
		{
			if(CheckDayLimit() == false)
				return false;
			
			int limit = (int)Singleton<TableConst>.Instance.STAGE_BOX_CASH_LIMIT;
			
			// Clamps the addition so the total stops at the cap, e.g. cap 5, count 4, adding 3
			// adds only 1.
			if(limit < (pBase.count + count))
				count = limit - pBase.count;
				
			pBase.count += count;
			
			return true;
		}

		public int Progress {
			get { return pBase.progress; }
			set { pBase.progress = value; }
		}
		

	} // class Helper
}
