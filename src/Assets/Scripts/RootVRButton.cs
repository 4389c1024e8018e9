using UnityEngine;
using UnityEngine.Events;

//a VR menu button, pressed by shooting it: runs the menu action wired to it
public class RootVRButton : MonoBehaviour {
	public UnityEvent OnPress = new UnityEvent();

	public void MainFunction () {
		OnPress.Invoke();
	}
}
