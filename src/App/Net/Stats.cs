using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 능력치 합: 능력치 종류 -> 값. 없는 능력치는 0.
	//==================================================================================
	public class Stats : Dictionary<App.Enum.STATS, float>
	{
		/// <summary>
		/// The new keyword hides Dictionary's indexer, so the zero default applies only when the
		/// object is accessed through a Stats-typed reference.
		/// </summary>
		new public float this[App.Enum.STATS key]
		{
			get
			{
				float value;
				// A missing stat reads as 0 without being added to the dictionary.
				return TryGetValue(key, out value) ? value : 0f;
			}
			set { base[key] = value; }
		}
	}
}
