using UnityEngine;

//a place in the enemies' formation, linked to its neighbours
public class EnemyNode : MonoBehaviour {
	public string Side = "Center";
	public int NodeID;
	public EnemyNode InNeighbor;
	public EnemyNode OutNeighbor;
	public Transform InNode;
	public Transform OutNode;
	public Enemy CurrEnemy;
	/// <summary>
	/// Claimed when an enemy starts running here, not on its arrival.
	/// </summary>
	public bool IsOccupied;
	public bool InPosition;
	public bool WantsToSwitch;
}
