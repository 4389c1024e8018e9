/*
 * Applies powered melee hits from a trigger collider on the player. OnTriggerEnter handles type 2
 * (spike) and OnTriggerStay handles type 1 (kick), and each acts only while isKickPowered is set.
 * Each picks damage and force from the struck collider's tag or name, calls Enemy.GetHit on the
 * root object, and plays a sound through the PC1 that Start fetches from the root. The kick clears
 * isKickPowered after one contact. The spike clears it only once hitHead is true.
 */
using UnityEngine;

public class Melee : MonoBehaviour {
	
	public bool isKickPowered;
	public int meleeType=1;
	public bool hitHead;
	public bool firstHit;
	
	PC1 pcscr;
	// Use this for initialization
	void Start () {
		// pcscr must be found here before any trigger fires, because every branch below plays
		// sound through it.
		pcscr= transform.root.GetComponent<PC1>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider hit) {
		if(isKickPowered&&meleeType==2){ // spike
			float damage=15;
			float force=30f;
			Vector3 colPoint;
			colPoint=hit.GetComponent<Collider>().ClosestPointOnBounds(transform.position);
			if(hit.GetComponent<Rigidbody>()!=null){
				hit.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward*200f,colPoint);
			}
			if(hit.transform.root.gameObject.GetComponent<Enemy>()){
		
				// A knockout needs the Knockout tag and a PCAngle above 120. Force becomes 30×100
				// = 3000, and a GridBug takes 4 damage instead of 15.
				if(hit.GetComponent<Collider>().gameObject.tag=="Knockout"&&hit.transform.root.gameObject.GetComponent<Enemy>().PCAngle>120){
					if(hit.transform.root.gameObject.GetComponent<GridBug>()!=null){
						damage=4;
					}
					// knock out
					hit.transform.root.gameObject.GetComponent<Enemy>().GetHit(damage,force*100f,false,hit.GetComponent<Collider>(),colPoint,transform.forward,100,Enemy.DamageType.PLAYER);
					hitHead=true;
					pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[6]);
				}
				else if(hit.GetComponent<Collider>().gameObject.tag=="Head"&&!firstHit){
					// A head spike deals double: 30 damage and 60 force. Like the push below, it
					// only lands before firstHit is set.
					hit.transform.root.gameObject.GetComponent<Enemy>().GetHit(damage*2f,force*2f,false,hit.GetComponent<Collider>(),colPoint,transform.forward,100,Enemy.DamageType.PLAYER);
					pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[6]);
				}
				else if(!firstHit){
					// push
					hit.transform.root.gameObject.GetComponent<Enemy>().GetHit(damage,force,false,hit.GetComponent<Collider>(),colPoint,transform.forward,100,Enemy.DamageType.PLAYER);
					pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[6]);
				}
			}
			else if(hit.GetComponent<Collider>().gameObject.layer==22){
				pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[6]);
				
			}
			else{
				pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[3]);
				
			}
			// firstHit is set on any contact, including walls, so later head and push hits deal
			// nothing. A knockout can still land afterwards.
			firstHit=true;
			if(hitHead==true){
				isKickPowered=false;
			}
			
		}
	}
	void OnTriggerStay(Collider hit) {
		if(isKickPowered&&meleeType==1){
			float damage=20;
			float force=30f;
			Vector3 colPoint;
			colPoint=hit.GetComponent<Collider>().ClosestPointOnBounds(transform.position);
			if(hit.GetComponent<Rigidbody>()!=null){
				hit.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward*2500f,colPoint);
			}
			if(hit.transform.root.gameObject.GetComponent<Enemy>()){
				if(hit.gameObject.tag=="Shield"){
					
					
					
				}
				else if(hit.GetComponent<Collider>().gameObject.name=="HelmetCol"){
					// The helmet hit sets helmetHealth to 1 before the half-strength hit: 10
					// damage and 15 force.
					if(hit.transform.root.gameObject.GetComponent<Guard>()!=null){
						hit.transform.root.gameObject.GetComponent<Guard>().helmetHealth=1;
					}
					
					hit.transform.root.gameObject.GetComponent<Enemy>().GetHit(damage*.5f,force*.5f,true,hit.GetComponent<Collider>(),colPoint,transform.forward,250,Enemy.DamageType.KICK);
					pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[6]);
				}
				else if(hit.GetComponent<Collider>().gameObject.tag=="Head"){
					Guard guardScr;
					if(hit.transform.root.gameObject.GetComponent<Guard>()!=null){
						guardScr=hit.transform.root.gameObject.GetComponent<Guard>();
						// This compares the tripled damage, 60, with the guard's health before
						// GetHit applies it.
						if(damage*3>guardScr.health){
							pcscr.GainAchievement("KickAchieve");
						}
						
					}
					// stun and push
					hit.transform.root.gameObject.GetComponent<Enemy>().GetHit(damage*3f,force*3,true,hit.GetComponent<Collider>(),colPoint,transform.forward,250,Enemy.DamageType.KICK);
					pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[6]);
				}
				else{ // LEG
					// stun and push
					hit.transform.root.gameObject.GetComponent<Enemy>().GetHit(damage,force,true,hit.GetComponent<Collider>(),colPoint,transform.forward,250,Enemy.DamageType.KICK);
					pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[6]);
				}
				
				isKickPowered=false;
			}
			
			else if(hit.GetComponent<Collider>().transform.root.gameObject.name=="Vent Cover"){
				// destroy vent
				pcscr.GainAchievement("DieHardAchieve");
				pcscr.DestroyVent(hit.GetComponent<Collider>().transform.root.gameObject,pcscr.aimNode.forward);
				
				
				
			}
			
			else if(hit.GetComponent<Collider>().gameObject.layer==22){
				pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[6]);
				
			}
			else{
				pcscr.MakeNoise(pcscr.transform.position,false,1f,pcscr.sounds[3]);
				
			}
			// Clearing the flag here, after any collider, means one powered kick resolves against
			// exactly one contact.
			isKickPowered=false;
		}
	}
}
