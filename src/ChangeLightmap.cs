using UnityEngine;

/// <summary>
/// 맵 ("BGMap") 의 라이트맵을 맵 모양(EMapStyle)에 맞춰 바꾼다. 지금 모양을 가진다.
/// </summary>
public class ChangeLightmap : MonoBehaviour
{
	public EMapStyle Style;

	public void Load(EMapStyle style)
	{
		this.Style = style;
	}
}
