using UnityEngine;

//plans a patrol: the navigation nodes in a random order
public class Navigate : MonoBehaviour {
	public Transform[] Nodes = new Transform[0];
	public Transform[] routePlan;
	public int planLength;

	public void SetRoute () {
		routePlan = (Transform[])Nodes.Clone();
		for (int i = routePlan.Length - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			Transform temp = routePlan[i];
			routePlan[i] = routePlan[j];
			routePlan[j] = temp;
		}
		planLength = routePlan.Length;
	}
}
