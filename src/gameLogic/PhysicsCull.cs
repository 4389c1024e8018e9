/*
 * Detaches child rigidbodies into free physics, records their start positions, and lets Cull hide
 * bodies still near their start while UnCull brings them back.
 */
using UnityEngine;

public class PhysicsCull : MonoBehaviour {


	public bool CullAtStart = true;
	
	public bool CanCull;
	public Rigidbody[] phys;
	public Vector3[] startPos;
	public bool isCulled;

	// Use this for initialization
	void Start () {
			
			phys = transform.GetComponentsInChildren<Rigidbody>();
			ActivatePhysics();
			
			if (CanCull){
				RecordStartPos();
			}
			
			if (CanCull && CullAtStart){
				Cull();
			}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void ActivatePhysics(){
		for (int i = 0; i < phys.Length; i++){
			// Unparenting means the bodies no longer move with this object.
			phys[i].transform.parent = null;
			phys[i].isKinematic = false;
			phys[i].Sleep();
		}
		
	}
	
	void RecordStartPos(){
		startPos = new Vector3[phys.Length];
		for (int i = 0; i < phys.Length; i++){
			if (phys[i] != null){
				startPos[i] = phys[i].transform.position;
			}
		}
		
	}
	
	public void Cull(){
		
		for (int i = 0; i < phys.Length; i++){
			if (phys[i] != null){
				float dist = Vector3.Distance(startPos[i], phys[i].position);
				// Only bodies within 5 units of their start are hidden: one moved 3 is culled, one
				// knocked 7 away stays active.
				if (dist < 5){
					phys[i].gameObject.SetActive(false);
				}
			}
		}
		
	}
	
	public void UnCull(){
		for (int i = 0; i < phys.Length; i++){
			if (phys[i] != null){
				phys[i].gameObject.SetActive(true);
				phys[i].Sleep();
			}
		}
		
	}

}
