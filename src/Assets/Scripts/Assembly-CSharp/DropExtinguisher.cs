/*
 * On any trigger contact, activates Target and destroys this object.
 */
using UnityEngine;

public class DropExtinguisher : MonoBehaviour
{
	public GameObject Target;

	private void Start()
	{
	}

	private void OnTriggerEnter()
	{
		Target.SetActive(true);
		Destroy(gameObject);
	}
}
