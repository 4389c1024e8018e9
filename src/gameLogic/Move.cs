using UnityEngine;

public class Move : MonoBehaviour {
	public float speed = 10;
	public Vector3 MoveVector = new Vector3(0,0,1);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(MoveVector * speed * Time.deltaTime);
	}
}
