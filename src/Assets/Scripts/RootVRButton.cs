using UnityEngine;

//a VR menu button, pressed by shooting it: runs the menu action named Function (TypeLetter gets Letter)
public class RootVRButton : MonoBehaviour {
	public VRMenu Menu;
	public string Function;
	public string Letter;

	public void MainFunction () {
		if (Function == "TypeLetter") {
			Menu.TypeLetter(Letter);
		} else {
			typeof(VRMenu).GetMethod(Function).Invoke(Menu, null);
		}
	}
}
