// Stand-in for the Unity engine's UnityEngine.Object (the engine can't be had here; see README).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceID;

		int instanceID = ++lastInstanceID;
		string objectName = string.Empty;

		// Set once the object is destroyed: from then on it compares equal to null, as in Unity.
		internal bool destroyed;

		public string name
		{
			get
			{
				Component component = this as Component;
				if (component != null && component.gameObject != null)
					return component.gameObject.name;
				return objectName;
			}
			set
			{
				Component component = this as Component;
				if (component != null && component.gameObject != null)
					component.gameObject.name = value;
				else
					objectName = value;
			}
		}

		public int GetInstanceID()
		{
			return instanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceID;
		}

		public static implicit operator bool(Object exists)
		{
			return !ReferenceEquals(exists, null) && !exists.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = !x;
			bool yNull = !y;
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		// A GameObject (or a component's GameObject) is copied with its children, components and their
		// serialized fields; references to objects inside the copied tree point to the copies.
		public static Object Instantiate(Object original)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component component = original as Component;
			GameObject gameObject = component != null ? component.gameObject : original as GameObject;
			if (gameObject == null)
			{
				// MemberwiseClone is shallow, so the copy shares its arrays, lists and other
				// reference-type fields with the original. Unity's Instantiate instead gives the
				// copy its own copies of the serialized values.
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceID = ++lastInstanceID;
				copy.objectName = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(gameObject, null, copies);
			root.name = gameObject.name + "(Clone)";
			root.transform.localPosition = gameObject.transform.position;
			root.transform.localRotation = gameObject.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, copies, 0);
			}
			if (root.isLive)
				PlayerLoop.Activate(root);
			return copies[original];
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		// Destroyed at the end of the frame (PlayerLoop.Frame).
		public static void Destroy(Object obj)
		{
			PlayerLoop.DestroyLater(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			PlayerLoop.DestroyNow(obj);
		}

		// The object's root stays when SceneManager loads another scene.
		public static void DontDestroyOnLoad(Object target)
		{
			Component component = target as Component;
			GameObject gameObject = component != null ? component.gameObject : target as GameObject;
			if (gameObject)
				gameObject.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject gameObject in PlayerLoop.gameObjects)
			{
				if (!gameObject.destroyed && gameObject.activeInHierarchy)
				{
					foreach (Component component in gameObject.components)
					{
						if (component is T)
							return (T)(Object)component;
					}
				}
			}
			return null;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name, false);
			copy.activeSelfValue = original.activeSelf;
			copy.layer = original.layer;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			Transform from = original.transform;
			Transform to = copy.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			if (parent != null)
				to.Attach(parent);
			foreach (Component component in original.components)
			{
				if (component is Transform)
					continue;
				Component componentCopy = copy.Attach(component.GetType());
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null)
					((Behaviour)componentCopy).enabledValue = behaviour.enabledValue;
				copies[component] = componentCopy;
			}
			for (int i = 0; i < from.childCount; i++)
				CopyTree(from.GetChild(i).gameObject, to, copies);
			return copy;
		}

		// What Unity serializes: public and [SerializeField] fields (and here auto-property values), with
		// values, Objects, arrays, lists and [Serializable] classes; other fields keep their initial value.
		static void CopyFields(object from, object to, Dictionary<Object, Object> copies, int depth)
		{
			for (Type type = from.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false) && !field.Name.EndsWith(">k__BackingField"))
						continue;
					object value;
					if (TryCopy(field.GetValue(from), copies, depth, out value))
						field.SetValue(to, value);
				}
			}
		}

		static bool TryCopy(object value, Dictionary<Object, Object> copies, int depth, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsValueType)
				return true;
			Object obj = value as Object;
			if (obj != null)
			{
				Object copy;
				if (copies.TryGetValue(obj, out copy))
					result = copy;
				return true;
			}
			Type type = value.GetType();
			if (depth > 7 || value is Delegate)
				return false;
			if (type.IsArray)
			{
				Array array = (Array)value;
				Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object element;
					if (!TryCopy(array.GetValue(i), copies, depth + 1, out element))
						return false;
					arrayCopy.SetValue(element, i);
				}
				result = arrayCopy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				System.Collections.IList list = (System.Collections.IList)value;
				System.Collections.IList listCopy = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					object element;
					if (!TryCopy(item, copies, depth + 1, out element))
						return false;
					listCopy.Add(element);
				}
				result = listCopy;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass && !type.FullName.StartsWith("System.") && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				CopyFields(value, copy, copies, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
