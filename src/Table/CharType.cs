/*
 * Maps each unit type to a character ID. When several characters share a unit type, the last one
 * enumerated wins.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
		public class CharType : Dictionary<int, int>
		{
			public CharType(Data data)
			{
				foreach (var kvp in data.pCharacter.Items)
				{
					this[kvp.Value.UnitType] = kvp.Value.ID;
				}
			}
		}
	}
}
