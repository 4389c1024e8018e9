/*
 * Fades the alpha of a material and, once it is fully faded out, ends the player's opening
 * sequence and restores the HUD. Start disables the component, so Update runs only after something
 * re-enables it and sets fadingOut.
 */
using UnityEngine;

public class FadeOutMaterial : MonoBehaviour {

	
	float alpha = 1;
	public bool fadingOut;
	public bool fadingIn = true;
	
	float delay = 1;
	
	public Material partSyst;
	PC1 pcscr;
	
	void Start() {
		partSyst.color = new Color(partSyst.color.r, partSyst.color.g, partSyst.color.b, alpha);
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
		gameObject.GetComponent<FadeOutMaterial>().enabled = false;
	}
	
	void Update() {
		
		if (fadingIn){
			if (alpha < 1){
				alpha += 400 / 255f * Time.deltaTime;
				if (alpha > 1) {
					alpha = 1;
					fadingIn = false;
				}
				Color emitColor = new Color (partSyst.color.r, partSyst.color.g, partSyst.color.b, alpha);
				partSyst.color = emitColor;
				
			}
		}
		if (fadingOut){
			if (alpha > 0){
				// At 0.5 per second a fade from alpha 1 takes two seconds, followed by the
				// one-second delay below.
				alpha -= .5f*Time.deltaTime;
				if (alpha < 0){
					alpha = 0;
					Color emitColor = new Color (partSyst.color.r, partSyst.color.g, partSyst.color.b, alpha);
					partSyst.color = emitColor;
				
				}
				else {
					Color emitColor = new Color (partSyst.color.r, partSyst.color.g, partSyst.color.b, alpha);
					partSyst.color = emitColor;
				}
			}
			
			else {
				delay -= 1*Time.deltaTime;
				if (delay <= 0){
					pcscr.OpeningSequence = false;
					pcscr.EnableHUD();
					Destroy(gameObject);
				}
			}
			
		}
	}
}
