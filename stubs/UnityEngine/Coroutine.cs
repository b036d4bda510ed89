// Stand-in for the Unity engine's UnityEngine.Coroutine (the engine can't be had here; see README).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// A running routine: a stack of IEnumerators (a yielded IEnumerator runs on top of its parent)
	// and what the top one waits for. PlayerLoop steps it.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int resumeFrame;
		internal double resumeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}
	}
}
