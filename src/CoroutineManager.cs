using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 이름으로 관리하는 코루틴. 같은 이름으로 다시 추가하면 이전 것은 멈춘다.
/// UI 루트에 붙어 패널이 꺼져도 돈다.
/// </summary>
public class CoroutineManager : MonoBehaviour
{
	private Dictionary<string, IEnumerator> routines = new Dictionary<string, IEnumerator>();

	public void Add(string key, IEnumerator routine)
	{
		Del(key);
		routines[key] = routine;
		StartCoroutine(routine);
	}

	public void Del(string key)
	{
		IEnumerator routine;
		if (routines.TryGetValue(key, out routine))
		{
			StopCoroutine(routine);
			routines.Remove(key);
		}
	}

	public void AllClear()
	{
		StopAllCoroutines();
		routines.Clear();
	}
}
