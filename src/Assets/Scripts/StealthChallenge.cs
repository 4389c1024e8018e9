using UnityEngine;

//a stealth challenge: once one of its orcs fights, it is lost and they all fight
public class StealthChallenge : MonoBehaviour {
	public bool isTriggered;
	public Orc[] Orcs;

	public void StartFight () {
		isTriggered = true;
		for (int i = 0; i < Orcs.Length; i++) {
			if (Orcs[i] != null && Orcs[i].health > 0 && Orcs[i].isConscious) {
				Orcs[i].action = 2;
			}
		}
	}
}
