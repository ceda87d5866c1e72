using UnityEngine;

// The network side of a player: which copy is the local one, and whether it is dead. The local copy sends its place
// and stance through its observed PhotonView, and the copies of the other players take them. On those copies it hands
// their movement on to the animations: how fast they move, whether they stand on the ground and what it is made of
// (the ground's tag). It also takes what the other players' weapons send: hits, shots, tracers, reloads, knife and
// grenades, and the weapon in their hands.
[System.Serializable]
public class NetworkHendler : MonoBehaviour
{
	public bool localPlayer;
	public bool dead;
	public NetworkPlayerAnimations anims;
	public FPScontroller controller;
	public ClassHandler classes;
	// The impact effects: on a player (hit type 1) and on a surface (hit type 2).
	public GameObject[] impacts;
	// The place and rotation last received, which the copy moves toward on each frame.
	Vector3 correctPosition;
	Quaternion correctRotation;
	int weaponInHands;
	bool silencer;

	void Start()
	{
		correctPosition = transform.position;
		correctRotation = transform.rotation;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(controller.crouchState);
		}
		else
		{
			correctPosition = (Vector3)stream.ReceiveNext();
			correctRotation = (Quaternion)stream.ReceiveNext();
			anims.state = (int)stream.ReceiveNext();
		}
	}

	void Update()
	{
		if (localPlayer || dead || Time.deltaTime <= 0)
			return;
		Vector3 position = Vector3.Lerp(transform.position, correctPosition, Time.deltaTime * 5);
		anims.vel = (position - transform.position) / Time.deltaTime;
		transform.position = position;
		transform.rotation = Quaternion.Slerp(transform.rotation, correctRotation, Time.deltaTime * 5);
		RaycastHit hit;
		float ground = 0;
		anims.curMat = "Untagged";
		if (Physics.Raycast(position, Vector3.up * -1, out hit, 1.2f, ~(1 << 2)))
		{
			ground = hit.point.y;
			anims.curMat = hit.collider.tag;
		}
		anims.grounded = position.y - 1 <= ground + 0.1f;
	}

	WeaponNew Weapon()
	{
		return classes.weaponManager.weaponList[weaponInHands].weapon;
	}

	// A shot that hit: its impact and, on the shooter's copies (the shooter sends OneShot only for a miss), its sound.
	[RPC]
	void Hit(Vector3 point, Quaternion rotation, int type)
	{
		Instantiate(impacts[type - 1], point, rotation);
		if (!localPlayer)
			OneShot();
	}

	[RPC]
	void MeleeHit(Vector3 point, Quaternion rotation, int type)
	{
		Instantiate(impacts[type - 1], point, rotation);
	}

	[RPC]
	void ShotTracer(Vector3 position, Quaternion rotation, float ax, float ay)
	{
		GameObject tracer = (GameObject)Instantiate(Weapon().tracerPrefab, position, rotation);
		tracer.rigidbody.velocity = rotation * new Vector3(ax, ay, 1) * Weapon().bulletSpeed;
	}

	[RPC]
	void OneShot()
	{
		if (silencer)
			anims.soundsGO.PlayOneShot(Weapon().soundFireSilenced, Weapon().fireVolSilenced);
		else
			anims.soundsGO.PlayOneShot(Weapon().soundFire, Weapon().fireVol);
	}

	[RPC]
	void ReloadWeapon()
	{
		anims.soundsGO.PlayOneShot(Weapon().soundReload, Weapon().reloadVol);
	}

	[RPC]
	void Knife()
	{
		anims.soundsGO.PlayOneShot(classes.weaponManager.meleeCloth, 0.6f);
	}

	[RPC]
	void Pull()
	{
		anims.soundsGO.PlayOneShot(classes.weaponManager.pullSound, 0.4f);
	}

	[RPC]
	void Throws()
	{
		anims.soundsGO.PlayOneShot(classes.weaponManager.throwSound, 0.6f);
	}

	// The weapon of that index goes into the hands, the others out of sight; the animations follow its kind.
	[RPC]
	void WepQuick(int weaponIndex)
	{
		weaponInHands = weaponIndex;
		for (int i = 0; i < classes.remoteWeapons.Length; i++)
			classes.remoteWeapons[i].gameObject.SetActive(i == weaponIndex);
		anims.rifle = Weapon().wepType != WeaponType.Pistol;
		WepSilencer(silencer);
	}

	[RPC]
	void WepCon(int weaponIndex, bool silencerOn)
	{
		silencer = silencerOn;
		WepQuick(weaponIndex);
	}

	// The silencer on the weapon in the hands: its first options are none and the silencer.
	[RPC]
	void WepSilencer(bool silencerOn)
	{
		silencer = silencerOn;
		GameObject[] options = classes.remoteWeapons[weaponInHands].firstOptions;
		for (int i = 0; i < options.Length; i++)
			options[i].SetActive(i == (silencerOn ? 1 : 0));
	}

	// A grenade that another player threw: a copy here, which leaves the blinding to the thrower's own.
	[RPC]
	void NetGrenade(Vector3 position, Quaternion rotation, Vector3 force, int nowThrowing)
	{
		Rigidbody nade = (Rigidbody)Instantiate(classes.weaponManager.grenades[nowThrowing], position, rotation);
		nade.AddForce(force);
		nade.name = gameObject.name;
		SpawnFlashGrenade flash = (SpawnFlashGrenade)nade.GetComponent(typeof(SpawnFlashGrenade));
		if (flash)
			flash.localGrenade = false;
	}
}
