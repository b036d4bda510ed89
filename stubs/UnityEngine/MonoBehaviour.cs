// Stand-in for the Unity engine's UnityEngine.MonoBehaviour (the engine can't be had here; see README).
using System;
using System.Collections;

namespace UnityEngine
{
	// Messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...) are the subclass's
	// methods of those names, found by reflection and called by PlayerLoop.
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool onEnableSent;

		// Runs the routine at once up to its first yield; PlayerLoop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException("routine");
			if (!gameObject.isLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			PlayerLoop.StopCoroutines(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.owner, this))
				routine.done = true;
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this, null);
		}

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.Invoke(this, methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.Invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			PlayerLoop.CancelInvoke(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
