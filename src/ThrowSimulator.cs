using System.Collections;
using UnityEngine;

/// <summary>
/// 발사체 이펙트를 포물선으로 날려 보내고, 닿으면 Effect 번호와 닿은 위치로 알린다.
/// </summary>
public class ThrowSimulator : MonoBehaviour
{
	public int Effect;				// 닿았을 때 낼 이펙트 번호
	public float fSpeed = 15f;		// 초당 거리
	public float fHeight = 1f;		// 포물선 꼭대기 높이

	public void Shoot(Transform projectile, Vector3 from, Vector3 to, System.Action<int, Vector3> onComplete)
	{
		StartCoroutine(Simulate(projectile, from, to, Effect, onComplete));
	}

	IEnumerator Simulate(Transform projectile, Vector3 from, Vector3 to, int effect, System.Action<int, Vector3> onComplete)
	{
		float fTime = Vector3.Distance(from, to) / fSpeed;
		float fElapsed = 0f;

		while (fElapsed < fTime)
		{
			float fRate = fElapsed / fTime;
			if (projectile != null)
			{
				projectile.position = Vector3.Lerp(from, to, fRate) + Vector3.up * (fHeight * 4f * fRate * (1f - fRate));
			}
			yield return null;
			fElapsed += Time.deltaTime;
		}

		if (projectile != null)
		{
			projectile.position = to;
		}

		if (onComplete != null)
		{
			onComplete(effect, to);
		}
	}
}
