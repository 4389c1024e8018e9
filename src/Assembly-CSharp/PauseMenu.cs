/*
 * A static pause flag that scripts share without any instance.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {
	public static bool pause1;
}
