// Stand-in for the NGUI kit's EventDelegate (NGUI can't be had here; see README): a callback, or a method of a MonoBehaviour named by string, run by Execute.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	// A value handed to the named method when it takes arguments.
	public class Parameter
	{
		public object value;
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	MethodInfo mMethod;
	Parameter[] mParameters;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	// One parameter an argument of the named method, to be filled in by the caller.
	public Parameter[] parameters
	{
		get
		{
			Cache();
			return mParameters;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
		mMethod = null;
		mParameters = null;
	}

	void Cache()
	{
		if (mMethod != null || mTarget == null || string.IsNullOrEmpty(mMethodName))
			return;

		for (Type type = mTarget.GetType(); type != null && mMethod == null; type = type.BaseType)
			mMethod = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

		if (mMethod == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return;
		}
		int count = mMethod.GetParameters().Length;
		if (mParameters == null || mParameters.Length != count)
		{
			mParameters = new Parameter[count];
			for (int i = 0; i < count; ++i)
				mParameters[i] = new Parameter();
		}
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null)
			return false;

		Cache();
		if (mMethod == null)
			return false;

		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; ++i)
			args[i] = mParameters[i] != null ? mParameters[i].value : null;
		mMethod.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback callback)
			return mCallback != null && mCallback.Equals(callback);

		if (obj is EventDelegate other)
		{
			if (mCallback != null || other.mCallback != null)
				return mCallback != null && mCallback.Equals(other.mCallback);
			return mTarget == other.mTarget && mMethodName == other.mMethodName;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode();
	}

	// Runs each delegate of the list once. The list may be changed by the delegates while it runs (as NGUI allows).
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;

		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try
				{
					del.Execute();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}

				if (i >= list.Count)
					break;
				if (list[i] != del)
					continue;
			}
			++i;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return null;

		foreach (EventDelegate del in list)
		{
			if (del != null && del.Equals(callback))
				return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null)
			return;

		foreach (EventDelegate del in list)
		{
			if (del != null && del.Equals(ev))
				return;
		}
		list.Add(ev);
	}
}
