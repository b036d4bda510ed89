/*
 * Groups dialogue rows by DialogueID, so one ID yields all its rows in sheet enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;

namespace Table
{
	namespace Ganerate
	{
		public class DialogueList : List<Table.Sheet.Dialogue.Item>
		{
		}

		public class Dialogue : Dictionary<int, DialogueList>
		{
			public Dialogue(Data data)
			{
				foreach(KeyValuePair<int, Table.Sheet.Dialogue.Item> kvp in data.pDialogue.Items)
				{
					if (!ContainsKey(kvp.Value.DialogueID)) this[kvp.Value.DialogueID] = new DialogueList();
					this[kvp.Value.DialogueID].Add(kvp.Value);
				}
			}
		}
	}
}
