/*
 * Either damages the player or teleports them to Destination while something is in this trigger;
 * enter and stay run the same logic, so it repeats each physics step while the overlap lasts.
 */
using UnityEngine;

public class KillPlane : MonoBehaviour 
{
	PC1 pc;


	public Transform Destination;
	public Transform Destination2;
	 public bool ChangeRenderOnTeleport;
	public CullRender rendscr;
	public bool Teleport = true;

	// Use this for initialization
	void Start() 
	{
		pc = GameObject.Find("Player").GetComponent<PC1>();
	}

	void OnTriggerEnter()
	{
		if (!Teleport){
			pc.GetHit(200, 2);
			
		}
		else if (Destination != null){
			// Optionally has the linked CullRender update culling before the move.
			if (ChangeRenderOnTeleport && rendscr != null){
				rendscr.RemoteCull();
			}
			
			pc.transform.position = Destination.position;
			// Takes only Destination's yaw; the player's pitch and roll are kept.
			pc.transform.eulerAngles = new Vector3(pc.transform.eulerAngles.x, Destination.transform.eulerAngles.y, pc.transform.eulerAngles.z);
		}
	}
	
	void OnTriggerStay()
	{	
		if (!Teleport){
			pc.GetHit(200, 2);
			
		}
		
		else if (Destination != null){
			
			if (ChangeRenderOnTeleport && rendscr != null){
				rendscr.RemoteCull();
			}
			
			pc.transform.position = Destination.position;
			pc.transform.eulerAngles = new Vector3(pc.transform.eulerAngles.x, Destination.transform.eulerAngles.y, pc.transform.eulerAngles.z);
		}
		}
	
	
	
	
}
