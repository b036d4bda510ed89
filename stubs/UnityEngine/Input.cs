// Stand-in for the Unity engine's UnityEngine.Input: there is no screen, so no touch is ever down; a key that the player
// presses (Press) is down for one frame, the next; Mouse0 (and the two after it) are the mouse buttons, a tap on the screen.
namespace UnityEngine
{
	public static class Input
	{
		static KeyCode pressedKey;
		static int pressedFrame = -1;

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		public static void Press(KeyCode key)
		{
			pressedKey = key;
			pressedFrame = Time.frameCount + 1;
		}

		public static bool GetKey(KeyCode key) { return key == pressedKey && Time.frameCount == pressedFrame; }
		public static bool GetMouseButtonDown(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return false; }
	}
}
