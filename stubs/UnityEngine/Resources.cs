// Stand-in for the Unity engine's UnityEngine.Resources: views, controllers and text assets from data/views (see Views.cs), else a blank stand-in.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Resources
	{
		// The same path gives the same asset each time, as in Unity.
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// Without a file: a blank asset of the asked type named after the path (a bare GameObject for a
		// prefab, an empty TextAsset), with a warning once.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Find(path, systemTypeInstance);
			if (asset != null)
				return asset;
			Type type = systemTypeInstance;
			bool isComponent = typeof(Component).IsAssignableFrom(type);
			string key = type.FullName + ":" + path.ToLowerInvariant();
			if (!loaded.TryGetValue(key, out asset))
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (type == typeof(Object) || type == typeof(GameObject) || isComponent)
				{
					GameObject gameObject = new GameObject(name, true);
					if (isComponent)
						gameObject.AddComponent(type);
					asset = gameObject;
				}
				else if (type == typeof(TextAsset))
					asset = new TextAsset(string.Empty);
				else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
					asset = (Object)Activator.CreateInstance(type);
				if (asset != null)
					asset.name = name;
				Debug.LogWarning("Resources.Load: no file for '" + path + "' under data/views; a blank " + type.Name + " stands in.");
				loaded[key] = asset;
			}
			return isComponent && asset != null ? ((GameObject)asset).GetComponent(type) : asset;
		}

		// The view or text file at the path, or null.
		internal static Object Find(string path, Type type)
		{
			Object asset;
			bool isComponent = typeof(Component).IsAssignableFrom(type);
			string file = type == typeof(Object) || type == typeof(GameObject) || isComponent ? Views.ViewFile(path) : null;
			if (file != null)
			{
				if (!loaded.TryGetValue(file, out asset))
					loaded[file] = asset = Views.Load(file);
				return isComponent ? ((GameObject)asset).GetComponent(type) : asset;
			}
			file = type == typeof(Object) || type == typeof(RuntimeAnimatorController) ? Views.ControllerFile(path) : null;
			if (file != null)
			{
				if (!loaded.TryGetValue(file, out asset))
					loaded[file] = asset = RuntimeAnimatorController.Load(file);
				return asset;
			}
			file = type == typeof(Object) || type == typeof(TextAsset) ? Views.TextFile(path) : null;
			if (file == null)
				return null;
			if (!loaded.TryGetValue(file, out asset))
			{
				asset = new TextAsset(File.ReadAllText(file));
				asset.name = Path.GetFileNameWithoutExtension(file);
				loaded[file] = asset;
			}
			return asset;
		}

		internal static void Reset()
		{
			loaded.Clear();
			Views.Reset();
		}
	}
}
