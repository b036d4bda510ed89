/*
 * Instance returns the camera that Awake registered, otherwise one found in the scene, otherwise a
 * newly built object with a Camera.
 */
using UnityEngine;

/// <summary>
/// 화면 흔들림 연출 카메라. 옵션의 후처리 설정을 따른다.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
	private static ShakeCamera instance;
	public static ShakeCamera Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<ShakeCamera>();
				if (instance == null)
				{
					GameObject go = new GameObject("Shake Camera");
					go.AddComponent<Camera>();
					instance = go.AddComponent<ShakeCamera>();
				}
			}
			return instance;
		}
	}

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

	public void RefreshPostProcess()
	{
		// Without loaded option data the setting stays as it is; a value of 1 turns
		// post-processing on.
		if (this.PostProcessing != null && Global.Data.User.Option != null)
			this.PostProcessing.enabled = Global.Data.User.Option.PostProcessing == 1;
	}
}
