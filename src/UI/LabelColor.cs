using UnityEngine;

namespace UI
{
	/// <summary>
	/// 라벨 색을 자원 종류로 정한다: 재화(GOODS)는 ReSourceColor 가 그 재화의 이름.
	/// </summary>
	public class LabelColor : MonoBehaviour
	{
		public enum ResourceType
		{
			NONE,
			GOODS,
		}

		public ResourceType type = ResourceType.NONE;
		public string ReSourceColor = string.Empty;
	}
}
