/*
 * Fades the start color alpha of its particle systems in, holds it for lifeTime seconds, then
 * fades it out and destroys the object after a short delay.
 */
using UnityEngine;

public class FadeOutParticle : MonoBehaviour {

	public float lifeTime =2;
	/// <summary>
	/// Alpha runs on a 0–255 scale and is divided by 255 when written, so a fade in at 400 per
	/// second reaches full in about 0.64 seconds.
	/// </summary>
	float alpha = 0;
	public bool fadingOut;
	public bool fadingIn = true;
	public ParticleSystem[] partSyst;
	public AudioSource soundSource;
	
	float delay = 1;
	
	void Start() {
		
		
	}
	
	void Update() {
		
		if (fadingIn){
			if (alpha < 255){
				alpha += 400 * Time.deltaTime;
				if (alpha > 255) {
					alpha = 255;
					fadingIn = false;
				}
				for (int i = 0; i < partSyst.Length; i++){
					Color emitColor = new Color (partSyst[i].startColor.r, partSyst[i].startColor.g, partSyst[i].startColor.b, alpha / 255);
					partSyst[i].startColor = emitColor;
				}
			}
		}
		if (fadingOut){
			if (alpha > 0){
				alpha -= 255*Time.deltaTime;
				if (alpha < 0){
					alpha = 0;
					for (int i = 0; i < partSyst.Length; i++){
						Color emitColor = new Color (partSyst[i].startColor.r, partSyst[i].startColor.g, partSyst[i].startColor.b, alpha / 255);
						partSyst[i].startColor = emitColor;
					}
				
				}
				for (int i = 0; i < partSyst.Length; i++){
						Color emitColor = new Color (partSyst[i].startColor.r, partSyst[i].startColor.g, partSyst[i].startColor.b, alpha / 255);
						partSyst[i].startColor = emitColor;
					}
				
			}
			else {
				delay -= 1*Time.deltaTime;
				if (delay <= 0){
					Destroy(gameObject);
				}
			}
			
		}
		
		lifeTime -= 1*Time.deltaTime;
		// Once lifeTime (2 by default) runs out, fading out at 255 per second takes one second,
		// and delay adds one more before Destroy.
		if (lifeTime <= 0 && !fadingOut){
			fadingIn = false;
			fadingOut = true;
		}
	}
}
