/*
 * Stand-in for the engine's navigation mesh agent, not the engine itself. No navigation mesh is
 * baked here: the agent walks in a straight line on the ground plane toward its destination at
 * its speed, turning to face where it goes, and its path ends within stoppingDistance.
 */
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float stoppingDistance;
		public bool updateRotation = true;
		private Vector3 target;
		private bool stopped;

		public bool hasPath { get; private set; }

		public Vector3 destination
		{
			get { return target; }
			set
			{
				target = value;
				stopped = false;
				hasPath = Flat(target - transform.position).magnitude > stoppingDistance;
			}
		}

		public Vector3 velocity { get; private set; }

		public float remainingDistance { get { return hasPath ? Flat(target - transform.position).magnitude : 0f; } }

		/// <summary>Stops moving along the path; the path itself is kept until it is reached or reset.</summary>
		public void Stop(bool stopUpdates)
		{
			stopped = true;
			velocity = Vector3.zero;
		}

		private static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

		internal override void EngineUpdate()
		{
			velocity = Vector3.zero;
			if (!hasPath || stopped) return;
			Vector3 toTarget = Flat(target - transform.position);
			float step = speed * Time.deltaTime;
			if (toTarget.magnitude - step <= stoppingDistance)
			{
				step = Mathf.Max(0f, toTarget.magnitude - stoppingDistance);
				hasPath = false;
			}
			if (toTarget.sqrMagnitude <= 0f) return;
			velocity = toTarget.normalized * speed;
			transform.position += toTarget.normalized * step;
			if (updateRotation)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toTarget), angularSpeed * Time.deltaTime);
		}
	}
}
