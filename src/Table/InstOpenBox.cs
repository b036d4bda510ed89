/*
 * Maps box IDs to a flag. The ArmBox constructor sets it to true for event-type boxes.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
		public class InstOpenBox : Dictionary<int, bool>
		{
		}
	}
}
