// Stand-in for the Unity engine's navigation (NavMeshAgent, NavMesh) (engine not available here): agents walk straight to their destination.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		// There is no mesh: every point is on it.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updatePosition = true;
		public bool updateRotation = true;
		bool hasDestination;
		bool stopped;
		Vector3 target;

		// Distance on the ground plane; the agent keeps its own height.
		public float remainingDistance
		{
			get
			{
				if (!hasDestination)
				{
					return 0f;
				}
				Vector3 to = target - transform.position;
				to.y = 0f;
				return to.magnitude;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasDestination = true;
			return true;
		}

		public void Stop(bool stopUpdates = false)
		{
			stopped = true;
		}

		internal void Step(float dt)
		{
			float left = remainingDistance;
			if (!hasDestination || stopped || left <= stoppingDistance || left < 1e-4f)
			{
				return;
			}
			Vector3 dir = target - transform.position;
			dir.y = 0f;
			dir /= left;
			// As in the engine, the agent stops once it is within its stopping distance, a part of its
			// last step inside it.
			if (updatePosition)
			{
				transform.position += dir * Mathf.Min(speed * dt, left);
			}
			if (updateRotation)
			{
				transform.rotation = Quaternion.LookRotation(dir);
			}
		}
	}
}
