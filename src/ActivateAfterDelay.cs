using UnityEngine;

//activates Target once Delay seconds have passed, then goes away
public class ActivateAfterDelay : MonoBehaviour {
	public float Delay;
	public GameObject Target;

	void Update () {
		// Delay is used up in place; a value of zero or less fires on the first frame.
		Delay -= Time.deltaTime;
		if (Delay <= 0) {
			Target.SetActive(true);
			Destroy(gameObject);
		}
	}
}
