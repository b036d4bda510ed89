using UnityEngine;

/// <summary>
/// 맵 블록에 붙는 라이트맵 표시 (라이트맵을 구운 블록의 기준). 블록을 풀로 되돌릴 때 함께 끈다.
/// </summary>
public class LightmapBase : MonoBehaviour
{
}
