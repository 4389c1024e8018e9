using UnityEngine;

public class MovePlayerCollider : MonoBehaviour {

	public Transform Target;
	public bool TrackYRotation; // Track the Y rotation of the target.
	
	// Use this for initialization
	void Start()
	{
		
	}
	// Update is called once per frame
	void Update () {
		if (Target != null)
		{
			// Follows every frame. Only yaw is copied, so X and Z tilt stay as they are.
			transform.position = Target.position;
			if (TrackYRotation)
			{
				// Track the target's Y rotation.
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.eulerAngles.y, transform.eulerAngles.z);
			}
		}
	}
}
