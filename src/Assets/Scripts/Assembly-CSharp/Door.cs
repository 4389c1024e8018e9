/*
 * Runs a sliding door made of a main Door and child Door parts that share one state and one travel
 * range. Start records each part's current position as min, derives max from the inspector range,
 * and has the main door copy its direction and range to every part. Use, trigger contacts and the
 * auto-close countdown set isOpening, isClosing and isOpen across the group. Update then moves
 * each part until it passes max or min. Lock, Unlock and the FightToOpen check (which unlocks once
 * the linked enemies are dead) change the locked flag and material for the whole group.
 */
using UnityEngine;

public class Door : MonoBehaviour
{

	public bool isOpening;

	public bool isClosing;

	public bool isOpen;

	/// <summary>
	/// Seconds left before an open door starts closing by itself; it is reset to openTime on every
	/// frame the door is not open, so each opening gets a full countdown.
	/// </summary>
	private float closeTimer = 5f;

	public float max = 3.5f;

	private bool paused;

	public float closeSpeed = 5f;

	/// <summary>
	/// Seconds an open door stays open; Start lowers it to 4 when the root object is named Vent
	/// Cover.
	/// </summary>
	private float openTime = 6f;

	public bool inaccessible;

	public bool isLocked;

	public int lockType;

	public bool wasLocked;

	public float min;

	/// <summary>
	/// Number of group entries that the state-copying loops visit; it must not exceed the number of
	/// Door components under mainDoor, or those loops index past the array.
	/// </summary>
	public int parts = 2;

	public Transform door;

	public GameObject mainDoor;

	private Door[] doorParts;

	private PC1 playerScr;

	public bool onTheSide;

	public bool oneSide;

	public bool sideUnlocked;

	public Material UnlockedMat;

	public Material LockedMat;

	private bool isVent;

	public bool FightToOpen;

	public Warden KillToOpen1;

	public Orc KillToOpen2;

	public bool CeilingVent;

	public Renderer DoorRend;

	public string OpenDirection = "Up";

	private void Start()
	{
		doorParts = mainDoor.GetComponentsInChildren<Door>();
		// The travel distance is read from the inspector min and max before min is replaced by the
		// door's current position. Example: min 0, max 3.5 and the door at y 10 give min 10 and
		// max 13.5; with Left and local x 2, max becomes -1.5.
		float range = max - min;
		if (OpenDirection == "Up")
		{
			min = door.transform.position.y;
		}
		else if (OpenDirection == "Right" || OpenDirection == "Left")
		{
			min = door.transform.localPosition.x;
		}
		if (OpenDirection != "Left")
		{
			max = min + range;
		}
		else
		{
			max = min - range;
		}
		playerScr = GameObject.Find("Player").GetComponent<PC1>();
		if (transform.root.gameObject.name == "Vent Cover")
		{
			isVent = true;
			openTime = 4f;
		}
		// GetComponentsInChildren includes this object, so the main door also takes part in this
		// loop and every part ends up with the same range.
		if (mainDoor == gameObject)
		{
			foreach (Door part in transform.GetComponentsInChildren<Door>())
			{
				part.OpenDirection = OpenDirection;
				part.min = min;
				part.max = max;
			}
		}
		if (DoorRend == null && gameObject.GetComponent<Renderer>() != null)
		{
			DoorRend = gameObject.GetComponent<Renderer>();
		}
	}

	private void Update()
	{
		if (DoorRend != null && wasLocked && !isLocked && DoorRend.material != UnlockedMat)
		{
			DoorRend.material = UnlockedMat;
		}
		if (!isOpen)
		{
			closeTimer = openTime;
		}
		if (isOpening)
		{
			if (!paused)
			{
				if (OpenDirection == "Up")
				{
					door.Translate(Vector3.up * closeSpeed * Time.deltaTime);
				}
				else if (OpenDirection == "Right")
				{
					door.Translate(mainDoor.transform.right * closeSpeed * Time.deltaTime);
				}
				else if (OpenDirection == "Left")
				{
					door.Translate(mainDoor.transform.right * -1f * closeSpeed * Time.deltaTime);
				}
				// Reaching max on one part marks the whole group open. Up compares world y, while
				// Left and Right compare local x, which matches how Start recorded min.
				if ((OpenDirection == "Up" && door.position.y >= max) || (OpenDirection == "Right" && door.localPosition.x >= max) || (OpenDirection == "Left" && door.localPosition.x <= max))
				{
					mainDoor.GetComponent<Door>().isOpen = true;
					mainDoor.GetComponent<Door>().isOpening = true;
					for (int i = 0; i < parts; i++)
					{
						doorParts[i].isOpen = true;
						doorParts[i].isOpening = false;
					}
					isOpen = true;
					isOpening = false;
				}
			}
		}
		else if (isClosing)
		{
			if (!paused)
			{
				if (OpenDirection == "Up")
				{
					door.Translate(Vector3.up * -closeSpeed * Time.deltaTime);
				}
				else if (OpenDirection == "Right")
				{
					door.Translate(mainDoor.transform.right * -closeSpeed * Time.deltaTime);
				}
				else if (OpenDirection == "Left")
				{
					door.Translate(mainDoor.transform.right * 1f * closeSpeed * Time.deltaTime);
				}
				// Reaching min ends closing for the whole group and leaves it idle and shut.
				if ((OpenDirection == "Up" && door.position.y <= min) || (OpenDirection == "Right" && door.localPosition.x <= min) || (OpenDirection == "Left" && door.localPosition.x >= min))
				{
					mainDoor.GetComponent<Door>().isOpen = false;
					mainDoor.GetComponent<Door>().isClosing = false;
					for (int i = 0; i < parts; i++)
					{
						doorParts[i].isOpen = false;
						doorParts[i].isClosing = false;
					}
					isOpen = false;
					isClosing = false;
				}
			}
		}
		else if (isOpen)
		{
			// Auto-close: with the default openTime of 6, a door left open starts closing six
			// seconds later and plays its closing sound.
			closeTimer -= 1f * Time.deltaTime;
			if (closeTimer <= 0f)
			{
				if (!isVent)
				{
					playerScr.MakeNoise(transform.position, true, 0.4f, playerScr.sounds[7]);
				}
				else
				{
					playerScr.MakeNoise(transform.position, true, 0.4f, playerScr.sounds[9]);
				}
				closeTimer = openTime;
				mainDoor.GetComponent<Door>().isOpen = false;
				mainDoor.GetComponent<Door>().isClosing = true;
				for (int i = 0; i < parts; i++)
				{
					doorParts[i].isOpen = false;
					doorParts[i].isClosing = true;
				}
				isOpen = false;
				isClosing = true;
			}
		}
		// Unlocks when neither enemy is assigned, or when every assigned enemy has health at or
		// below zero. Unlock clears FightToOpen on the parts, which ends this check.
		if (!FightToOpen)
		{
			return;
		}
		if (KillToOpen1 == null && KillToOpen2 == null)
		{
			Unlock();
		}
		else if (KillToOpen1 != null || KillToOpen2 != null)
		{
			if (KillToOpen2 == null && KillToOpen1.health <= 0f)
			{
				Unlock();
			}
			else if (KillToOpen2 != null)
			{
				if (KillToOpen1 == null && KillToOpen2.health <= 0f)
				{
					Unlock();
				}
				else if (KillToOpen1 != null && KillToOpen2 != null && KillToOpen1.health <= 0f && KillToOpen2.health <= 0f)
				{
					Unlock();
				}
			}
		}
	}

	/// <summary>
	/// Any collider entering while the door is closing turns the whole group back to opening.
	/// </summary>
	private void OnTriggerEnter()
	{
		if (!isClosing)
		{
			return;
		}
		Door[] doors = mainDoor.GetComponentsInChildren<Door>();
		mainDoor.GetComponent<Door>().isOpening = true;
		mainDoor.GetComponent<Door>().isClosing = false;
		for (int i = 0; i < parts; i++)
		{
			doors[i].isOpening = true;
			doors[i].isClosing = false;
		}
	}

	/// <summary>
	/// Sets the locked flag on the main door and on the first parts entries, and swaps in LockedMat
	/// wherever one is set. DoorRend must be assigned wherever LockedMat is.
	/// </summary>
	public void Lock()
	{
		Door[] doors = mainDoor.GetComponentsInChildren<Door>();
		mainDoor.GetComponent<Door>().isLocked = true;
		mainDoor.GetComponent<Door>().lockType = 8;
		if (LockedMat != null)
		{
			DoorRend.material = LockedMat;
		}
		for (int i = 0; i < parts; i++)
		{
			doors[i].isLocked = true;
			doors[i].lockType = 8;
			if (doors[i].LockedMat != null)
			{
				doors[i].DoorRend.material = doors[i].LockedMat;
			}
		}
	}

	/// <summary>
	/// Mirrors Lock, and also clears FightToOpen on each visited part.
	/// </summary>
	public void Unlock()
	{
		Door[] doors = mainDoor.GetComponentsInChildren<Door>();
		mainDoor.GetComponent<Door>().isLocked = false;
		if (UnlockedMat != null)
		{
			DoorRend.material = UnlockedMat;
		}
		for (int i = 0; i < parts; i++)
		{
			doors[i].isLocked = false;
			doors[i].FightToOpen = false;
			if (doors[i].UnlockedMat != null)
			{
				doors[i].DoorRend.material = doors[i].UnlockedMat;
			}
		}
	}

	/// <summary>
	/// A one-sided door is first marked usable when the player is on its side. That happens before
	/// the state checks below, so the same call can already open it. Otherwise the call toggles the
	/// door: a closed, idle door starts opening, an opening door reverses to closing, and an open
	/// door starts closing.
	/// </summary>
	public void Use()
	{
		if (CeilingVent)
		{
			playerScr.DestroyVent(transform.root.gameObject, playerScr.aimNode.forward);
			return;
		}
		Door[] doors = mainDoor.GetComponentsInChildren<Door>();
		if (oneSide && !sideUnlocked)
		{
			if (onTheSide)
			{
				sideUnlocked = true;
				mainDoor.GetComponent<Door>().sideUnlocked = true;
				for (int i = 0; i < parts; i++)
				{
					doors[i].sideUnlocked = true;
				}
				playerScr.makeWords(5f, 3);
			}
			else if (!sideUnlocked)
			{
				playerScr.makeWords(5f, 6);
			}
		}
		// The door is still barred from this side and is closed, so a sound plays at the player's
		// position.
		if (oneSide && !sideUnlocked && !isOpen && !isOpening)
		{
			playerScr.MakeNoise(playerScr.transform.position, false, 0.5f, playerScr.sounds[31]);
		}
		if (!isOpen && !isOpening)
		{
			if (!oneSide || (oneSide && sideUnlocked))
			{
				mainDoor.GetComponent<Door>().isOpening = true;
				mainDoor.GetComponent<Door>().isClosing = false;
				if (!isVent)
				{
					playerScr.MakeNoise(transform.position, true, 0.5f, playerScr.sounds[8]);
				}
				else
				{
					playerScr.MakeNoise(transform.position, true, 0.4f, playerScr.sounds[9]);
				}
				for (int j = 0; j < doors.Length - 1; j++)
				{
					doors[j].isOpening = true;
					doors[j].isClosing = false;
				}
			}
		}
		else if (!isOpen && isOpening)
		{
			mainDoor.GetComponent<Door>().isOpening = false;
			mainDoor.GetComponent<Door>().isClosing = true;
			if (!isVent)
			{
				playerScr.MakeNoise(transform.position, true, 0.4f, playerScr.sounds[7]);
			}
			else
			{
				playerScr.MakeNoise(transform.position, true, 0.4f, playerScr.sounds[9]);
			}
			for (int k = 0; k < parts; k++)
			{
				doors[k].isOpening = false;
				doors[k].isClosing = true;
			}
		}
		else if (isOpen)
		{
			mainDoor.GetComponent<Door>().isOpening = false;
			mainDoor.GetComponent<Door>().isClosing = true;
			mainDoor.GetComponent<Door>().isOpen = false;
			if (!isVent)
			{
				playerScr.MakeNoise(transform.position, true, 0.4f, playerScr.sounds[7]);
			}
			else
			{
				playerScr.MakeNoise(transform.position, true, 0.4f, playerScr.sounds[9]);
			}
			for (int l = 0; l < parts; l++)
			{
				doors[l].isOpening = false;
				doors[l].isClosing = true;
				doors[l].isOpen = false;
			}
		}
	}

	/// <summary>
	/// DoorTrigger calls this as the player enters or leaves the side volume; the flag is copied to
	/// every part in the group.
	/// </summary>
	public void OnTheSide(bool isTrue)
	{
		onTheSide = isTrue;
		Door[] doors = mainDoor.GetComponentsInChildren<Door>();
		mainDoor.GetComponent<Door>().onTheSide = isTrue;
		for (int i = 0; i < parts; i++)
		{
			doors[i].onTheSide = isTrue;
		}
	}
}
