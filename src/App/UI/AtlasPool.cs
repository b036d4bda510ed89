using System.Collections.Generic;
using UnityEngine;

namespace App.UI
{
	/// <summary>
	/// 경로로 읽은 UI 아틀라스를 한 번만 읽어 둔다.
	/// </summary>
	public class AtlasPool
	{
		private Dictionary<string, UIAtlas> atlasMap = new Dictionary<string, UIAtlas>();

		public UIAtlas Get(string path)
		{
			UIAtlas atlas;
			if (atlasMap.TryGetValue(path, out atlas) && atlas != null)
				return atlas;

			// UI 프리팹처럼 번들에서 읽는다
			GameObject go = Global.Manager.Resource.assetbundle.LoadAsset(("assets/editor default resources/" + path).ToLower()) as GameObject;
			atlas = go != null ? go.GetComponent<UIAtlas>() : null;
			atlasMap[path] = atlas;
			return atlas;
		}
	}
}
