// Stand-in for the Unity engine's UnityEngine.GameObject (the engine can't be had here; see README).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// The Transform comes first, then the components in the order they were added.
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool dontDestroyOnLoad;

		// An asset (a loaded view or placeholder, Unity's prefab) is not in the scene: it gets no messages.
		internal readonly bool isAsset;

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			this.isAsset = isAsset;
			Attach(typeof(Transform));
			if (!isAsset)
				PlayerLoop.gameObjects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		// Active in the running scene: its behaviours get messages and may run coroutines.
		internal bool isLive
		{
			get { return !isAsset && !destroyed && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (destroyed)
				throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (activeSelfValue == value)
				return;
			bool wasLive = isLive;
			activeSelfValue = value;
			if (wasLive != isLive)
			{
				if (wasLive)
					PlayerLoop.Deactivate(this);
				else
					PlayerLoop.Activate(this);
			}
		}

		// The first active scene object of that name.
		public static GameObject Find(string name)
		{
			foreach (GameObject gameObject in PlayerLoop.gameObjects)
			{
				if (!gameObject.destroyed && gameObject.activeInHierarchy && gameObject.name == name)
					return gameObject;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Components named by [RequireComponent] are added first; a live object's behaviour gets Awake and OnEnable.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			}
			Component component = Attach(componentType);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && isLive)
				PlayerLoop.Wake(behaviour);
			return component;
		}

		internal Component Attach(Type componentType)
		{
			Component component = Create(componentType);
			component.gameObjectValue = this;
			components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && !isAsset)
				PlayerLoop.behaviours.Add(behaviour);
			return component;
		}

		// As Unity makes a script: a script without a parameterless constructor is made without running its own
		// (its fields keep their defaults); its base classes' constructor runs.
		static Component Create(Type componentType)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			if (componentType.GetConstructor(flags, null, Type.EmptyTypes, null) != null)
				return (Component)Activator.CreateInstance(componentType, true);
			object component = RuntimeHelpers.GetUninitializedObject(componentType);
			Type baseType = componentType.BaseType;
			while (baseType.GetConstructor(flags, null, Type.EmptyTypes, null) == null)
				baseType = baseType.BaseType;
			baseType.GetConstructor(flags, null, Type.EmptyTypes, null).Invoke(component, null);
			return (Component)component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T)
					return (T)(object)component;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component))
					return component;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (component is T)
					found.Add((T)(object)component);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		// This object and its children, depth first; inactive ones only with includeInactive.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy)
				CollectInChildren(includeInactive, found);
			return found.ToArray();
		}

		void CollectInChildren<T>(bool includeInactive, List<T> found)
		{
			foreach (Component component in components)
			{
				if (component is T)
					found.Add((T)(object)component);
			}
			Transform node = transform;
			for (int i = 0; i < node.childCount; i++)
			{
				GameObject child = node.GetChild(i).gameObject;
				if (includeInactive || child.activeSelf)
					child.CollectInChildren(includeInactive, found);
			}
		}

		// Calls the method of that name on every behaviour of this active object.
		public void SendMessage(string methodName, object value = null)
		{
			if (!isLive)
				return;
			foreach (Component component in components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && !behaviour.destroyed)
					PlayerLoop.Call(behaviour, methodName, value);
			}
		}
	}
}
