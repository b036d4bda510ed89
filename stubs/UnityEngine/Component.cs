// Stand-in for the Unity engine's UnityEngine.Component (the engine can't be had here; see README).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject
		{
			get { return gameObjectValue; }
		}

		public Transform transform
		{
			get { return gameObjectValue.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObjectValue.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObjectValue.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return gameObjectValue.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return gameObjectValue.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObjectValue.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			gameObjectValue.SendMessage(methodName, value);
		}
	}
}
