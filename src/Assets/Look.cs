/*
 * Turns its object by mouse: yaw accumulates without limit, pitch is clamped to -80..80 degrees,
 * and both apply over the starting rotation; nothing moves while time is frozen or the parent PC1
 * locks looking.
 */
using UnityEngine;

public class Look : MonoBehaviour {
	public float SensX;
	public float SensY;
	public int Inversion = 1;
	public float RotationY;
	public Quaternion OriginalRotation;
	float RotationX;
	float MinY = -80f;
	float MaxY = 80f;
	PC1 pcscr;

	void Start () {
		OriginalRotation = transform.localRotation;
		pcscr = GetComponentInParent<PC1>();
	}

	void Update () {
		//no looking while paused or while the player locks it (loading, death, special camera)
		if (Time.timeScale == 0 || (pcscr != null && pcscr.lockVerticalLooking)) {
			return;
		}
		RotationX += Input.GetAxis("Mouse X") * SensX;
		RotationY += Input.GetAxis("Mouse Y") * SensY * Inversion;
		RotationY = PC1.ClampAngle(RotationY, MinY, MaxY);
		// Yaw is applied before pitch, so the pitch tilts about the already-turned side axis.
		transform.localRotation = OriginalRotation * Quaternion.AngleAxis(RotationX, Vector3.up) * Quaternion.AngleAxis(-RotationY, Vector3.right);
	}
}
