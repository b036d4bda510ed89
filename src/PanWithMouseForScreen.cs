using UnityEngine;

/// <summary>
/// 메인 화면을 끌어서 전투 카메라를 좌우로 옮긴다.
/// </summary>
public class PanWithMouseForScreen : MonoBehaviour
{
	public void OnDrag(Vector2 delta)
	{
		App.Game.GameMode now = Global.Manager.Battle.Now;
		if (now == null || now.Camera == null)
			return;

		// 화면 픽셀 이동량을 월드 거리로: 손가락을 따라 화면이 움직이도록 카메라는 반대로
		float worldPerPixel = now.Camera.orthographicSize * 2.0f / Screen.height;
		// For example, orthographicSize 5 on a 1000-pixel-high screen is 0.01 units per pixel, so
		// a 100-pixel drag right moves the camera 1 unit left.
		now.DragMoveCamera(-delta.x * worldPerPixel);
	}

	public void OnDragEnd()
	{
		App.Game.GameMode now = Global.Manager.Battle.Now;
		if (now == null)
			return;

		now.UnDragMoveCamera();
	}
}
