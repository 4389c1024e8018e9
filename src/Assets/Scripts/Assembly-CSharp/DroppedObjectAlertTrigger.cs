/*
 * When a collider named Plant enters this trigger, enemies within radius of AlertZone receive a
 * sound at AlertSpot. A ten-second delay, counted down in Update, then blocks repeats.
 */
using UnityEngine;

public class DroppedObjectAlertTrigger : MonoBehaviour
{
	public Transform AlertSpot;

	public Transform AlertZone;

	public float radius = 30f;

	private float delay;

	private PC1 pcscr;

	private LayerMask EnemyMask;

	public GameObject navTemp;

	private void Start()
	{
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
		EnemyMask = pcscr.EnemyMask;
		navTemp = pcscr.navTemp;
	}

	private void Update()
	{
		if (delay > 0f)
		{
			delay -= 1f * Time.deltaTime;
			if (delay < 0f)
			{
				delay = 0f;
			}
		}
	}

	private void OnTriggerEnter(Collider hit)
	{
		if (delay <= 0f && hit.name == "Plant")
		{
			MakeSound(AlertZone, radius);
			delay = 10f;
		}
	}

	public void MakeSound(Transform place, float radius)
	{
		Collider[] hits = Physics.OverlapSphere(place.position, radius, EnemyMask);
		// A single sound node is placed at this trigger's position and shared by all alerted
		// enemies.
		GameObject soundNode = Instantiate(navTemp, transform.position, Quaternion.identity) as GameObject;
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].transform.root.gameObject.GetComponent<Enemy>() == null)
			{
				continue;
			}
			Enemy enemy = hits[i].transform.root.gameObject.GetComponent<Enemy>();
			// Enemies that have not yet heard a sound react sooner when nearer: under 20 units
			// after 0.05 to 0.2 s, from 20 to 40 units after 0.2 to 0.5 s, and beyond that after
			// 2.5 to 5.5 s. All others use 0.5 s.
			float reactionDelay = 0.5f;
			if (!enemy.soundHeard)
			{
				if (enemy.distance < 20f)
				{
					reactionDelay = Random.Range(0.05f, 0.2f);
				}
				else if (enemy.distance >= 20f && enemy.distance < 40f)
				{
					reactionDelay = Random.Range(0.2f, 0.5f);
				}
				else if (enemy.distance >= 40f)
				{
					reactionDelay = Random.Range(2.5f, 5.5f);
				}
			}
			enemy.DetectSound(AlertSpot.position, soundNode, reactionDelay);
		}
	}
}
