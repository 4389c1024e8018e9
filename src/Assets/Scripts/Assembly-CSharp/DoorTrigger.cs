/*
 * Reports the player entering or leaving this trigger volume to the Door on the root object, which
 * stores whether the player is on its side.
 */
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider hit)
	{
		Door door = transform.root.gameObject.GetComponent<Door>();
		if (hit.gameObject.GetComponent<PC1>() != null)
		{
			door.OnTheSide(true);
		}
	}

	private void OnTriggerExit(Collider hit)
	{
		Door door = transform.root.gameObject.GetComponent<Door>();
		if (hit.gameObject.GetComponent<PC1>() != null)
		{
			door.OnTheSide(false);
		}
	}
}
