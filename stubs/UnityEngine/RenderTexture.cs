// Stand-in for the Unity engine's UnityEngine.RenderTexture: a size, nothing is rendered into it.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public int depth { get; private set; }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}
	}
}
