/*
 * Plays a scripted guard encounter from two fixed spots in Places: each public method emits a
 * noise through the player's PC1.MakeNoise, and the fire methods also cast a ray along that spot's
 * forward axis to draw a tracer and spawn impact effects. Start must run first, because every
 * method uses the PC1 reference it caches. Places and Sounds each need at least two entries.
 * FinishScene hands the camera back and destroys the whole hierarchy this object sits in.
 */
using UnityEngine;

public class EndScene : MonoBehaviour {
	
	Transform Player;
	public Transform[] Places;
	PC1 pcscr;
	public AudioClip[] Sounds;
	public LayerMask MostThingsMask;
	public GameObject HitEffect;
	public GameObject HitRing;
	public GameObject EnemyLine;
	
	void Start () {
		Player = GameObject.Find("Player").transform;
		pcscr = Player.gameObject.GetComponent<PC1>();
	}
	
	public void GuardDeathSound1 (){
		pcscr.MakeNoise(Places[0].position, false, .3f, Sounds[1], false);
	}
	
	public void GuardDeathSound2 (){
		pcscr.MakeNoise(Places[1].position, false, .3f, Sounds[1], false);
	}
	

	
	public void GuardFire1(){
		GuardFire(Places[0]);
	}
	
	public void GuardFire2(){
		GuardFire(Places[1]);
	}
	
	void GuardFire(Transform barrel){
		
		pcscr.MakeNoise(barrel.position, true, 0.4f, Sounds[0], false);
		
		RaycastHit hit;
		float distance = 10;
		// Only a hit within 1000 units on MostThingsMask draws the tracer and the impacts; a miss
		// leaves just the sound.
		if (Physics.Raycast(barrel.position, barrel.forward, out hit, 1000, MostThingsMask)){
			
			GameObject efab = Instantiate(EnemyLine, barrel.position, barrel.rotation) as GameObject;
			efab.GetComponent<LineRenderer>().SetPosition(0, barrel.position);
			efab.GetComponent<LineRenderer>().SetPosition(1, hit.point);
			SpawnHitEffect(hit.point, hit.normal, 5, true, barrel.position);
			
		distance = hit.distance;
		

		}
	}
	
	void SpawnHitEffect(Vector3 hitPoint, Vector3 hitRot, int offShoots, bool ring, Vector3 Barrel){
		
		
		
		if (ring){
		GameObject hit = Instantiate(HitRing, hitPoint, Quaternion.identity) as GameObject;
		
		hit.transform.LookAt(Barrel);
		// After LookAt the ring faces the barrel, so moving 0.1 along its forward lifts it off the
		// surface toward the shooter.
		hit.transform.Translate(hit.transform.forward * .1f, Space.World);
		}
		
		for (int i = 0; i < offShoots; i++){
		
		
		
		GameObject hit = Instantiate(HitEffect, hitPoint, Quaternion.identity) as GameObject;
		
		hit.transform.LookAt(Barrel);
			
			// Random.Range gets ints here, so each spark tilts by a whole-degree offset from -30
			// to 29 on x and y.
			float x = Random.Range(-30,30);
			
			float y = Random.Range(-30,30);
		
		hit.transform.Rotate(new Vector3(x,y,0));
		
		}
		
	}
	
	
	public void FinishScene(){
		
		pcscr.EndSpecialCam();
		Destroy(transform.root.gameObject);
		
	}
}
