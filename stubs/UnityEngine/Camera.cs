// Stand-in for the Unity engine's UnityEngine.Camera: nothing is rendered; the settings are kept.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The scene's main camera: the camera on the active object named "Main Camera".
		public static Camera main
		{
			get
			{
				GameObject mainCamera = GameObject.Find("Main Camera");
				return mainCamera == null ? null : mainCamera.GetComponent<Camera>();
			}
		}

		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float aspect { get; set; } = (float)Screen.width / Screen.height;
		public DepthTextureMode depthTextureMode { get; set; }
		public RenderTexture targetTexture { get; set; }

		public void Render()
		{
		}

		// Screen pixels to world space through an orthographic view along the camera's forward axis.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * orthographicSize;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}
	}
}
