using UnityEngine;

/// <summary>
/// 렌더 타겟에 보이는 캐릭터를 끌어서 돌려본다.
/// </summary>
public class PanWithMouseforChar : MonoBehaviour
{
	public float rotateSpeed = 0.5f;

	private Transform target;

	public void SetTrn(GameObject go)
	{
		target = go != null ? go.transform : null;
	}

	public void OnDrag(Vector2 delta)
	{
		if (target == null)
			return;

		target.Rotate(new Vector3(0f, -delta.x * rotateSpeed, 0f));
	}
}
