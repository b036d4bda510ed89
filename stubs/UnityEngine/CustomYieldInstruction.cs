// Stand-in for the Unity engine's UnityEngine.CustomYieldInstruction (the engine can't be had here; see README).
using System.Collections;

namespace UnityEngine
{
	// Yielded, it is run like a nested IEnumerator: one frame at a time while keepWaiting.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}
}
