/*
 * Loads background prefabs from Unity's Resources folder under the "Background/" prefix and caches
 * each one by name. Later requests for the same name return the cached GameObject, and a name with
 * no matching resource throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

namespace App.Manager
{
	public class Background
	{
		public class Item
		{
			protected string name;
			protected GameObject texture;

			public Item (string name, GameObject texture)
			{
				this.name = name;
				this.texture = texture;
			}

			public string Name {
				get {
					return name;
				}
			}

			public GameObject Texture {
				get {
					return texture;
				}
			}

			public GameObject Get ()
			{
				return texture;
			}
		}

		protected Dictionary<string, Item> prefabs;
		protected string path = "Background/";
		protected string strMappath = "Map/";


		public Background ()
		{
			prefabs = new Dictionary<string, Item> ();
		}

		public GameObject LoadResource (string name)
		{
			// The lock makes the cache check and the insert one step, so concurrent callers cannot
			// load the same name twice.
			lock (prefabs) {
				if (prefabs.ContainsKey (name) == false) {

					GameObject obj = (GameObject)Resources.Load (path + name);
					if (obj == null) {
						throw new Exception (string.Format ("__not_found_texture:{0}", name));
					}

					prefabs [name] = new Item (name, obj);
				}

				return prefabs [name].Get ();
			}
		}
	}
}
