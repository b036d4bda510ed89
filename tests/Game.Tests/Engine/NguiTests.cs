using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Engine
{
	// What the screens rely on from the NGUI stand-in: list layout and button callbacks.
	public class NguiTests
	{
		public NguiTests()
		{
			PlayerLoop.Reset();
		}

		[Fact]
		public void GridRepositionLaysTheActiveChildrenOutInOrder()
		{
			var grid = new GameObject("Grid").AddComponent<UIGrid>();
			grid.maxPerLine = 2;
			grid.cellWidth = 100f;
			grid.cellHeight = 50f;
			var items = new List<Transform>();
			for (int i = 0; i < 4; i++)
			{
				var item = new GameObject("item" + i).transform;
				item.SetParent(grid.transform);
				items.Add(item);
			}
			items[1].gameObject.SetActive(false);

			grid.Reposition();

			Assert.Equal(new Vector3(0f, 0f, 0f), items[0].localPosition);
			Assert.Equal(new Vector3(100f, 0f, 0f), items[2].localPosition);
			Assert.Equal(new Vector3(0f, -50f, 0f), items[3].localPosition);
		}

		[Fact]
		public void EventDelegateListRunsEachCallbackOnceWithOnesAddedOnTheWay()
		{
			var list = new List<EventDelegate>();
			int first = 0, second = 0;
			EventDelegate.Add(list, () =>
			{
				first++;
				EventDelegate.Add(list, () => second++);
			});
			EventDelegate.Add(list, () => first += 10);

			EventDelegate.Execute(list);

			Assert.Equal(11, first);
			Assert.Equal(1, second);
		}
	}
}
