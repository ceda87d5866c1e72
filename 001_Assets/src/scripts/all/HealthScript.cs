/*
 * Tracks one networked player's health and drives its hit, fall, flash and shake feedback and its
 * death over Photon. ApplyDamage and PlayerFallDamage work out the new health on the calling
 * client and send it to every client through the buffered Health RPC. Each client stores that
 * value and runs Die once it reaches zero. In Die, the owning client updates death counts, team
 * scores and kill notices, while other clients only show a ragdoll. startHealth is the shared
 * state: zero or below means dead, and most RPCs then return early. The effect coroutines rotate
 * kickGO and kickGO2 toward an offset, and Update eases them back to identity on the owning
 * client.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityScript.Lang;
using Hashtable = ExitGames.Client.Photon.Hashtable;

[Serializable]
public class HealthScript : MonoBehaviour {
	/// <summary>
	/// Upper bound for startHealth, applied in SetHealth and before damage is subtracted.
	/// </summary>
	private int maxHealth = 200;

	/// <summary>
	/// Current health; zero or below marks the player as dead and blocks further damage, healing
	/// and death handling.
	/// </summary>
	private int startHealth = 100;

	/// <summary>
	/// Seconds the local player has stayed dead; once past 10, Update starts Nokerts.
	/// </summary>
	private float killTime;

	/// <summary>
	/// Set by Nokerts so its body runs only once, although Update starts it again every frame after
	/// the 10 second mark.
	/// </summary>
	private bool dyingEnum;

	public GameObject deadReplacementDM;

	public GameObject deadReplacementTDM;

	/// <summary>
	/// Damage overlay strength: hits set it to 2, falls to 4 and slaps to 1. Update lowers it by
	/// one per second and copies it into totalDamage, which OnGUI uses as the overlay alpha.
	/// </summary>
	private float currentDamage;

	private float totalDamage;

	public GUISkin mySkin;

	public Texture damageTexture;

	public AudioSource playsoundsGO;

	public AudioClip fallDamage;

	public AudioClip deadFallDamage;

	public AudioClip[] hitSound;

	private float speed = 12f;

	public Transform kickGO;

	public Transform kickGO2;

	private float offset = 30f;

	private float offsety = -4f;

	private float offsety2 = 4f;

	private float camSpeed = 0.05f;

	public Transform kickGO3;

	public FootSteps footStepScript;

	private ScoreManager scoreManagerScript;

	public FPScontroller fpsContr;

	public Indicator indi;

	public ClassHandler classhandler;

	public PhotonView pw;

	public RemoteRagdoll remote;

	private bool localPlayer;

	public AudioClip[] dieSound;

	private string killerWep = string.Empty;

	private string killerName = string.Empty;

	public MonoBehaviour[] scriptsToDisable;

	public GameObject[] disableObjects;

	public Texture flashTexture;

	/// <summary>
	/// Alpha of the flash overlay and volume of the flash sound, drained by a third per second in
	/// FlashLocal.
	/// </summary>
	private float currentFlashAlpha;

	private string currentMode = string.Empty;

	/// <summary>
	/// Cleared for one frame by a stronger FlashLocal so that the draining loop of an older flash
	/// exits.
	/// </summary>
	private bool flashGoing;

	public AudioSource flashSource;

	public int myTeam;

	private int killerTeam;

	/// <summary>
	/// Spawn protection: ApplyDamage ignores all damage until DisableSP clears this 3 seconds after
	/// Start.
	/// </summary>
	private bool tempInv = true;

	private bool headshotKill;

	public NetworkHendler nethandler;

	public HealthScript() {
	}

	/// <summary>
	/// Reads the game mode from room property "g" and the team from the owner's "Team". localPlayer
	/// becomes true only on the client that owns the PhotonView, and it gates every screen effect.
	/// </summary>
	public void Start() {
		GameObject scoreManager = GameObject.Find("ScoreManager");
		scoreManagerScript = (ScoreManager) scoreManager.GetComponent(typeof(ScoreManager));
		totalDamage = 0;
		dyingEnum = false;
		currentMode = PhotonNetwork.room.customProperties["g"].ToString();
		myTeam = UnityBuiltins.parseInt(pw.owner.customProperties["Team"].ToString());
		tempInv = true;
		StartCoroutine(DisableSP());
		if (pw.isMine) {
			localPlayer = true;
		}
	}

	public virtual IEnumerator DisableSP() {
		yield return new WaitForSeconds(3);
		tempInv = false;
	}

	/// <summary>
	/// Friendly fire in team mode: the owning client only gets the kick and hit sound, and health
	/// is unchanged.
	/// </summary>
	[RPC]
	public virtual void TeamBulletHit() {
		if (localPlayer) {
			StartCoroutine(HitCameraEffect(kickGO, new Vector3(UnityEngine.Random.Range(-3, 5), UnityEngine.Random.Range(-2, 2), 0), camSpeed));
			StartCoroutine(FallWeaponEffect(kickGO2, new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1, 1), 0), camSpeed));
			if (!playsoundsGO.isPlaying) {
				playsoundsGO.clip = hitSound[UnityEngine.Random.Range(0, hitSound.Length)];
				playsoundsGO.volume = 1f;
				playsoundsGO.Play();
			}
		}
	}

	/// <summary>
	/// Runs on the client that deals the damage and broadcasts the result. A lethal hit (damage at
	/// least current health) by a non-"SUICIDE" attacker adds 100 points times a multiplier: 3.5
	/// for a knife kill, 2.5 for a headshot kill, otherwise 1. For example, health 40 and a
	/// headshot for 50 scores 250.
	/// </summary>
	public virtual void ApplyDamage(int damage, string attackerName, bool headshot, Vector3 bullethitvec, string weaponName, int teamID) {
		if (startHealth <= 0 || tempInv) {
			return;
		}
		// Teammate hits in "TDM" only trigger the kick effect; a "SUICIDE" attacker skips this
		// branch, so self-damage still applies.
		if (currentMode == "TDM" && teamID == myTeam && attackerName != "SUICIDE") {
			pw.RPC("TeamBulletHit", PhotonTargets.All);
		} else {
			float scoreMulti;
			if (attackerName != "SUICIDE") {
				scoreMulti = 1f;
				scoreManagerScript.DrawCrosshair();
				if (weaponName == "KNIFE") {
					if (damage >= startHealth) {
						scoreMulti = 3.5f;
					}
				} else {
					if (damage >= startHealth) {
						if (headshot == true) {
							scoreMulti = 2.5f;
						}
					}
				}
				if (damage >= startHealth) {
					scoreManagerScript.AddScore((int) (100 * scoreMulti));
				}
			}
			if (startHealth > maxHealth) {
				startHealth = maxHealth;
			}
			int newHealth = startHealth - damage;
			// Sent AllBuffered so that joining players replay the change. The last argument, 0,
			// marks a bullet hit rather than a fall (1).
			pw.RPC("Health", PhotonTargets.AllBuffered, new object[]{newHealth, bullethitvec, attackerName, weaponName, teamID, headshot, 0});
		}
	}

	/// <summary>
	/// Runs on every client. Returning once dead keeps repeated or late calls from running Die
	/// again.
	/// </summary>
	[RPC]
	public virtual void Health(int newHealth, Vector3 bullethitpos, string attackerName, string weaponName, int killTeamID, bool headshot, int isFall) {
		if (startHealth <= 0) {
			return;
		}
		if (startHealth > maxHealth) {
			startHealth = maxHealth;
		}
		startHealth = newHealth;
		killerName = attackerName;
		killerWep = weaponName;
		killerTeam = killTeamID;
		headshotKill = headshot;
		if (localPlayer == true) {
			if (isFall == 0) {
				StartCoroutine(HitCameraEffect(kickGO, new Vector3(UnityEngine.Random.Range(-3, 5), UnityEngine.Random.Range(-2, 2), 0), camSpeed));
				StartCoroutine(FallWeaponEffect(kickGO2, new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1, 1), 0), camSpeed));
				if (!playsoundsGO.isPlaying) {
					playsoundsGO.clip = hitSound[UnityEngine.Random.Range(0, hitSound.Length)];
					playsoundsGO.volume = 1f;
					playsoundsGO.Play();
				}
				// Passes the hit position to indi; only the owning client does this.
				indi.Append(bullethitpos);
				currentDamage = 2;
			} else {
				if (isFall == 1) {
					StartCoroutine(FallCameraEffect(kickGO, new Vector3(offset, UnityEngine.Random.Range(offsety, offsety2), 0), camSpeed));
					StartCoroutine(FallWeaponEffect(kickGO2, new Vector3(offset, UnityEngine.Random.Range(offsety, offsety2), 0), camSpeed));
					currentDamage = 4;
				}
			}
		}
		// Falls go to Die(1), which clears the killer so the notice reads as a suicide.
		if (startHealth <= 0) {
			nethandler.dead = true;
			if (isFall == 0) {
				Die(0);
			} else {
				Die(1);
			}
		}
	}

	/// <summary>
	/// Fall damage carries an empty attacker and weapon and isFall 1. FallSound then picks the dead
	/// sound on clients where the lethal health value has already been applied.
	/// </summary>
	public void PlayerFallDamage(int damage) {
		if (startHealth > maxHealth) {
			startHealth = maxHealth;
		}
		int newHealth = startHealth - damage;
		pw.RPC("Health", PhotonTargets.AllBuffered, new object[]{newHealth, Vector3.zero, string.Empty, string.Empty, myTeam, false, 1});
		pw.RPC("FallSound", PhotonTargets.All);
	}

	/// <summary>
	/// impact is scaled to 0..1. For example, 0.9 gives 0.6, which is above 0.5 and plays the
	/// landing step; aiming halves it to 0.3, giving a 3 degree pitch on the camera. When the
	/// camera faces steeply down (forward.y &lt;= -0.6), the camera tilt drops from 10 to 5 and the
	/// weapon tilt from 10 to 7 per unit of effectPower.
	/// </summary>
	public void Grounded(float impact) {
		var isClimb = kickGO.forward.y <= -0.6f ? -1 : 1;
		float effectPower = Mathf.Clamp01(impact / 1.5f);
		if (!(effectPower <= 0.5f)) {
			StartCoroutine(footStepScript.Landed());
		}
		if (cInput.GetKey("aim")) {
			effectPower = effectPower / 2;
		}
		if (isClimb == 1) {
			StartCoroutine(FallCameraEffect(kickGO, new Vector3(10 * effectPower, UnityEngine.Random.Range(-2, 2) * effectPower, 0), 0.15f));
			StartCoroutine(FallWeaponEffect(kickGO2, new Vector3(10 * effectPower, UnityEngine.Random.Range(-2, 2) * effectPower, 0), 0.1f));
		} else {
			StartCoroutine(FallCameraEffect(kickGO, new Vector3(5 * effectPower, UnityEngine.Random.Range(-2, 2) * effectPower, 0), 0.15f));
			StartCoroutine(FallWeaponEffect(kickGO2, new Vector3(7 * effectPower, UnityEngine.Random.Range(-2, 2) * effectPower, 0), 0.1f));
		}
	}

	/// <summary>
	/// isSplode 1 clears the killer, so the kill notice shows "SUICIDE". Non-owning clients stop
	/// after activating the ragdoll.
	/// </summary>
	public void Die(int isSplode) {
		if (isSplode == 1) {
			killerWep = string.Empty;
			killerName = string.Empty;
		}
		if (!localPlayer) {
			remote.RagdollActive();
			return;
		}
		// Increments this player's death count in custom property "de".
		int deaths = UnityBuiltins.parseInt(PhotonNetwork.player.customProperties["de"].ToString());
		deaths++;
		var deathHashT = new Hashtable();
		deathHashT.Add("de", deaths);
		PhotonNetwork.player.SetCustomProperties(deathHashT);
		if (isSplode == 0) {
			pw.RPC("DieSound", PhotonTargets.All);
		}
		GameObject gameMan = GameObject.FindWithTag("GameManager");
		KillNotifications killScript = (KillNotifications) gameMan.GetComponent(typeof(KillNotifications));
		if (killerName == string.Empty) {
			killScript.AddKillNotification("SUICIDE", string.Empty, 0, 0, headshotKill);
		} else {
			killScript.AddKillNotification(killerName, killerWep, myTeam, killerTeam, headshotKill);
		}
		// Drops the buffered RPCs of this view so later joiners do not replay its health calls.
		PhotonNetwork.RemoveRPCs(pw);
		if (currentMode == "DM") {
			Instantiate(deadReplacementDM, transform.position, transform.rotation);
		} else {
			if (currentMode == "TDM") {
				Instantiate(deadReplacementTDM, transform.position, transform.rotation);
				// With more than one player in the room, a death on team 1 adds one to room
				// property "rs" and a death on team 2 adds one to "bs".
				if (PhotonNetwork.playerList.Length > 1) {
					if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(PhotonNetwork.player.customProperties["Team"], 1)) {
						int score = UnityBuiltins.parseInt(PhotonNetwork.room.customProperties["rs"].ToString());
						score++;
						var redScoreHT = new Hashtable();
						redScoreHT.Add("rs", score);
						PhotonNetwork.room.SetCustomProperties(redScoreHT);
					}
					if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(PhotonNetwork.player.customProperties["Team"], 2)) {
						int score = UnityBuiltins.parseInt(PhotonNetwork.room.customProperties["bs"].ToString());
						score++;
						var blueScoreHT = new Hashtable();
						blueScoreHT.Add("bs", score);
						PhotonNetwork.room.SetCustomProperties(blueScoreHT);
					}
				}
			}
		}
		StartCoroutine(PrepareToDestroy());
	}

	/// <summary>
	/// Disables the listed scripts, objects and the CharacterController at once, then
	/// network-destroys the player after 2 seconds.
	/// </summary>
	public virtual IEnumerator PrepareToDestroy() {
		for (int i = 0; i < scriptsToDisable.Length; i++) {
			scriptsToDisable[i].enabled = false;
		}
		for (int j = 0; j < disableObjects.Length; j++) {
			disableObjects[j].SetActive(false);
		}
		CharacterController controller = (CharacterController) GetComponent(typeof(CharacterController));
		controller.enabled = false;
		yield return new WaitForSeconds(2);
		PhotonNetwork.Destroy(gameObject);
	}

	[RPC]
	public virtual void DieSound() {
		PlayAudioClip(dieSound[UnityEngine.Random.Range(0, dieSound.Length)], transform.position, 0.8f);
	}

	public void DamageFromAdmin() {
		pw.RPC("AdDam", PhotonTargets.AllBuffered);
	}

	/// <summary>
	/// Forced kill: plays the death sound on each client, zeroes health and runs Die(1), so the
	/// notice reads as a suicide.
	/// </summary>
	[RPC]
	public virtual void AdDam() {
		if (startHealth <= 0) {
			return;
		}
		PlayAudioClip(dieSound[UnityEngine.Random.Range(0, dieSound.Length)], transform.position, 0.8f);
		startHealth = 0;
		Die(1);
	}

	[RPC]
	public virtual void FallSound() {
		if (startHealth <= 0) {
			AudioSource.PlayClipAtPoint(deadFallDamage, transform.position);
		} else {
			audio.PlayOneShot(fallDamage, 1f);
		}
	}

	public void BufferRemove() {
		PhotonNetwork.RemoveRPCs(pw);
		PhotonNetwork.Destroy(gameObject);
	}

	/// <summary>
	/// Ignored when dead. SetHealth clamps on each client, so 180 plus 50 becomes 200.
	/// </summary>
	public void PickUpHealth(int amount) {
		if (startHealth <= 0) {
			return;
		}
		int newHealth = startHealth + amount;
		pw.RPC("SetHealth", PhotonTargets.AllBuffered, new object[]{newHealth});
	}

	[RPC]
	public virtual void SetHealth(int newHealth) {
		if (startHealth <= 0) {
			return;
		}
		startHealth = newHealth;
		if (startHealth > maxHealth) {
			startHealth = maxHealth;
		}
	}

	/// <summary>
	/// A throw within 80 degrees of the facing direction flashes for the full time; otherwise for a
	/// quarter, so 2 becomes 0.5.
	/// </summary>
	public void Flash(float time, Vector3 throwpos) {
		if (!localPlayer) {
			scoreManagerScript.DrawCrosshair();
		}
		Vector3 dirToLook = throwpos - transform.position;
		float angleDir = Vector3.Angle(dirToLook, transform.forward);
		if (!(Mathf.Abs(angleDir) >= 80)) {
			pw.RPC("FlashLocal", PhotonTargets.All, new object[]{(time)});
		} else {
			pw.RPC("FlashLocal", PhotonTargets.All, new object[]{(time / 4)});
		}
	}

	[RPC]
	public virtual IEnumerator FlashLocal(float time) {
		if (localPlayer == true) {
			if (time > currentFlashAlpha) {
				flashGoing = false;
				yield return null;
				flashGoing = true;
				currentFlashAlpha = time;
			}
			flashSource.Play();
			flashSource.loop = true;
			while (currentFlashAlpha > 0 && flashGoing) {
				currentFlashAlpha = (currentFlashAlpha - Time.deltaTime / 3);
				flashSource.volume = currentFlashAlpha;
				yield return null;
			}
			flashSource.Stop();
			flashSource.loop = false;
		}
	}

	/// <summary>
	/// Draws the health label and the flash and damage overlays, only for the living local player.
	/// </summary>
	public void OnGUI() {
		if (localPlayer == true && startHealth > 0) {
			GUI.Label(new Rect(0, Screen.height - 62, 277, 62), "+ " + startHealth, mySkin.customStyles[3]);
			GUI.color = new Color(1f, 1f, 1f, currentFlashAlpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), flashTexture);
			GUI.color = new Color(1f, 1f, 1f, totalDamage);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), damageTexture);
		}
	}

	/// <summary>
	/// On the owning client, calls fpsContr.Slap, kicks the camera and weapon, plays a hit sound at
	/// half volume and shows a short damage overlay.
	/// </summary>
	[RPC]
	public virtual void Slap() {
		if (localPlayer) {
			fpsContr.Slap();
			StartCoroutine(HitCameraEffect(kickGO, new Vector3(UnityEngine.Random.Range(-3, 5), UnityEngine.Random.Range(-2, 2), 0), camSpeed));
			StartCoroutine(FallWeaponEffect(kickGO2, new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1, 1), 0), camSpeed));
			playsoundsGO.PlayOneShot(hitSound[UnityEngine.Random.Range(0, hitSound.Length)], 0.5f);
			currentDamage = 1;
		}
	}

	public void SlapByAdmin() {
		pw.RPC("Slap", PhotonTargets.All);
	}

	/// <summary>
	/// Owning client only: counts time spent dead, eases both kick transforms back to rest and
	/// fades the damage overlay.
	/// </summary>
	public void Update() {
		if (localPlayer) {
			if (startHealth <= 0) {
				killTime = killTime + Time.deltaTime;
				if (killTime > 10) {
					StartCoroutine(Nokerts());
				}
			}
			// The camera returns at speed/2 and the weapon at speed/4, so the weapon settles more
			// slowly.
			kickGO.localRotation = Quaternion.Slerp(kickGO.localRotation, Quaternion.identity, Time.deltaTime * speed / 2);
			kickGO2.localRotation = Quaternion.Slerp(kickGO2.localRotation, Quaternion.identity, Time.deltaTime * speed / 4);
			if (currentDamage > 0) {
				currentDamage = currentDamage - Time.deltaTime;
			}
			totalDamage = currentDamage;
		}
	}

	/// <summary>
	/// Sends "BanPlayer" with 6 to the GameManager and waits 5 seconds. It then sets the flash
	/// alpha to 200, which fills the screen white, and removes the player's RPCs and disconnects if
	/// still connected.
	/// </summary>
	public virtual IEnumerator Nokerts() {
		if (!dyingEnum) {
			dyingEnum = true;
			GameObject gameMan = GameObject.FindWithTag("GameManager");
			gameMan.SendMessage("BanPlayer", 6);
			yield return new WaitForSeconds(5);
			currentFlashAlpha = 200;
			if (PhotonNetwork.connected) {
				PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
				PhotonNetwork.Disconnect();
			}
		}
	}

	/// <summary>
	/// climbing 1 pitches the view by 40 degrees, 2 rolls it by 40, and any other value mixes
	/// pitch, yaw and roll.
	/// </summary>
	public virtual void ClimbEffect(int climbing) {
		if (climbing == 1) {
			StartCoroutine(FallCameraEffect(kickGO, new Vector3(40, UnityEngine.Random.Range(offsety, offsety2), 0), 0.3f));
			StartCoroutine(FallWeaponEffect(kickGO2, new Vector3(40, UnityEngine.Random.Range(offsety, offsety2), 0), 0.3f));
		} else {
			if (climbing == 2) {
				StartCoroutine(FallCameraEffect(kickGO, new Vector3(0, 0, 40), 0.6f));
				StartCoroutine(FallWeaponEffect(kickGO2, new Vector3(0, 0, 40), 0.6f));
			} else {
				StartCoroutine(FallCameraEffect(kickGO, new Vector3(15, UnityEngine.Random.Range(-5, 5), 10), 0.5f));
				StartCoroutine(FallWeaponEffect(kickGO2, new Vector3(15, UnityEngine.Random.Range(-5, 5), 10), 0.5f));
			}
		}
	}

	/// <summary>
	/// Rotates from the current local rotation toward that rotation offset by posit Euler degrees.
	/// t grows by deltaTime/speed, so the move takes about speed seconds, for example 0.1 seconds
	/// at speed 0.1. Update pulls the transform back toward identity at the same time.
	/// </summary>
	public virtual IEnumerator FallWeaponEffect(Transform weapon, Vector3 posit, float speed) {
		Quaternion startRot = weapon.localRotation;
		Quaternion endRot = weapon.localRotation * Quaternion.Euler(posit);
		var speedy = 1 / speed;
		float time = 0;
		while (time < 1) {
			time += Time.deltaTime * speedy;
			weapon.localRotation = Quaternion.Slerp(startRot, endRot, time);
			yield return null;
		}
	}

	public virtual IEnumerator FallCameraEffect(Transform cpos, Vector3 pos, float speed) {
		Quaternion startRot = cpos.localRotation;
		Quaternion endRot = cpos.localRotation * Quaternion.Euler(pos);
		var speedie = 1 / speed;
		float t = 0;
		while (t < 1) {
			t += Time.deltaTime * speedie;
			cpos.localRotation = Quaternion.Slerp(startRot, endRot, t);
			yield return null;
		}
	}

	/// <summary>
	/// Same interpolation as FallCameraEffect; used for bullet and slap kicks.
	/// </summary>
	public virtual IEnumerator HitCameraEffect(Transform cpos, Vector3 pos, float speed) {
		Quaternion startRot = cpos.localRotation;
		Quaternion endRot = cpos.localRotation * Quaternion.Euler(pos);
		float speedie = 1 / speed;
		float t = 0;
		while (t < 1) {
			t += Time.deltaTime * speedie;
			cpos.localRotation = Quaternion.Slerp(startRot, endRot, t);
			yield return null;
		}
	}

	public void Shake(float time) {
		pw.RPC("ShakeCam", PhotonTargets.All, new object[]{(time)});
	}

	/// <summary>
	/// i falls from 1 to 0 over time seconds. The jitter amplitude is i/20, starting at 0.05, and
	/// is added directly to the x, y and z quaternion components of kickGO3's world rotation.
	/// </summary>
	[RPC]
	public virtual IEnumerator ShakeCam(float time) {
		if (localPlayer) {
			var speed = 1 / time;
			float i = 1;
			float percentComplete = 1;
			while (i > 0) {
				i -= Time.deltaTime * speed;
				percentComplete = i / 20;
				if (!(percentComplete <= 0)) {
					if (kickGO3 != null) {
						var x = kickGO3.rotation.x + UnityEngine.Random.Range(-percentComplete, percentComplete);
						var changerot = kickGO3.rotation;
						changerot.x = x;
						kickGO3.rotation = changerot;
						var y = kickGO3.rotation.y + UnityEngine.Random.Range(-percentComplete, percentComplete);
						var changerotY = kickGO3.rotation;
						changerotY.y = y;
						kickGO3.rotation = changerotY;
						var z = kickGO3.rotation.z + UnityEngine.Random.Range(-percentComplete, percentComplete);
						var changerotZ = kickGO3.rotation;
						changerotZ.z = z;
						kickGO3.rotation = changerotZ;
					}
				}
				yield return null;
			}
		}
	}

	/// <summary>
	/// Plays the clip from a temporary object that is destroyed after the clip's length. Pitch
	/// follows Time.timeScale.
	/// </summary>
	public virtual AudioSource PlayAudioClip(AudioClip clip, Vector3 position, float volume) {
		var go = new GameObject("One shot audio");
		go.transform.position = position;
		var source = (AudioSource) go.AddComponent(typeof(AudioSource));
		source.clip = clip;
		source.volume = volume;
		source.pitch = Time.timeScale;
		source.Play();
		Destroy(go, clip.length);
		return source;
	}
}
