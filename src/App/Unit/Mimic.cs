/*
 * Shows one shared mascot beside a guild candy effect. Show looks the candy up by index in the
 * guild candy table, spawns its idle effect prefab at the table position, then activates or loads
 * the viewer and places it mirrored to the left of the candy before starting a coroutine. Close
 * ends a running show and hides the viewer only when asked to.
 */
using Core.Utils;
using UnityEngine;
using Table.Sheet;

namespace App.Unit
{
	public class Mimic
	{
		public static Mimic Inst
		{
			get
			{
				// Created on first access; the constructor is protected, so other code reaches the
				// object through this property.
				if (_inst == null)	_inst = new Mimic();
				return _inst;
			}
		}
		
		#region Functions(Public)
		public void Close(bool bInstance)
		{
			try
			{
				if (!bRun)
					return;
				
				bRun = false;
				this.bInstance = bInstance;
				if (bInstance)	goViewer.SetActive(false);
			}
			catch(System.Exception e)
			{
				AppLogger.OnException(e, false);
			}
		}

		public void Show(int idx, Game.GameMode manager)
		{
			this.manager = manager;

			if (!Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items.ContainsKey(idx))
			{
				AppLogger.Error("Mimic.Show. candy:{0}. Not found effect", idx);
				return;
			}
			else
			{
				candyIdle = Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items[idx].Effect_Idle;
				candyEat = Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items[idx].Effect_Eat;
			}

			Effects.Item eitem = ApplyCandyEffect(candyIdle);			
			try
			{
				goViewer.SetActive(true);
			}
			catch (System.Exception )
			{
				// On the first call goViewer is still null, so SetActive throws and the viewer is
				// loaded here instead.
				goViewer = Global.Manager.Resource.LoadResource("PC/Guild_mascot", true);
			}

			goViewer.transform.localScale = new Vector3(-1, 1, 1);
			// Example: a candy effect at posX 20 puts the mascot at x 5, at the same height and
			// depth.
			goViewer.transform.position = new Vector3(eitem.posX-15, eitem.posY, eitem.posZ);

			state = App.Enum.UNIT_STATE.MOVE;
			bRun = true;
			GameManager.Inst.StartCoroutine(GetNext());
		}
		#endregion

		#region Functions(Coroutine)
		protected System.Collections.IEnumerator GetNext()
		{
			yield return new WaitForSeconds(1);
		}
		#endregion
		
		#region Functions(Tool)
		protected Effects.Item ApplyCandyEffect(int idx)
		{
			Effects.Item item = Singleton<Table.Manager>.Inst.Data.pEffects.Items[idx];
			goCandy = Global.Manager.Resource.LoadResource(item.Prefab, true);
			goCandy.transform.position = new Vector3(item.posX, item.posY, item.posZ);
			return item;
		}
		#endregion
		
		#region Variable(Protected)
		static private Mimic _inst = null;
		protected GameObject goViewer;
		protected GameObject goCandy;
		
		protected App.Enum.UNIT_STATE state;
		protected int candyIdle;
		protected int candyEat;
		protected Game.GameMode manager;
		#endregion

		#region Variable(Private or Protected)
		protected bool bRun = false;
		protected bool bInstance;
		#endregion

		protected Mimic(){}
	}
}
