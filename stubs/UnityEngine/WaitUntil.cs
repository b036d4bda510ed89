// Stand-in for the Unity engine's UnityEngine.WaitUntil (the engine can't be had here; see README).
using System;

namespace UnityEngine
{
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}
}
