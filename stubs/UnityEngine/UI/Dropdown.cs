// Stand-in for the Unity engine's UnityEngine.UI.Dropdown: the options, the chosen index and its change event.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : MonoBehaviour
	{
		public class OptionData
		{
			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		public class DropdownEvent : UnityEvent<int>
		{
		}

		int chosen;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public int value
		{
			get { return chosen; }
			set
			{
				if (chosen == value)
					return;
				chosen = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
