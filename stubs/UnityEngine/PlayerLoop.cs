// Stand-in for the Unity player's loop (inside the engine in Unity): the player program and the tests run it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// One Frame(deltaTime): pending scene load, clock, trigger messages (Collider.cs), Start (once, before the
	// first Update), Update, coroutines, the animation step (Animator.cs: clip events), due Invokes, LateUpdate,
	// coroutines waiting for the end of the frame, then the
	// Destroy()ed objects go (OnDisable, OnDestroy). Awake / OnEnable come when a behaviour is added to a
	// live object or its object becomes active; OnEnable / OnDisable follow SetActive and enabled.
	// Messages are methods found by name (any visibility); an exception is logged and the loop goes on.
	// Web requests (WWW, UnityWebRequest) run on the thread pool; each frame first waits for those in
	// flight, so they finish within one frame of loop time.
	public static class PlayerLoop
	{
		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string methodName;
			public double time;
			public float repeatRate;
		}

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Task> webTransfers = new List<Task>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<Object> destroyLater = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static readonly TimeSpan webWait = TimeSpan.FromSeconds(30);
		static bool inEndOfFrame;

		// Set by Application.Quit: Run stops.
		public static bool hasQuit { get; internal set; }

		public static void Frame(float deltaTime)
		{
			webTransfers.RemoveAll(task => task.IsCompleted);
			if (webTransfers.Count > 0)
				Task.WaitAll(webTransfers.ToArray(), webWait);
			SceneManager.LoadPending();
			Time.Advance(deltaTime);
			Collider.SendTriggers();

			int count = behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour behaviour = behaviours[i];
				if (behaviour.onEnableSent && !behaviour.started && !behaviour.destroyed)
				{
					behaviour.started = true;
					IEnumerator routine = Call(behaviour, "Start", null) as IEnumerator;
					if (routine != null && behaviour.gameObject.isLive)
						StartCoroutine(behaviour, routine);
				}
			}
			// Only Update and LateUpdate are sent each frame, and FixedUpdate never is. Unity also
			// calls FixedUpdate on its fixed timestep before Update.
			Send(count, "Update");
			ResumeCoroutines();
			Animator.Step();
			RunInvocations();
			Send(count, "LateUpdate");
			inEndOfFrame = true;
			ResumeCoroutines();
			inEndOfFrame = false;

			for (int i = 0; i < destroyLater.Count; i++)
				DestroyNow(destroyLater[i]);
			destroyLater.Clear();
			gameObjects.RemoveAll(gameObject => gameObject.destroyed);
			behaviours.RemoveAll(behaviour => behaviour.destroyed);
			coroutines.RemoveAll(coroutine => coroutine.done);
			invocations.RemoveAll(invocation => invocation.owner == null);
		}

		// Frames of `step` seconds for `seconds` of loop time; stops early when `until` is true (returns true)
		// or on Application.Quit. With realTime the loop clock never runs ahead of the wall clock.
		public static bool Run(float seconds, float step = 1f / 30f, Func<bool> until = null, bool realTime = false)
		{
			Stopwatch watch = Stopwatch.StartNew();
			double start = Time.realtimeExact;
			while (!hasQuit && Time.realtimeExact - start + step * 0.5 < seconds)
			{
				if (until != null && until())
					return true;
				if (realTime)
				{
					double ahead = Time.realtimeExact - start - watch.Elapsed.TotalSeconds;
					if (ahead > 0)
						Thread.Sleep(TimeSpan.FromSeconds(ahead));
				}
				Frame(step);
			}
			return until != null && until();
		}

		// Sends a message (e.g. OnApplicationPause with true) to every behaviour on a live object.
		public static void Broadcast(string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (!behaviour.destroyed && behaviour.gameObject.isLive)
					Call(behaviour, methodName, value);
			}
		}

		// Forgets every object (marked destroyed, no messages), coroutine, the clock, the scene and loaded views.
		public static void Reset()
		{
			foreach (GameObject gameObject in gameObjects)
			{
				foreach (Component component in gameObject.components)
					component.destroyed = true;
				gameObject.destroyed = true;
			}
			gameObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invocations.Clear();
			destroyLater.Clear();
			hasQuit = false;
			Time.Reset();
			SceneManager.Reset();
			Resources.Reset();
		}

		static void Send(int count, string methodName)
		{
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour behaviour = behaviours[i];
				if (behaviour.onEnableSent && behaviour.started && !behaviour.destroyed)
					Call(behaviour, methodName, null);
			}
		}

		internal static object Call(MonoBehaviour behaviour, string methodName, object value)
		{
			MethodInfo method = FindMessage(behaviour.GetType(), methodName);
			if (method == null)
				return null;
			try
			{
				return method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static MethodInfo FindMessage(Type type, string methodName)
		{
			MethodInfo found;
			if (messages.TryGetValue((type, methodName), out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == methodName && !method.IsGenericMethodDefinition && method.GetParameters().Length <= 1)
					{
						found = method;
						break;
					}
				}
			}
			messages[(type, methodName)] = found;
			return found;
		}

		// The object (and its active children) became live.
		internal static void Activate(GameObject gameObject)
		{
			foreach (Component component in gameObject.components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && !behaviour.destroyed && gameObject.isLive)
					Wake(behaviour);
				else if (component is ParticleSystem && gameObject.isLive)
					((ParticleSystem)component).Awaken();
			}
			foreach (Transform child in gameObject.transform.ChildArray())
			{
				if (child.gameObject.activeSelf)
					Activate(child.gameObject);
			}
		}

		internal static void Deactivate(GameObject gameObject)
		{
			foreach (Component component in gameObject.components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null)
				{
					Sleep(behaviour);
					StopCoroutines(behaviour, null);
				}
			}
			foreach (Transform child in gameObject.transform.ChildArray())
			{
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
			}
		}

		internal static void Wake(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake", null);
			}
			if (behaviour.enabledValue && !behaviour.onEnableSent && !behaviour.destroyed && behaviour.gameObject.isLive)
			{
				behaviour.onEnableSent = true;
				Call(behaviour, "OnEnable", null);
			}
		}

		static void Sleep(MonoBehaviour behaviour)
		{
			if (behaviour.onEnableSent)
			{
				behaviour.onEnableSent = false;
				Call(behaviour, "OnDisable", null);
			}
		}

		internal static void EnabledChanged(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken || !behaviour.gameObject.isLive)
				return;
			if (!behaviour.enabledValue)
				Sleep(behaviour);
			else if (!behaviour.onEnableSent)
			{
				behaviour.onEnableSent = true;
				Call(behaviour, "OnEnable", null);
			}
		}

		internal static void DestroyLater(Object obj)
		{
			if (obj && !destroyLater.Contains(obj))
				destroyLater.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			GameObject gameObject = obj as GameObject;
			Component component = obj as Component;
			if (gameObject != null)
			{
				gameObject.transform.Detach();
				DestroyTree(gameObject);
			}
			else if (component is Transform)
				Debug.LogError("Destroying the Transform of '" + component.name + "' is not allowed; destroy the GameObject.");
			else if (component != null)
			{
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyTree(GameObject gameObject)
		{
			foreach (Component component in gameObject.components.ToArray())
			{
				if (!(component is Transform))
					DestroyComponent(component);
			}
			foreach (Transform child in gameObject.transform.ChildArray())
				DestroyTree(child.gameObject);
			gameObject.transform.destroyed = true;
			gameObject.destroyed = true;
		}

		static void DestroyComponent(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && !behaviour.destroyed)
			{
				Sleep(behaviour);
				StopCoroutines(behaviour, null);
				CancelInvoke(behaviour);
				if (behaviour.awoken)
					Call(behaviour, "OnDestroy", null);
			}
			component.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(owner, routine);
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		// routine null: all of the owner's coroutines.
		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine coroutine in coroutines)
			{
				if (ReferenceEquals(coroutine.owner, owner) && (routine == null || coroutine.routine == routine))
					coroutine.done = true;
			}
		}

		static void ResumeCoroutines()
		{
			int count = coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine coroutine = coroutines[i];
				if (!coroutine.done && IsReady(coroutine))
					Step(coroutine);
			}
		}

		static bool IsReady(Coroutine coroutine)
		{
			object waitFor = coroutine.waitFor;
			if (Time.frameCount < coroutine.resumeFrame || inEndOfFrame != (waitFor is WaitForEndOfFrame))
				return false;
			if (waitFor is WaitForSeconds)
				return Time.timeExact >= coroutine.resumeTime;
			if (waitFor is WaitForSecondsRealtime)
				return Time.realtimeExact >= coroutine.resumeTime;
			Coroutine other = waitFor as Coroutine;
			if (other != null)
				return other.done;
			AsyncOperation operation = waitFor as AsyncOperation;
			return operation == null || operation.isDone;
		}

		// Runs the routine to its next yield; a yielded IEnumerator runs on top of it until it ends.
		static void Step(Coroutine coroutine)
		{
			while (!coroutine.done)
			{
				IEnumerator top = coroutine.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					coroutine.done = true;
					return;
				}
				if (coroutine.done)
					return;
				if (!more)
				{
					coroutine.stack.Pop();
					if (coroutine.stack.Count == 0)
						coroutine.done = true;
					continue;
				}
				object waitFor = top.Current;
				IEnumerator nested = waitFor as IEnumerator;
				if (nested != null)
				{
					coroutine.stack.Push(nested);
					continue;
				}
				coroutine.waitFor = waitFor;
				coroutine.resumeFrame = Time.frameCount + (waitFor is WaitForEndOfFrame && !inEndOfFrame ? 0 : 1);
				if (waitFor is WaitForSeconds)
					coroutine.resumeTime = Time.timeExact + ((WaitForSeconds)waitFor).seconds;
				else if (waitFor is WaitForSecondsRealtime)
					coroutine.resumeTime = Time.realtimeExact + ((WaitForSecondsRealtime)waitFor).seconds;
				return;
			}
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			invocations.Add(new Invocation { owner = owner, methodName = methodName, time = Time.timeExact + time, repeatRate = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			foreach (Invocation invocation in invocations)
			{
				if (ReferenceEquals(invocation.owner, owner))
					invocation.owner = null;
			}
		}

		static void RunInvocations()
		{
			int count = invocations.Count;
			for (int i = 0; i < count; i++)
			{
				Invocation invocation = invocations[i];
				if (invocation.owner == null || Time.timeExact < invocation.time)
					continue;
				MonoBehaviour owner = invocation.owner;
				if (invocation.repeatRate > 0f)
					invocation.time += invocation.repeatRate;
				else
					invocation.owner = null;
				// If the owner has no method of that name, nothing happens here. Unity logs an
				// error that the invoked method couldn't be called.
				Call(owner, invocation.methodName, null);
			}
		}
	}
}
