// Stand-in for the Unity engine's UnityEngine.AI.NavMeshAgent. The nav mesh is the ground plane y = 0 (where the
// map views stand their ground): an enabled agent keeps its unit on it (at baseOffset), and a path is the straight
// line on the ground to the destination. Each frame an unstopped agent walks it at speed, facing where it goes, and
// stops within stoppingDistance of the destination. (A MonoBehaviour here so that the player loop updates it.)
namespace UnityEngine.AI
{
	public class NavMeshAgent : MonoBehaviour
	{
		bool hasPath;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float acceleration { get; set; } = 8f;
		public float angularSpeed { get; set; } = 120f;
		public float baseOffset { get; set; }
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public bool isStopped { get; set; }
		public Vector3 destination { get; private set; }
		public Vector3 velocity { get; private set; }

		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public bool pathPending { get { return false; } }
		public bool isOnOffMeshLink { get { return false; } }
		public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }

		public float remainingDistance
		{
			get { return hasPath ? Vector3.Distance(OnGround(transform.position), OnGround(destination)) : 0f; }
		}

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		public void ResetPath()
		{
			hasPath = false;
			velocity = Vector3.zero;
		}

		public void CompleteOffMeshLink()
		{
		}

		Vector3 OnGround(Vector3 point)
		{
			return new Vector3(point.x, baseOffset, point.z);
		}

		void Update()
		{
			velocity = Vector3.zero;
			Vector3 position = OnGround(transform.position);
			transform.position = position;
			if (!hasPath || isStopped)
				return;
			Vector3 toGo = OnGround(destination) - position;
			// It comes to rest just inside stoppingDistance, as Unity's agent does.
			float left = toGo.magnitude - Mathf.Max(0f, stoppingDistance - 0.01f);
			if (left <= 0f)
				return;
			float step = Mathf.Min(speed * Time.deltaTime, left);
			Vector3 direction = toGo / toGo.magnitude;
			transform.position = position + direction * step;
			if (Time.deltaTime > 0f)
				velocity = direction * (step / Time.deltaTime);
			transform.rotation = Quaternion.LookRotation(direction);
		}
	}
}
