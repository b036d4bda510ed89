// Stand-in for the Unity engine's UnityEngine.AsyncOperation (the engine can't be had here; see README).
namespace UnityEngine
{
	// Yielded, the coroutine resumes once isDone.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone
		{
			get { return IsDone(); }
		}

		/// <summary>
		/// Done at once unless a subclass overrides this, unlike Unity, where an operation finishes
		/// later.
		/// </summary>
		internal virtual bool IsDone()
		{
			return true;
		}
	}
}
