// Stand-in for the Unity engine's UnityEngine.SceneManagement.SceneManager (the engine can't be had here; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	// A scene is what its start action creates: the player program fills sceneStarters by scene name.
	// LoadScene takes effect at the start of the next PlayerLoop.Frame: the root objects not kept by
	// DontDestroyOnLoad are destroyed, then the scene's start action runs.
	public class SceneManager
	{
		public static readonly Dictionary<string, Action> sceneStarters = new Dictionary<string, Action>();

		static string activeSceneName = string.Empty;
		static string pendingSceneName;

		public static Scene GetActiveScene()
		{
			return new Scene(activeSceneName);
		}

		public static void LoadScene(string sceneName)
		{
			pendingSceneName = sceneName;
		}

		// The root object goes back to the active scene (it no longer outlives a scene load).
		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			go.transform.root.gameObject.dontDestroyOnLoad = false;
		}

		internal static void LoadPending()
		{
			if (pendingSceneName == null)
				return;
			string sceneName = pendingSceneName;
			pendingSceneName = null;
			foreach (GameObject gameObject in PlayerLoop.gameObjects.ToArray())
			{
				if (!gameObject.destroyed && gameObject.transform.parent == null && !gameObject.dontDestroyOnLoad)
					PlayerLoop.DestroyNow(gameObject);
			}
			activeSceneName = sceneName;
			Action start;
			if (!sceneStarters.TryGetValue(sceneName, out start))
			{
				Debug.LogWarning("SceneManager: no start action for scene '" + sceneName + "'.");
				return;
			}
			try
			{
				start();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void Reset()
		{
			activeSceneName = string.Empty;
			pendingSceneName = null;
		}
	}
}
