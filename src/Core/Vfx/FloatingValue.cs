using Core.Utils;
using UnityEngine;

namespace Core.Vfx
{
	/// <summary>
	/// 유닛 위에 떠오르는 데미지 숫자. 정해진 시간 동안 위로 떠오른 뒤 목록에서 빠지고 풀로 돌아간다.
	/// </summary>
	public class FloatingValue : MonoBehaviour
	{
		/// <summary>
		/// 초당 떠오르는 높이.
		/// </summary>
		public float speed = 1f;

		protected float remain;
		protected FloatingValueList owner;

		public void DisplayValue(string text, Color color, int fontSize, float duration, FloatingValueList list)
		{
			UILabel label = GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = text;
				label.color = color;
				label.fontSize = fontSize;
			}
			remain = duration;
			owner = list;
		}

		protected void Update()
		{
			if (owner == null)
			{
				return;
			}
			transform.position += Vector3.up * speed * Time.deltaTime;
			remain -= Time.deltaTime;
			if (remain > 0)
			{
				return;
			}
			owner.Remove(gameObject);
			owner = null;
			if (Global.Manager.Resource.Release(gameObject) == false)
			{
				Destroy(gameObject);
			}
		}
	}
}
