using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Engine
{
	// What the game's scripts rely on from the engine stand-in's loop.
	public class PlayerLoopTests
	{
		class Probe : MonoBehaviour
		{
			public List<string> calls = new List<string>();
			public bool resumed;

			void Start()
			{
				calls.Add("Start");
			}

			void Update()
			{
				calls.Add("Update");
			}

			public IEnumerator Wait(float seconds)
			{
				yield return new WaitForSeconds(seconds);
				resumed = true;
			}
		}

		public PlayerLoopTests()
		{
			PlayerLoop.Reset();
		}

		[Fact]
		public void StartRunsOnceBeforeTheFirstUpdate()
		{
			var probe = new GameObject("probe").AddComponent<Probe>();
			PlayerLoop.Frame(0.1f);
			PlayerLoop.Frame(0.1f);

			Assert.Equal(new[] { "Start", "Update", "Update" }, probe.calls);
		}

		[Fact]
		public void CoroutineResumesOnceTheClockPassesWaitForSeconds()
		{
			var probe = new GameObject("probe").AddComponent<Probe>();
			probe.StartCoroutine(probe.Wait(1f));

			PlayerLoop.Run(0.9f, 0.1f);
			Assert.False(probe.resumed);
			PlayerLoop.Run(0.2f, 0.1f);
			Assert.True(probe.resumed);
		}

		[Fact]
		public void DestroyedObjectComparesEqualToNullAfterTheFrame()
		{
			var go = new GameObject("gone");
			var probe = go.AddComponent<Probe>();
			Object.Destroy(go);
			Assert.True(go != null);

			PlayerLoop.Frame(0.1f);
			Assert.True(go == null);
			Assert.True(probe == null);
			Assert.Null(GameObject.Find("gone"));
		}
	}
}
