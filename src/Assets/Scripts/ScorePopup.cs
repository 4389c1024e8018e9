using UnityEngine;
using UnityEngine.UI;

//a score popup: the texts that show the points
public class ScorePopup : MonoBehaviour {
	public Text[] ScoreHolders;
}
