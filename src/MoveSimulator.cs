using UnityEngine;

/// <summary>
/// 유닛 하나를 기준 오브젝트 쪽으로 끌거나(bToward) 반대로 밀어내는 이동 연출.
/// fDelay 뒤에 fTime 동안 움직이고, 끝나면 onEnd 를 부른다 (대시, 넉백).
/// </summary>
public abstract class MoveSimulator<T> : MonoBehaviour where T : MoveSimulator<T>
{
	private GameObject goMove;
	private Vector3 vStart;
	private Vector3 vEnd;
	private float fTime;
	private float fDelay;
	private float fElapsed;
	private System.Action<T> onEnd;

	/// <param name="time">움직이는 시간</param>
	/// <param name="delay">움직이기 전 기다리는 시간</param>
	/// <param name="from">기준 오브젝트</param>
	/// <param name="move">움직일 오브젝트</param>
	/// <param name="limitDist">bToward 면 기준에서 멈출 거리, 아니면 밀려나는 거리</param>
	/// <param name="bToward">기준 쪽으로 끌려가는가</param>
	public void SetSimulate(float time, float delay, GameObject from, GameObject move, float limitDist, System.Action<T> onEnd, bool bToward)
	{
		goMove = move;
		fTime = time;
		fDelay = delay;
		fElapsed = 0f;
		this.onEnd = onEnd;

		vStart = move.transform.position;
		Vector3 vDir = vStart - from.transform.position;
		vDir.y = 0f;
		float fDist = vDir.magnitude;
		vDir = (fDist > 0f) ? vDir / fDist : Vector3.zero;

		if (bToward)
		{
			vEnd = (fDist > limitDist) ? vStart - vDir * (fDist - limitDist) : vStart;
		}
		else
		{
			vEnd = vStart + vDir * limitDist;
		}
	}

	void Update()
	{
		if (goMove == null)
		{
			return;
		}

		if (fDelay > 0f)
		{
			fDelay -= Time.deltaTime;
			return;
		}

		fElapsed += Time.deltaTime;
		float fRate = (fTime > 0f) ? Mathf.Clamp01(fElapsed / fTime) : 1f;
		goMove.transform.position = Vector3.Lerp(vStart, vEnd, fRate);

		if (fRate >= 1f)
		{
			goMove = null;
			if (onEnd != null)
			{
				onEnd((T)this);
			}
		}
	}
}
