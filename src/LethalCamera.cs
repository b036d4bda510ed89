/*
 * Places one camera at a fixed offset from a point and aims it back at that point. Instance finds
 * a scene copy or builds a new camera object and leaves it inactive. Awake and OnDestroy keep the
 * static reference tied to the live component.
 */
using UnityEngine;

/// <summary>
/// 필살기(궁극기) 연출 카메라. 연출 동안만 켜지고, 스킬을 쓰는 자리를 가까이 비춘다.
/// </summary>
public class LethalCamera : MonoBehaviour
{
	private static LethalCamera instance;
	public static LethalCamera Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<LethalCamera>();
				if (instance == null)
				{
					GameObject go = new GameObject("Lethal Camera");
					go.AddComponent<Camera>();
					instance = go.AddComponent<LethalCamera>();
					go.SetActive(false);
				}
			}
			return instance;
		}
	}

	// 비추는 자리에서 카메라까지 거리
	public Vector3 Offset = new Vector3(0f, 2f, -5f);

	// 후처리 (옵션)
	public Behaviour PostProcessing;

	void Awake()
	{
		instance = this;
		RefreshPostProcess();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void SetTarget(Vector3 pos)
	{
		this.transform.position = pos + this.Offset;
		// Looking along -Offset aims at pos. With the default offset (0,2,-5), the camera sits 2
		// up and 5 behind, looking forward and down.
		this.transform.rotation = Quaternion.LookRotation(-this.Offset);
	}

	public void RefreshPostProcess()
	{
		if (this.PostProcessing != null && Global.Data.User.Option != null)
			this.PostProcessing.enabled = Global.Data.User.Option.PostProcessing == 1;
	}
}
