// Stand-in for the Unity engine's UnityEngine.Collider: no rigid body physics runs; the settings are kept.
// Trigger messages are sent: each frame (PlayerLoop, before Update) an enabled trigger SphereCollider that
// comes to overlap an enabled sphere or capsule collider, one of the two on an object with a Rigidbody, sends
// OnTriggerEnter(the other collider) to both objects, as Unity's physics step does.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		// The trigger/collider pairs that overlapped at the last step.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The collider's axis in world space (a point for a sphere) and its radius.
		internal virtual void GetShape(out Vector3 bottom, out Vector3 top, out float radius)
		{
			bottom = top = transform.position;
			radius = 0f;
		}

		internal static void SendTriggers()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject gameObject in PlayerLoop.gameObjects)
			{
				if (!gameObject.isLive)
					continue;
				foreach (Component component in gameObject.components)
				{
					Collider collider = component as Collider;
					if (collider != null && collider.enabled && (collider is SphereCollider || collider is CapsuleCollider))
						colliders.Add(collider);
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider trigger in colliders)
			{
				if (!trigger.isTrigger || !(trigger is SphereCollider))
					continue;
				Vector3 center, unused;
				float radius;
				trigger.GetShape(out center, out unused, out radius);
				foreach (Collider other in colliders)
				{
					if (other == trigger || other.gameObject == trigger.gameObject)
						continue;
					if (trigger.GetComponent<Rigidbody>() == null && other.GetComponent<Rigidbody>() == null)
						continue;
					Vector3 bottom, top;
					float otherRadius;
					other.GetShape(out bottom, out top, out otherRadius);
					if (DistanceToSegment(center, bottom, top) <= radius + otherRadius)
						now.Add((trigger, other));
				}
			}
			HashSet<(Collider, Collider)> before = touching;
			touching = now;
			foreach ((Collider trigger, Collider other) in now)
			{
				if (before.Contains((trigger, other)) || !trigger || !other)
					continue;
				trigger.gameObject.SendMessage("OnTriggerEnter", other);
				other.gameObject.SendMessage("OnTriggerEnter", trigger);
			}
		}

		static float DistanceToSegment(Vector3 point, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / ab.sqrMagnitude) : 0f;
			return Vector3.Distance(point, a + ab * t);
		}
	}
}
