// Stands in for the Unity engine (UnityEngine, the 5.x navigation types): there is no navigation mesh here, so a path
// is the straight line from the agent to the target.
namespace UnityEngine
{
	public class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
	}

	public class NavMeshAgent : Behaviour
	{
		// As in Unity, a copy: the agent follows no path of its own here.
		public NavMeshPath path { get { return new NavMeshPath(); } }

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.corners = new Vector3[] { transform.position, targetPosition };
			return true;
		}
	}
}
