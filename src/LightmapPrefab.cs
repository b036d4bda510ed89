using UnityEngine;

/// <summary>
/// 라이트맵을 가진 맵 블록 프리팹 표시. 블록을 풀로 되돌릴 때 함께 끈다.
/// </summary>
public class LightmapPrefab : MonoBehaviour
{
}
