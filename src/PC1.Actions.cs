/*
 * Handles the player's direct actions: hitscan shots with the pistol and a 14-pellet spread gun,
 * spark and ricochet effects, using doors, elevators and guard keys, grabbing and releasing
 * physics objects, alerting nearby enemies by sound, spawning one-shot sound objects, and leaving
 * the pause menu. Carrying is a three-step cycle over shared fields: Pickup sets carriedObject,
 * isCarrying, isBody, isCarriedHeavy and, for bodies, carryPoint1 and carryPoint2; Carry moves the
 * held object; Throw or DropItem release it, reset layers and clear carriedObject. Ammo is tracked
 * per weapon slot in clip and ammo, both indexed by weapon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Steamworks;
public partial class PC1 : MonoBehaviour
{

	/// <summary>
	/// Single hitscan shot of 10 damage and 5 impact, doubled to 20 and 10 on a "Head" collider.
	/// The clip always loses a round, while the reserve ammo count only drops while it is above
	/// zero, so it never goes below zero.
	/// </summary>
	private void FirePistol()
	{
		if (canAttractEnemies) {
			MakeSound (transform, 40f);
		}
		float damage = 10f;
		float impact = 5f;
		RaycastHit hitInfo;
		// One ray up to 1000 units on GunMask; a miss still plays the animation and sound and
		// spends the round below.
		if (Physics.Raycast (aimNode.position, aimNode.forward, out hitInfo, 1000f, GunMask)) {
			GameObject shotLine = Instantiate (Line, aimNode.position, aimNode.rotation) as GameObject;
			shotLine.GetComponent<LineRenderer> ().SetPosition (0, muzzle [weapon].position);
			shotLine.GetComponent<LineRenderer> ().SetPosition (1, hitInfo.point);
			// A shield hit draws a ricochet line but does not stop the shot; force, damage and the
			// vent check below still apply to that collider.
			if (hitInfo.collider.gameObject.tag == "Shield") {
				BounceShot (hitInfo.point);
				MakeNoise (hitInfo.point, true, 0.5f, sounds [30], false);
			}
			if (hitInfo.rigidbody != null) {
				hitInfo.rigidbody.AddForceAtPosition (aimNode.forward * 800f, hitInfo.point);
			}
			// Enemies are found through the root object, so a hit on any child collider of an
			// enemy counts.
			if (hitInfo.transform.root.gameObject.GetComponent<Enemy> () != null) {
				if (hitInfo.collider.gameObject.tag == "Head") {
					hitInfo.transform.root.gameObject.GetComponent<Enemy> ().GetHit (damage * 2f, impact * 2f, false, hitInfo.collider, hitInfo.point, aimNode.forward, 200f, Enemy.DamageType.PLAYER);
					PlayerPrefs.SetInt ("Headshots", PlayerPrefs.GetInt ("Headshots") + 1);
				} else {
					hitInfo.transform.root.gameObject.GetComponent<Enemy> ().GetHit (damage, impact, false, hitInfo.collider, hitInfo.point, aimNode.forward, 200f, Enemy.DamageType.PLAYER);
				}
				// Re-evaluates the tracked enemy only when the one just hit is CurrentEnemy and
				// enemyCheckDelay is at most 0.1.
				if (hitInfo.transform.root.gameObject.GetComponent<Enemy> () == CurrentEnemy && enemyCheckDelay <= 0.1f) {
					UpdateCurrentEnemy ();
				}
			} else if (hitInfo.collider.transform.root.gameObject.name == "Vent Cover") {
				DestroyVent (hitInfo.collider.transform.root.gameObject, aimNode.forward);
			}
			// Pistol impacts get the ring plus six sparks, against one spark per pellet for the
			// spread gun.
			SpawnHitEffect (hitInfo.point, hitInfo.normal, 6, true);
		}
		// Integer Random.Range excludes its upper bound, so the roll is 1 to 4: a 4 plays
		// FirePistol1 and a 3 plays FirePistol2 (25% each), while 1 or 2 play FirePistol3 (50%).
		int animRoll = UnityEngine.Random.Range (1, 5);
		pcanim.GetComponent<Animation> ().Stop ();
		if (animRoll >= 4) {
			pcanim.GetComponent<Animation> ().Play ("FirePistol1");
		} else if (animRoll == 3) {
			pcanim.GetComponent<Animation> ().Play ("FirePistol2");
		} else if (animRoll <= 2) {
			pcanim.GetComponent<Animation> ().Play ("FirePistol3");
		}
		MakeNoise (aimNode.position, false, 0.2f, sounds [2], false);
		delay = 0.01f;
		clip [weapon]--;
		if (ammo [weapon] > 0) {
			ammo [weapon]--;
		}
	}

	/// <summary>
	/// Fires 14 pellets of 4 damage each (8 on a head) with a push of 450. The firing sound, the
	/// enemy alert and the ammo use all happen before any ray is cast.
	/// </summary>
	public void fireGun()
	{
		MakeNoise (aimNode.position, false, 0.4f, sounds [4], false);
		if (canAttractEnemies) {
			MakeSound (transform, 40f);
		}
		float force = 450f;
		float damage = 4f;
		float spread = 0.05f;
		if (ammo [weapon] > 0) {
			ammo [weapon]--;
		}
		clip [weapon]--;
		pcanim.GetComponent<Animation> ().Stop ();
		pcanim.GetComponent<Animation> ().CrossFade ("FireShotgun2", 0.01f);
		bool shieldSoundPlayed = false;
		bool hitEnemy = false;
		// Pellet 1 is forced straight down the aim line, so at least one pellet goes exactly where
		// the player aims.
		for (int i = 0; i < 14; i++) {
			RaycastHit hitInfo;
			// Offsets of up to ±0.05 on a local (x, y, 1) vector give roughly ±2.9 degrees of
			// spread on each axis.
			float x = UnityEngine.Random.Range (-spread, spread);
			float y = UnityEngine.Random.Range (-spread, spread);
			if (i == 1) {
				x = 0f;
				y = 0f;
			}
			Vector3 direction = aimNode.TransformDirection (x, y, 1f);
			if (Physics.Raycast (aimNode.position, direction, out hitInfo, 1000f, GunMask)) {
				SpawnHitEffect (hitInfo.point, hitInfo.normal, 1, false);
				GameObject shotLine = Instantiate (Line, aimNode.position, aimNode.rotation) as GameObject;
				shotLine.GetComponent<LineRenderer> ().SetPosition (0, muzzle [weapon].position);
				shotLine.GetComponent<LineRenderer> ().SetPosition (1, hitInfo.point);
				if (hitInfo.collider.gameObject.tag == "Shield") {
					BounceShot (hitInfo.point);
					// Any number of pellets can hit a shield, but the clang plays only once per
					// blast.
					if (!shieldSoundPlayed) {
						MakeNoise (hitInfo.point, true, 0.5f, sounds [30], false);
						shieldSoundPlayed = true;
					}
				} else {
					// Layer 10 hits restart the hit-marker timers; a layer 10 "Head" hit also
					// restarts the headshot marker.
					if (hitInfo.collider.gameObject.layer == 10) {
						aHitTimer = 1f;
						hitTickSize = 1f;
					}
					if (hitInfo.collider.gameObject.layer == 10 && hitInfo.collider.gameObject.tag == "Head") {
						HeadshotTimer = 1f;
						HeadshotSize = 1f;
					}
				}
				float pushForce = force;
				// Layer 22 rigidbodies get 1.5 times the push (675). Once an enemy has been hit
				// earlier in this blast, they get no push at all. hitEnemy is set further down, so
				// the current pellet's own enemy hit does not count yet.
				if (hitInfo.collider.gameObject.layer == 22) {
					pushForce *= 1.5f;
				}
				if (hitInfo.rigidbody != null && (hitInfo.collider.gameObject.layer != 22 || !hitEnemy)) {
					hitInfo.rigidbody.AddForceAtPosition (aimNode.forward * pushForce, hitInfo.point);
				}
				// fools needs at least 14 slots. Slots for pellets that miss keep whatever they
				// held before.
				fools [i] = hitInfo.collider.gameObject;
				if (hitInfo.transform.root.gameObject.GetComponent<Enemy> () != null) {
					hitEnemy = true;
					if (hitInfo.collider.gameObject.tag == "Head") {
						hitInfo.transform.root.gameObject.GetComponent<Enemy> ().GetHit (damage * 2f, 1f, true, hitInfo.collider, hitInfo.point, direction, force, Enemy.DamageType.PLAYER);
						PlayerPrefs.SetInt ("Headshots", PlayerPrefs.GetInt ("Headshots") + 1);
					} else {
						hitInfo.transform.root.gameObject.GetComponent<Enemy> ().GetHit (damage, 1f, true, hitInfo.collider, hitInfo.point, direction, force, Enemy.DamageType.PLAYER);
					}
					if (hitInfo.transform.root.gameObject.GetComponent<Enemy> () == CurrentEnemy && enemyCheckDelay <= 0.1f) {
						UpdateCurrentEnemy ();
					}
				} else if (hitInfo.collider.transform.root.gameObject.name == "Vent Cover") {
					DestroyVent (hitInfo.collider.transform.root.gameObject, direction);
				}
			}
		}
	}

	/// <summary>
	/// The ring is turned to face the aim node and moved 0.2 units toward it. Each spark also
	/// starts facing the aim node and is then turned by a random whole-number angle from -30 to 29
	/// degrees on x and on y.
	/// </summary>
	private void SpawnHitEffect(Vector3 hitPoint, Vector3 hitRot, int offShoots, bool ring)
	{
		if (ring) {
			GameObject ringEffect = Instantiate (HitRing, hitPoint, Quaternion.identity) as GameObject;
			ringEffect.transform.LookAt (aimNode);
			ringEffect.transform.Translate (ringEffect.transform.forward * 0.2f, Space.World);
		}
		for (int i = 0; i < offShoots; i++) {
			GameObject effect = Instantiate (HitEffect, hitPoint, Quaternion.identity) as GameObject;
			effect.transform.LookAt (aimNode);
			float x = UnityEngine.Random.Range (-30, 30);
			float y = UnityEngine.Random.Range (-30, 30);
			effect.transform.Rotate (new Vector3 (x, y, 0f));
		}
	}

	/// <summary>
	/// Unlike StartMusic, this assigns the clip but does not call Play.
	/// </summary>
	public void StartMusicWithDelay(AudioClip NewMusic)
	{
		LoopMusic.clip = NewMusic;
		fallacyFade = 0.98f;
	}

	public void StartMusic(AudioClip NewMusic)
	{
		LoopMusic.clip = NewMusic;
		LoopMusic.Play ();
	}

	/// <summary>
	/// A MoveHolder is spun by random whole-number angles from 90 to 269 on x and y, then pushed 20
	/// units along its forward axis to find the ricochet end point. It is destroyed once the line
	/// has been drawn.
	/// </summary>
	private void BounceShot(Vector3 pos)
	{
		float x = UnityEngine.Random.Range (90, 270);
		float y = UnityEngine.Random.Range (90, 270);
		GameObject ricochetEnd = Instantiate (MoveHolder, pos, aimNode.rotation) as GameObject;
		ricochetEnd.transform.Rotate (new Vector3 (x, y, 0f), Space.World);
		ricochetEnd.transform.Translate (ricochetEnd.transform.forward * 20f, Space.World);
		GameObject ricochetLine = Instantiate (Line, pos, aimNode.rotation) as GameObject;
		ricochetLine.GetComponent<LineRenderer> ().SetPosition (0, pos);
		ricochetLine.GetComponent<LineRenderer> ().SetPosition (1, ricochetEnd.transform.position);
		Destroy (ricochetEnd);
	}

	/// <summary>
	/// Values other than 1 or 2 play no shake.
	/// </summary>
	public void CameraShake(int shake)
	{
		if (shake == 1) {
			CameraAnim.GetComponent<Animation> ().Play ("Shake1");
		} else if (shake == 2) {
			CameraAnim.GetComponent<Animation> ().Play ("Shake2");
		}
	}

	/// <summary>
	/// For weapon 2 this only clears reloading. For weapon 3 it also clears every shotgun loading
	/// flag and hides the shell renderer. Any other weapon is left untouched.
	/// </summary>
	private void HardStopReload()
	{
		if (weapon == 2) {
			reloading = false;
		} else if (weapon == 3) {
			isLoadingShotgun = false;
			stopLoadingShotgun = false;
			stoppingLoadShotgun = false;
			shellRend.enabled = false;
			reloading = false;
		}
	}

	/// <summary>
	/// While the shotgun is loading, leaning does not move the camera; it requests that the load
	/// stop instead. Otherwise the aim node slides at 2.6 units per second until its local y
	/// reaches camL's, and any overshoot is clamped to that value.
	/// </summary>
	private void LeanL()
	{
		if (!isLoadingShotgun) {
			if (aimNode.localPosition.y > camL.localPosition.y) {
				aimNode.Translate (aimNode.right * -2.6f * Time.deltaTime, Space.World);
			} else if (aimNode.localPosition.y < camL.localPosition.y) {
				aimNode.localPosition = new Vector3 (aimNode.localPosition.x, camL.localPosition.y, aimNode.localPosition.z);
			}
			lean = 1;
		} else {
			stopLoadingShotgun = true;
		}
	}

	/// <summary>
	/// Mirror of LeanL toward camR, recording lean as 2 instead of 1.
	/// </summary>
	private void LeanR()
	{
		if (!isLoadingShotgun) {
			if (aimNode.localPosition.y < camR.localPosition.y) {
				aimNode.Translate (aimNode.right * 2.6f * Time.deltaTime, Space.World);
			} else if (aimNode.localPosition.y > camR.localPosition.y) {
				aimNode.localPosition = new Vector3 (aimNode.localPosition.x, camR.localPosition.y, aimNode.localPosition.z);
			}
			lean = 2;
		} else {
			stopLoadingShotgun = true;
		}
	}

	private void SetPrimColors(float colR, float colG, float colB)
	{
		tilePrimR = colR;
		tilePrimG = colG;
		tilePrimB = colB;
	}

	private void SetSecColors(float colR, float colG, float colB)
	{
		tileSecR = colR;
		tileSecG = colG;
		tileSecB = colB;
	}

	/// <summary>
	/// Uses whatever is within 3.5 units of the aim node. Elevators do not respond in level 9.
	/// Doors show message 1 when inaccessible, message 2 when locked with no key, and message 3
	/// after being unlocked with the key indexed by lockType.
	/// </summary>
	private void UseObject()
	{
		RaycastHit hitInfo;
		if (Physics.Raycast (aimNode.position, aimNode.forward, out hitInfo, 3.5f, GunMask)) {
			if (hitInfo.collider.gameObject.GetComponent<Elevator> () != null && CurrentLevel != 9) {
				hitInfo.collider.gameObject.GetComponent<Elevator> ().Open ();
			} else if (hitInfo.collider.gameObject.GetComponent<Door> () != null) {
				if (!hitInfo.collider.gameObject.GetComponent<Door> ().inaccessible) {
					Door door = hitInfo.collider.gameObject.GetComponent<Door> ();
					if (!door.isLocked) {
						door.Use ();
					} else if (keys [door.lockType]) {
						door.Unlock ();
						door.Use ();
						makeWords (5f, 3);
					} else {
						MakeNoise (transform.position, false, 0.5f, sounds [31], false);
						makeWords (4f, 2);
					}
				} else {
					MakeNoise (transform.position, false, 0.5f, sounds [31], false);
					makeWords (4f, 1);
				}
			} else if (hitInfo.collider.gameObject.name == "GuardKey" && hitInfo.distance < 1.5f && hitInfo.collider.transform.root.gameObject.GetComponent<Guard> () != null) {
				int hasKey = hitInfo.collider.transform.root.gameObject.GetComponent<Guard> ().hasKey;
				if (hasKey != -1) {
					GainAchievement ("PickpocketAchieve");
					keys [hasKey] = true;
					hitInfo.collider.transform.root.gameObject.GetComponent<Guard> ().hasKey = -1;
					Destroy (hitInfo.collider.transform.root.gameObject.GetComponent<Guard> ().Key);
					MakeNoise (transform.position, false, 1f, sounds [12], false);
					makeWords (7f, 7);
					thePickup = "Key";
				}
			}
		}
	}

	/// <summary>
	/// Shows the numbered message for messageDuration; SpecialMessage uses number 12 for free text.
	/// </summary>
	public void makeWords(float messageDuration, int messageNum)
	{
		MessageTimer = messageDuration;
		message = messageNum;
	}

	public void SpecialMessage(string text, float duration)
	{
		specialMessage = text;
		message = 12;
		MessageTimer = duration;
	}

	/// <summary>
	/// Makes two independent casts, so one press can both trigger an Interact within 3.5 units and
	/// grab a rigidbody within 2.5 units. Objects tagged "Pickup" are never grabbed.
	/// </summary>
	private void Pickup()
	{
		RaycastHit hitInfo;
		if (Physics.Raycast (aimNode.position, aimNode.forward, out hitInfo, 3.5f, GunMask) && hitInfo.collider.gameObject.GetComponent<Interact> () != null) {
			hitInfo.collider.gameObject.GetComponent<Interact> ().Interaction ();
		}
		if (Physics.Raycast (aimNode.position, aimNode.forward, out hitInfo, 2.5f, GunMask) && hitInfo.rigidbody != null && hitInfo.collider.gameObject.tag != "Pickup") {
			// Layer 16 is the light case: the object becomes kinematic and is parented to the aim
			// node.
			if (hitInfo.collider.gameObject.layer == 16) {
				if (hitInfo.collider.gameObject.name == "Boombox") {
					GetBoombox ();
				}
				casting = true;
				if (weapon == 2) {
					pcanim.GetComponent<Animation> ().CrossFade ("AwayPistol", 0.05f);
				} else if (weapon == 1) {
					pcanim.GetComponent<Animation> ().CrossFade ("AwayBlackjack", 0.05f);
				} else if (weapon == 3) {
					pcanim.GetComponent<Animation> ().CrossFade ("AwayShotgun", 0.05f);
				}
				carriedObject = hitInfo.collider.gameObject;
				carriedObject.GetComponent<Rigidbody> ().isKinematic = true;
				carriedObject.transform.parent = aimNode;
				// Held objects are kept 1.5 to 1.7 units out. At a distance of 2.0 the object is
				// pulled back 0.3 to 1.7; at 1.2 it is pushed out 0.3 to 1.5.
				if (hitInfo.distance > 1.7f) {
					hitInfo.transform.Translate (aimNode.forward * ((hitInfo.distance - 1.7f) * -1f), Space.World);
				} else if (hitInfo.distance < 1.5f) {
					hitInfo.transform.Translate (aimNode.forward * (1.5f - hitInfo.distance), Space.World);
				}
				isCarriedHeavy = false;
				// GetComponentsInChildren includes the root, so the whole hierarchy moves to layer
				// 23 while held.
				foreach (Transform child in carriedObject.transform.GetComponentsInChildren<Transform> ()) {
					child.gameObject.layer = 23;
				}
				isCarrying = true;
				if (weapon == 3 && isLoadingShotgun) {
					HardStopReload ();
				}
				MakeNoise (aimNode.position, false, 1f, sounds [5], false);
			} else if (hitInfo.collider.gameObject.layer == 22) {
				casting = true;
				if (weapon == 2) {
					pcanim.GetComponent<Animation> ().CrossFade ("AwayPistol", 0.05f);
				} else if (weapon == 1) {
					pcanim.GetComponent<Animation> ().CrossFade ("AwayBlackjack", 0.05f);
				} else if (weapon == 3) {
					pcanim.GetComponent<Animation> ().CrossFade ("AwayShotgun", 0.05f);
				}
				carriedObject = hitInfo.collider.gameObject;
				if (hitInfo.collider.gameObject.layer == 16) {
					carriedObject.GetComponent<Rigidbody> ().useGravity = false;
				} else if (hitInfo.collider.gameObject.layer == 22) {
					isBody = true;
				}
				carryPoint1 = (Instantiate (MoveHolder, hitInfo.point, Quaternion.identity) as GameObject).transform;
				carryPoint1.parent = aimNode;
				carryPoint2 = (Instantiate (MoveHolder, hitInfo.point, Quaternion.identity) as GameObject).transform;
				carryPoint2.parent = carriedObject.transform;
				isCarrying = true;
				if (weapon == 3 && isLoadingShotgun) {
					HardStopReload ();
				}
				MakeNoise (aimNode.position, false, 1f, sounds [5], false);
			} else if (hitInfo.collider.gameObject.layer == 20 || hitInfo.collider.gameObject.layer == 21) {
				casting = true;
				if (weapon == 2) {
					pcanim.GetComponent<Animation> ().CrossFade ("AwayPistol", 0.05f);
				} else if (weapon == 1) {
					pcanim.GetComponent<Animation> ().CrossFade ("AwayBlackjack", 0.05f);
				} else if (weapon == 3) {
					pcanim.GetComponent<Animation> ().CrossFade ("AwayShotgun", 0.05f);
				}
				carriedObject = hitInfo.collider.gameObject;
				carriedObject.GetComponent<Rigidbody> ().isKinematic = true;
				if (hitInfo.distance > 1.7f) {
					hitInfo.transform.Translate (aimNode.forward * ((hitInfo.distance - 1.7f) * -1f), Space.World);
				} else if (hitInfo.distance < 1.5f) {
					hitInfo.transform.Translate (aimNode.forward * (1.5f - hitInfo.distance), Space.World);
				}
				// Removes the Thrown or HeavyThrown component left by an earlier Throw or
				// DropItem.
				if (carriedObject.GetComponent<Thrown> () != null) {
					Destroy (carriedObject.GetComponent<Thrown> ());
				}
				if (carriedObject.GetComponent<HeavyThrown> () != null) {
					Destroy (carriedObject.GetComponent<HeavyThrown> ());
				}
				isCarriedHeavy = true;
				carriedObject.transform.parent = aimNode;
				carriedObject.layer = 23;
				foreach (Transform child in carriedObject.transform.GetComponentsInChildren<Transform> ()) {
					child.gameObject.layer = 23;
				}
				isCarrying = true;
				if (weapon == 3 && isLoadingShotgun) {
					HardStopReload ();
				}
				MakeNoise (aimNode.position, false, 1f, sounds [5], false);
			}
		}
	}

	/// <summary>
	/// Level -20 stores its flag as Boombox9. The achievement is granted once all ten flags,
	/// Boombox0 to Boombox9, are 1.
	/// </summary>
	private void GetBoombox()
	{
		if (CurrentLevel == -20) {
			PlayerPrefs.SetInt ("Boombox9", 1);
		} else {
			PlayerPrefs.SetInt ("Boombox" + CurrentLevel, 1);
		}
		if (PlayerPrefs.GetInt ("Boombox0") == 1 && PlayerPrefs.GetInt ("Boombox1") == 1 && PlayerPrefs.GetInt ("Boombox2") == 1 && PlayerPrefs.GetInt ("Boombox3") == 1 && PlayerPrefs.GetInt ("Boombox4") == 1 && PlayerPrefs.GetInt ("Boombox5") == 1 && PlayerPrefs.GetInt ("Boombox6") == 1 && PlayerPrefs.GetInt ("Boombox7") == 1 && PlayerPrefs.GetInt ("Boombox8") == 1 && PlayerPrefs.GetInt ("Boombox9") == 1) {
			GainAchievement ("BoomboxAchieve");
		}
	}

	/// <summary>
	/// Bodies are dragged by force (strength 800) applied at their marker; anything else has its
	/// velocity set directly (strength 15). If the held object has gone, carrying simply ends.
	/// </summary>
	private void Carry()
	{
		if (carriedObject != null) {
			float pullStrength = 800f;
			if (!isBody) {
				pullStrength = 15f;
			}
			float distance = Vector3.Distance (carryPoint1.position, carryPoint2.position);
			float slowRange = 1f;
			float pullScale = 1f;
			// Within 1 unit the pull scales with distance, so a 0.5-unit gap gives half strength.
			if (distance < slowRange) {
				pullScale = distance / slowRange;
			}
			// Hysteresis: the pull switches off below 0.05 and only resumes above 0.3. Between the
			// two it keeps its last state, which stops jitter around the target.
			if (distance < 0.05f) {
				dontAddForce = true;
			} else if (distance > 0.3f) {
				dontAddForce = false;
			}
			if (dontAddForce) {
				pullScale = 0f;
			}
			carryPoint2.LookAt (carryPoint1.position);
			if (isBody) {
				carriedObject.GetComponent<Rigidbody> ().AddForceAtPosition (carryPoint2.forward * pullStrength * pullScale, carryPoint2.position);
			} else {
				carriedObject.GetComponent<Rigidbody> ().velocity = carryPoint2.forward * pullStrength * pullScale;
			}
		} else {
			isCarrying = false;
		}
	}

	/// <summary>
	/// Releases the held object with a velocity along the aim. Non-body objects are unparented, set
	/// back to layer 20 if heavy or 30 if light, and given a Thrown component that shares this
	/// player's EnemyMask and navTemp.
	/// </summary>
	private void Throw()
	{
		if (carriedObject.layer == 20) {
			carriedObject.layer = 21;
		}
		if (!isBody) {
			carriedObject.transform.parent = null;
			Transform[] componentsInChildren = carriedObject.transform.GetComponentsInChildren<Transform> ();
			if (isCarriedHeavy) {
				foreach (Transform child in componentsInChildren) {
					child.gameObject.layer = 20;
				}
			} else if (!isCarriedHeavy) {
				foreach (Transform child in componentsInChildren) {
					child.gameObject.layer = 30;
				}
			}
			carriedObject.AddComponent<Thrown> ();
			carriedObject.GetComponent<Thrown> ().EnemyMask = EnemyMask;
			carriedObject.GetComponent<Thrown> ().navTemp = navTemp;
		}
		float throwSpeed = 40f;
		float massFactor = 1f;
		float mass = carriedObject.GetComponent<Rigidbody> ().mass;
		// Mass of 0.5 or less is thrown at the full 40; up to 30 the factor is 1 - mass/35 (mass 7
		// gives 0.8, so 32); at 30 or more it drops to 0.05 (a speed of 2).
		if (mass <= 0.5f) {
			massFactor = 1f;
		} else if (mass < 30f) {
			massFactor = 1f - mass / 35f;
		} else if (mass >= 30f) {
			massFactor = 0.05f;
		}
		if (weapon == 2) {
			pcanim.GetComponent<Animation> ().CrossFade ("UpPistol", 0.05f);
		} else if (weapon == 1) {
			pcanim.GetComponent<Animation> ().CrossFade ("UpBlackjack", 0.05f);
		} else if (weapon == 3) {
			pcanim.GetComponent<Animation> ().CrossFade ("UpShotgun", 0.05f);
		}
		// When a wall lies within 2.5 units ahead, a non-body object is moved to the aim node's
		// position before release.
		if (checkBeforeThrow () && !isBody) {
			carriedObject.transform.position = aimNode.position;
		}
		carriedObject.GetComponent<Rigidbody> ().isKinematic = false;
		carriedObject.GetComponent<Rigidbody> ().velocity = aimNode.forward * throwSpeed * massFactor;
		isBody = false;
		if (carryPoint1 != null) {
			Destroy (carryPoint2.gameObject);
		}
		if (carryPoint2 != null) {
			Destroy (carryPoint1.gameObject);
		}
		carriedObject = null;
		justThrew = true;
	}

	/// <summary>
	/// Sweeps a 0.5-radius capsule down up to 3 units on fallMask and returns the distance to the
	/// first hit, or 0 when nothing is hit.
	/// </summary>
	private float CastToGround()
	{
		RaycastHit raycastHit;
		if (Physics.CapsuleCast (look.position, look.position + transform.up * 0.8f, 0.5f, transform.up * -1f, out raycastHit, 3f, fallMask)) {
			return raycastHit.distance;
		}
		return 0f;
	}

	private bool checkBeforeThrow()
	{
		return Physics.Raycast (aimNode.position, aimNode.forward, 2.5f, wallMask);
	}

	/// <summary>
	/// Like Throw but sets no velocity, so the object simply falls. A light object returns to layer
	/// 16 instead of 30, and an object on layer 20 moves to 21 and gets HeavyThrown instead of
	/// Thrown.
	/// </summary>
	private void DropItem()
	{
		if (carriedObject.layer == 20) {
			carriedObject.layer = 21;
			carriedObject.AddComponent<HeavyThrown> ();
		}
		if (weapon == 2) {
			pcanim.GetComponent<Animation> ().CrossFade ("UpPistol", 0.05f);
		} else if (weapon == 1) {
			pcanim.GetComponent<Animation> ().CrossFade ("UpBlackjack", 0.05f);
		} else if (weapon == 3) {
			pcanim.GetComponent<Animation> ().CrossFade ("UpShotgun", 0.05f);
		}
		if (checkBeforeThrow () && !isBody) {
			carriedObject.transform.position = aimNode.position;
		}
		carriedObject.GetComponent<Rigidbody> ().isKinematic = false;
		if (!isBody) {
			carriedObject.transform.parent = null;
			Transform[] componentsInChildren = carriedObject.transform.GetComponentsInChildren<Transform> ();
			if (isCarriedHeavy) {
				foreach (Transform child in componentsInChildren) {
					child.gameObject.layer = 20;
				}
			} else if (!isCarriedHeavy) {
				foreach (Transform child in componentsInChildren) {
					child.gameObject.layer = 16;
				}
			}
		}
		isBody = false;
		if (carryPoint1 != null) {
			Destroy (carryPoint2.gameObject);
		}
		if (carryPoint2 != null) {
			Destroy (carryPoint1.gameObject);
		}
		carriedObject = null;
		justThrew = true;
	}

	/// <summary>
	/// Enemies are found through colliders on EnemyMask within radius of place, so an enemy with
	/// several colliders in range is notified once per collider. The nav marker passed to them is
	/// spawned at the player's position, not at place.
	/// </summary>
	public void MakeSound(Transform place, float radius)
	{
		Collider[] hits = Physics.OverlapSphere (place.position, radius, EnemyMask);
		GameObject soundMarker = Instantiate (navTemp, transform.position, Quaternion.identity) as GameObject;
		for (int i = 0; i < hits.Length; i++) {
			if (hits [i].transform.root.gameObject.GetComponent<Enemy> () != null) {
				Enemy enemy = hits [i].transform.root.gameObject.GetComponent<Enemy> ();
				// An enemy that has already heard a sound reacts after a fixed 0.5 s. Otherwise
				// the delay grows with enemy.distance: 0.1 to 0.5 s under 20, 0.5 to 1.5 s under
				// 40, and 2.5 to 5.5 s beyond that.
				float reactionDelay = 0.5f;
				if (!enemy.soundHeard) {
					if (enemy.distance < 20f) {
						reactionDelay = UnityEngine.Random.Range (0.1f, 0.5f);
					} else if (enemy.distance >= 20f && enemy.distance < 40f) {
						reactionDelay = UnityEngine.Random.Range (0.5f, 1.5f);
					} else if (enemy.distance >= 40f) {
						reactionDelay = UnityEngine.Random.Range (2.5f, 5.5f);
					}
				}
				enemy.DetectSound (place.position, soundMarker, reactionDelay);
			}
		}
	}

	/// <summary>
	/// Always logs the unlock; it reaches Steam only in a Steam build with SteamManager
	/// initialized. StoreStats pushes the unlock to the server, and RunCallbacks processes any
	/// pending results.
	/// </summary>
	public void GainAchievement(string achieveName)
	{
		print (achieveName + " - Achieved " + Time.time);
		if (IsSteamBuild && SteamManager.Initialized) {
			SteamUserStats.SetAchievement (achieveName);
			SteamUserStats.StoreStats ();
			SteamAPI.RunCallbacks ();
		}
	}

	/// <summary>
	/// isToilet overrides is3D. Every prefab used here needs an AudioSource and a Destroy
	/// component.
	/// </summary>
	public void MakeNoise(Vector3 spot, bool is3D, float volume, AudioClip theSound, bool isToilet = false)
	{
		if (!isToilet) {
			if (is3D) {
				newSound = (Instantiate (Sound3D, spot, transform.rotation) as GameObject);
			} else {
				newSound = (Instantiate (Sound2D, spot, transform.rotation) as GameObject);
			}
		} else {
			newSound = (Instantiate (ToiletNoises, spot, transform.rotation) as GameObject);
		}
		newSound.GetComponent<AudioSource> ().clip = theSound;
		// Final volume is the request times the sound and master settings; for example 0.5 × 0.8 ×
		// 1 gives 0.4.
		newSound.GetComponent<AudioSource> ().volume = volume * soundvol * mastervol;
		newSound.GetComponent<AudioSource> ().PlayOneShot (theSound);
		// Extends the self-destruct timer to the clip length plus 1 s when the clip would outlast
		// it.
		if (theSound.length > newSound.GetComponent<Destroy> ().timer) {
			newSound.GetComponent<Destroy> ().timer = theSound.length + 1f;
		}
		// SoundEffectVolume keeps the unscaled volume, and the tag marks the object as a sound
		// effect.
		newSound.AddComponent<SoundEffectVolume> ();
		newSound.GetComponent<SoundEffectVolume> ().vol = volume;
		newSound.gameObject.tag = "SoundEffect";
	}

	public void ClosePauseMenu()
	{
		UnpauseFXDelay = 3;
		PauseMusic.Stop ();
		if (PauseBlur != null) {
			PauseBlur.enabled = false;
		}
		// The song position is set both before and after Play so playback resumes at
		// SongPausedPoint.
		if (musicToUnpause) {
			LoopMusic.time = SongPausedPoint;
			LoopMusic.Play ();
			LoopMusic.time = SongPausedPoint;
		}
		isPaused = false;
		// The HUD stays hidden in level -20 or when noHUD is set.
		if (CurrentLevel != -20 && !noHUD) {
			EnableHUD ();
		}
		Time.timeScale = 1f;
		ConfigMaster.SetActive (false);
		justUnpaused = true;
		Screen.lockCursor = true;
	}
}
