using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 전투 카메라 ("Main Camera"). 파티 맨 앞(또는 고른 캐릭터)을 부드럽게 따라간다.
/// 프리셋 카메라 버튼: 파티 전체 -> 파티 캐릭터 하나씩 -> 다시 파티 전체.
/// </summary>
public class MainCamera : MonoBehaviour
{
	private static MainCamera instance;
	public static MainCamera Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<MainCamera>();
				if (instance == null)
				{
					GameObject go = GameObject.Find("Main Camera");
					if (go == null)
					{
						go = new GameObject("Main Camera");
						go.AddComponent<Camera>();
					}
					instance = go.AddComponent<MainCamera>();
				}
			}
			return instance;
		}
	}

	// 캐릭터 카메라: 켜져 있으면 이름(캐릭터 번호, 도우미는 3001)이 CharTargetName 인 유닛을 따라간다
	public bool CharCamera = false;
	public string CharTargetName = string.Empty;

	// 목표에서 카메라까지 거리, 따라가는 빠르기
	public Vector3 Offset = new Vector3(0f, 6f, -12f);
	public float Smoothing = 1f;
	public float FollowSpeed = 3f;

	// 후처리 (옵션)
	public Behaviour PostProcessing;

	protected Vector3 target;
	protected bool hasTarget = false;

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
		this.target = pos;
		this.hasTarget = true;
	}

	/// <summary>
	/// 필살기 연출: 그 자리를 바라본다.
	/// </summary>
	public void SetLookAt(Vector3 pos)
	{
		Vector3 forward = pos - this.transform.position;
		if (forward != Vector3.zero)
			this.transform.rotation = Quaternion.LookRotation(forward);
	}

	public void SetSmoothing(float value)
	{
		this.Smoothing = value;
	}

	public void SetCharCameraInfo(string name)
	{
		this.CharCamera = true;
		this.CharTargetName = name;
	}

	public void ChangeCamera()
	{
		List<int> party = Global.Manager.UI.Data.SortedPC;
		int next = 0;
		if (this.CharCamera)
		{
			int now = party.IndexOf(System.Convert.ToInt32(this.CharTargetName));
			next = now < 0 ? party.Count : now + 1;
		}

		if (next < party.Count)
		{
			SetCharCameraInfo(party[next].ToString());
		}
		else
		{
			this.CharCamera = false;
			this.CharTargetName = string.Empty;
		}
	}

	public void RefreshPostProcess()
	{
		if (this.PostProcessing != null && Global.Data.User.Option != null)
			this.PostProcessing.enabled = Global.Data.User.Option.PostProcessing == 1;
	}

	void LateUpdate()
	{
		if (!this.hasTarget)
			return;

		Vector3 goal = this.target + this.Offset;
		this.transform.position = Vector3.Lerp(this.transform.position, goal, Mathf.Clamp01(Time.deltaTime * this.FollowSpeed * this.Smoothing));
	}
}
