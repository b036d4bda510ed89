// Stand-in for the Unity engine's UnityEngine.AssetBundle: every bundle holds the data/views folder (see Views.cs)
// as the project's "Assets/Editor Default Resources" folder.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		const string ProjectFolder = "assets/editor default resources/";

		internal AssetBundle(string name)
		{
			this.name = name;
		}

		// Lower-case project paths with extension, e.g. "assets/editor default resources/ui/maintitle.prefab".
		public string[] GetAllAssetNames()
		{
			return Views.AssetNames().ConvertAll(path => ProjectFolder + path.ToLowerInvariant()).ToArray();
		}

		/// <summary>
		/// Any bundle loads any view, unlike Unity, where a bundle loads only its own assets.
		/// </summary>
		public Object LoadAsset(string name)
		{
			string path = name.StartsWith(ProjectFolder, StringComparison.OrdinalIgnoreCase) ? name.Substring(ProjectFolder.Length) : name;
			int dot = path.LastIndexOf('.');
			if (dot > path.LastIndexOf('/'))
				path = path.Substring(0, dot);
			return Resources.Find(path, typeof(Object));
		}
	}
}
