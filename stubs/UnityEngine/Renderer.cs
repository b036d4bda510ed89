// Stand-in for the Unity engine's UnityEngine.Renderer: nothing draws; the enabled flag and the materials are kept.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] sharedMaterials { get; set; } = new Material[0];

		// Unity hands out this renderer's own material copies; here they are the shared ones.
		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}
	}
}
