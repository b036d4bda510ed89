using System.Collections.Generic;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// 한 유닛 위에 떠 있는 데미지 숫자들.
	/// </summary>
	public class FloatingValueList : List<GameObject>
	{
	}
}
