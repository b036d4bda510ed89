// Stand-in for the Unity engine's UnityEngine.SceneManagement.Scene (the engine can't be had here; see README).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public Scene(string name)
		{
			this.name = name;
		}

		public string name { get; }
	}
}
