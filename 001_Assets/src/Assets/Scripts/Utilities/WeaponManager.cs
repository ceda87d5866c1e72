/*
 * Runs a player's two equipped weapons, plus a knife attack and grenade throws, in a Photon
 * networked shooter. ClassConfig fills the two myWeapons slots from weaponList and starts the
 * first switch. Update reads key and scroll input each frame and starts coroutines for switching,
 * melee and grenades. A switch runs DeselectWeapon and then SelectWeapon: currentClassHolder is
 * the requested slot and weaponMode the shown one. Melee and grenades share the isMeleing flag, so
 * one blocks the other. Both hide the weapon with QuickDeselect and restore it with QuickSelect,
 * and RPCs on send mirror them to other clients.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Optics
{
    /// <summary>
    /// Per-optic settings for a weapon, chosen by index through currentOptics.
    /// </summary>
    public string opticsName;
    public GameObject opticsMesh;
    public Vector3 opticsPos;
    public float opticsFov;
    public int scopeType = 1;
    public float camFov = 45;
    public float opticsZoomTime = 0.35f;
    public Texture opticsTexture;
}

[System.Serializable]
public class Silencers
{
    /// <summary>
    /// Per-silencer settings, chosen by index through currentSilencer.
    /// </summary>
    public string silencerName;
    public GameObject silencerMesh;
    public bool isSilencer = true;
    public int sDamage = 12;
    public float sRange = 300;
    public float kickUp = 0.3f;
    public float kickLeft = -0.2f;
    public float kickRight = 0.2f;
}
[System.Serializable]
public class WeaponManager : MonoBehaviour 
{
	/// <summary>
	/// Two slots, primary and secondary; the scroll wheel wraps using this array's Length.
	/// </summary>
	public WeaponList[] myWeapons = new WeaponList[2];
	public WeaponList[] weaponList;
	public bool canControll;
	int previousClassHolder;
	public int currentClassHolder;
	public int weaponMode;
	/// <summary>
	/// Set true when a switch or quick hide starts; while true, Update skips all select, melee and
	/// grenade input.
	/// </summary>
	public bool isSwitching;
	public bool isReloading;
	public int currentAmmo;
	public int maxAmmo;
	public GUISkin mySkin;
	public FPScontroller fpscontroller;
	public CameraEffects cam;
	public Camera weaponCamera;
	
	public PhotonView send;
	public int myTeam;
	
	public float currentFOV = 80;
	public bool isAiming;
	public bool aimOnHold;
	
	//MELEE VARIABLES
	RaycastHit hit;
	Transform t;
	public LayerMask layerMask;
	/// <summary>
	/// Length of the knife raycast in world units.
	/// </summary>
	float mDistance = 1.4f;
	float mImpactForce = 300;
	string meleeName = "KNIFE";
	int Damage = 350;
	bool isMeleing;
	
	public GameObject playerGO;
	
	/// <summary>
	/// Pause after the knife raycast before the weapon is brought back.
	/// </summary>
	float waitFor = 0.5f;
	string attackAnimation = "Knife_Hit";
	string idleHoldAnimation = "Knife_Idle";
	
	public Animation meleeAnimation;
	public AudioClip meleeCloth;
	public AudioSource meleeSource;
	
	//GRENADA VAIRABLES
	
	public GameObject knifeGO;
	
	public Rigidbody[] grenades;
	/// <summary>
	/// Index into grenades, pull and nowThrow; Update treats 0 and 2 as the primary key's grenade
	/// and 1 and 3 as the secondary's.
	/// </summary>
	int nowThrowing;
	public Transform spawnPos;
	private float throwForce;
	private float fullThrowForce = 32;
	public AudioClip pullSound;
	public AudioClip throwSound;
	bool throwNade;
	public Animation grenadeAnimation;
	public string[] pull = new string[]{"GrenadePull", "GrenadePullFlash"};
	public string[] nowThrow = new string[]{"GrenadeThrow", "GrenadeThrowFlash"};
	public GameObject grenadeGO;
	public Texture[] grenadeTextures;
	
	public AudioClip showWeaponSound;
	int primaryNade;
	int secondaryNade = 1;
	public Texture2D crosshair;
	/// <summary>
	/// Crosshair size; OnGUI draws it at half of these values.
	/// </summary>
	float h = 16;
	float w = 16;
	
	//CANT WEAPON CONTROLL
	public bool cantWeaponSwitch;
	
	/// <summary>
	/// Grenades left per slot, starting at two each; ThrowGrenade decrements them and OnGUI hides a
	/// slot's icon at zero.
	/// </summary>
	int primaryNadeQ = 2;
	int secondaryNadeQ = 2;
	
	//weaponAttachments
	
	public int primarySil;
	public int primaryScope;
	public int primaryCamo;
	
	public int secondarySil;
	public int secondaryScope;
	public int secondaryCamo;
	
	public void Start()
	{
		t = transform;
		// The team comes from the Photon player's "Team" custom property, stored as text and
		// parsed to an int.
		myTeam = UnityScript.Lang.UnityBuiltins.parseInt(PhotonNetwork.player.customProperties["Team"].ToString());
		
		meleeAnimation[attackAnimation].speed = 1.2f;
		
		if(PlayerPrefs.HasKey("FOV"))
			currentFOV = PlayerPrefs.GetFloat("FOV");
		// Only a stored value of 1 changes aimOnHold here; any other value leaves the field's
		// inspector value.
		if(PlayerPrefs.HasKey("ToggleAim"))
			if(PlayerPrefs.GetInt("ToggleAim") == 1)
				aimOnHold = true;
	}
	
	/// <summary>
	/// wep1 and wep2 index weaponList; the Sil, Opt and Skin values are attachment indices written
	/// to each weapon and mirrored into the primary and secondary fields.
	/// </summary>
	public void ClassConfig(int wep1, int wep1Sil, int wep1Opt, int wep1Skin, int wep2, int wep2Sil, int wep2Opt, int wep2Skin, int nade, int nade2)
	{
		myWeapons[0] = weaponList[wep1];
		myWeapons[1] = weaponList[wep2];
		
		myWeapons[0].weapon.currentSilencer = wep1Sil;
		myWeapons[1].weapon.currentSilencer = wep2Sil;
		
		myWeapons[0].weapon.currentOptics = wep1Opt;
		myWeapons[1].weapon.currentOptics = wep2Opt;
		
		myWeapons[0].weapon.currentSkin = wep1Skin;
		myWeapons[1].weapon.currentSkin = wep2Skin;
		
		//weaponAttachments
		
		primarySil = wep1Sil;
		primaryScope = wep1Opt;
		primaryCamo = wep1Skin;
		
		secondarySil = wep2Sil;
		secondaryScope = wep2Opt;
		secondaryCamo = wep2Skin;
		primaryNade = nade;
		secondaryNade = nade2;
		
		// Setting both to 0 makes DeselectWeapon hide slot 0 and then select slot 0, so the
		// primary comes up first.
		currentClassHolder = 0;
		weaponMode = currentClassHolder;
		StartCoroutine(DeselectWeapon());
	}
	
	public void Update ()
	{
		// No weapon input is read while the cursor is unlocked.
		if (!Screen.lockCursor)
			return;
		
		//weapon select
		if(!isSwitching && !cantWeaponSwitch)
		{
			// Pressing the key for the slot already held does nothing.
			if(cInput.GetKeyDown("primaryw") && myWeapons.Length >= 1 && currentClassHolder != 0)
			{
				// The held weapon's CanEquip gates every switch; returning ends Update for this
				// frame, so the grenade release check below is also skipped.
				if(!myWeapons[weaponMode].weapon.CanEquip())
					return;
				currentClassHolder=0;
				StartCoroutine(DeselectWeapon());
			}
			else if(cInput.GetKeyDown("secondaryw") && myWeapons.Length >= 2 && currentClassHolder != 1)
			{
				if(!myWeapons[weaponMode].weapon.CanEquip())
					return;
				currentClassHolder=1;
				StartCoroutine(DeselectWeapon());
			}
		//MOUSE WHEEL
			if(cInput.GetAxis("Mouse ScrollWheel") > 0)
			{
				if(!myWeapons[weaponMode].weapon.CanEquip())
					return;
				// With two slots, scrolling up from slot 1 gives 2, which wraps to 0; the braced
				// block below runs on every scroll, not only after a wrap.
				currentClassHolder++;
				if(currentClassHolder > myWeapons.Length-1)
				currentClassHolder = 0;
				{
					StartCoroutine(DeselectWeapon());
				}
			}
			
			if(cInput.GetAxis("Mouse ScrollWheel") < 0)
			{
				if(!myWeapons[weaponMode].weapon.CanEquip())
					return;
				// Scrolling down from slot 0 gives -1, which wraps to the last slot, 1.
				currentClassHolder--;
				if(currentClassHolder < 0)
					currentClassHolder = myWeapons.Length-1;
				{
					StartCoroutine(DeselectWeapon());
				}
			}
			
			if(cInput.GetKeyDown("melee"))
			{
				// Melee and both grenades are gated by the held weapon's CanReload rather than
				// CanEquip.
				if(!myWeapons[weaponMode].weapon.CanReload())
					return;
			StartCoroutine(Attack());
			}
			if(cInput.GetKeyDown("primaryg"))
				if(!isMeleing)
					if(primaryNadeQ > 0)
					{
					if(!myWeapons[weaponMode].weapon.CanReload())
						return;
					StartCoroutine(PrepareToThrow(primaryNade));
					}
			if(cInput.GetKeyDown("secondaryg"))
				if(!isMeleing)
					if(secondaryNadeQ > 0)
					{
					if(!myWeapons[weaponMode].weapon.CanReload())
						return;
					StartCoroutine(PrepareToThrow(secondaryNade));
					}
		}
			
		// After the pull finishes, the throw fires once the matching key is up; a quick tap still
		// throws when the 0.7 s pull ends.
		if (throwNade)
		{
			if (nowThrowing == 0 || nowThrowing == 2)
			{
				if(cInput.GetKeyUp("primaryg") || !cInput.GetKey("primaryg"))
				StartCoroutine(ThrowGrenade());
			}
			else
			if (nowThrowing == 1 || nowThrowing == 3)
			{
				if(cInput.GetKeyUp("secondaryg") || !cInput.GetKey("secondaryg"))
				StartCoroutine(ThrowGrenade());
			}
		}
	}
	
	public IEnumerator DeselectWeapon()
	{
		isSwitching = true;
		// Camera motion uses the target slot's offsets and duration but the current slot's wait
		// value.
		StartCoroutine(cam.AimMotion(new Vector3(myWeapons[currentClassHolder].vertikaali, myWeapons[currentClassHolder].horizontaali, 0), myWeapons[currentClassHolder].laiks, myWeapons[weaponMode].wait));
		
		for(int i = 0; i < myWeapons.Length; i++)
		{
			myWeapons[i].weapon.DeselectWeapon();
		}
		
		// Waits for the outgoing weapon's switch time before hiding it and showing the requested
		// slot.
		yield return new WaitForSeconds(myWeapons[weaponMode].wepSwitchTime);
		
		myWeapons[weaponMode].wepController.SetActive(false);
		SelectWeapon(currentClassHolder);
	}
	
	public void SelectWeapon (int selected) 
	{
		myWeapons[selected].wepController.SetActive(true);
		StartCoroutine(myWeapons[selected].weapon.SelectWeapon());
		weaponMode = selected;
	}
	
	/// <summary>
	/// Hides the weapon, plays the knife swing and raycasts 0.25 s in. It then applies damage and
	/// effects, waits waitFor and restores the weapon.
	/// </summary>
	public IEnumerator Attack()
	{
		if (isMeleing)
			yield break;
		
		isMeleing = true;
		
		QuickDeselect(4f);
		knifeGO.SetActive(true);
		
		send.RPC("Knife", PhotonTargets.Others);
		
		weaponCamera.fieldOfView = 35;
		
		meleeAnimation.Play(attackAnimation);
		
		meleeSource.PlayOneShot(meleeCloth, 0.6f);
		StartCoroutine(cam.AimMotion(new Vector3(2, 4, 0), 0.3f, 0.25f));
		yield return new WaitForSeconds(0.25f);
		
		Vector3 fwd = t.TransformDirection (Vector3.forward);
		
		// The ray starts at this transform, points along its forward, and only hits layers in
		// layerMask.
		if (Physics.Raycast (t.position, fwd, out hit, mDistance, layerMask.value))
		{
			var hitPoint = hit.point;
			var hitRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
			
			// Enemy colliders take body-part damage with the attacker's name and team.
			// Damage-tagged objects get ApplyDamage, and everything else only gets the hit effect
			// RPC.
			if(hit.transform.tag == "Enemy")
			{
				BodyPartDamage part = hit.collider.GetComponent(typeof(BodyPartDamage)) as BodyPartDamage;
				part.ReceiveDamage(Damage, playerGO.name, t.position, meleeName, myTeam);
				
				send.RPC("MeleeHit", PhotonTargets.All, hitPoint, hitRotation, 1);
			}
			else
			if(hit.transform.tag == "Damage")
			{
				hit.collider.SendMessage("ApplyDamage", Damage);
				
				send.RPC("MeleeHit", PhotonTargets.All, hitPoint, hitRotation, 2);
			}
			else
			send.RPC("MeleeHit", PhotonTargets.All, hitPoint, hitRotation, 2);
			
			// Pushes any hit rigidbody with 300 units of force along the swing direction.
			if (hit.rigidbody)
				hit.rigidbody.AddForceAtPosition(mImpactForce * fwd, hitPoint);
		}
			
		yield return new WaitForSeconds(waitFor);
		
		QuickSelect();
		knifeGO.SetActive(false);
		isMeleing = false;
	}
	
	public void QuickDeselect (float deselectTimer)
	{
		isSwitching = true;
		
		myWeapons[weaponMode].weapon.QuickDeselectWeapon(deselectTimer);
	}
	
	public void QuickSelect ()
	{
		StartCoroutine(myWeapons[weaponMode].weapon.QuickSelectWeapon());
		meleeSource.PlayOneShot(showWeaponSound, 0.05f);
	}
	
	public void OnGUI()
	{
	//---------------------------AMMO
		GUI.Label (new Rect (Screen.width - 277,Screen.height - 62, 277, 62), " /" + maxAmmo, mySkin.customStyles[2]); //Max.Ammo
		GUI.Label (new Rect (Screen.width -105,Screen.height -60,200,80), "" + currentAmmo, mySkin.customStyles[0]); //Ammo
		
		if(primaryNadeQ != 0)
		{
			GUI.DrawTexture(new Rect(Screen.width - 53, Screen.height - 112, 50, 50), grenadeTextures[primaryNade]);
			GUI.Label (new Rect (Screen.width - 20, Screen.height - 110, 10, 20), "<b>" + primaryNadeQ + "</b>");
		}
		
		if(secondaryNadeQ != 0)
		{
			GUI.DrawTexture(new Rect(Screen.width - 102, Screen.height - 112, 50, 50), grenadeTextures[secondaryNade]);
			GUI.Label (new Rect (Screen.width - 68, Screen.height - 110, 10, 20), "<b>" +  secondaryNadeQ + "</b>");
		}
			
	// Uses raw Input keys G and F, not cInput, so the crosshair appears only while one of those
	// keys is held.
	if (throwNade)
		if (Input.GetKey(KeyCode.G) || Input.GetKey(KeyCode.F))
		{
		Vector2 center = new Vector2(Screen.width/2, Screen.height/2);	
		// With w and h at 16, this draws an 8x8 texture whose corner is 4 pixels up and left of
		// the screen centre.
		Rect position = new Rect(center.x - w/4, center.y - h/4, w/2, h/2);
		GUI.DrawTexture(position, crosshair);
		}
	}
		
	public IEnumerator PrepareToThrow(int selected)
	{	
		if (isMeleing)
			yield break;
			grenadeGO.SetActive(true);
			nowThrowing = selected;
		// Cleared before the pull, so Update cannot throw until the pull loop sets it true.
		throwNade = false;
		isMeleing = true;
		QuickDeselect(1.8f);
		yield return new WaitForSeconds(0.2f);
		weaponCamera.fieldOfView = 34;
		send.RPC("Pull", PhotonTargets.Others);	
		grenadeAnimation[pull[nowThrowing]].speed = 1.3f;
		grenadeAnimation.Play(pull[nowThrowing]);
		
		meleeSource.PlayOneShot(pullSound, 0.4f);
		// Counts 0.7 s down by frame time, then marks the grenade ready to release.
		float pullTimer = 0.7f;
		while (pullTimer > 0)
		{
			pullTimer -= Time.deltaTime;
			yield return null;
		}
		throwNade = true;
	}
	
	public IEnumerator ThrowGrenade()
	{
		// Update may start this on several frames, but throwNade is cleared before the first
		// yield, so only one run throws.
		if (throwNade)
		{
		send.RPC("Throws", PhotonTargets.Others);
		throwNade = false;
		grenadeAnimation.Play(nowThrow[nowThrowing]);
		meleeSource.PlayOneShot(throwSound, 0.6f);
		yield return new WaitForSeconds(0.25f);
		Vector3 forward = spawnPos.forward;
		// Aiming steeply down halves the force and skips the camera kick: 32 gives a force of
		// forward times 960, and 16 gives 480.
		float forceDirection = forward.y <= -0.6f ? -1 : 1;
		
		if(forceDirection == 1)
		{
			throwForce = fullThrowForce;
			StartCoroutine(cam.AimMotion(new Vector3(6, -6, 0), 0.15f, 0));
		}
		else
		throwForce = fullThrowForce/2;
			
		Rigidbody nadeClone = (Rigidbody)Instantiate(grenades[nowThrowing], spawnPos.position, spawnPos.rotation);
		var force = forward * 30 * throwForce;
		nadeClone.AddForce(force);
		nadeClone.name = playerGO.name;
		
			//NADE COUNT
		
		if(nowThrowing == 0 || nowThrowing == 2)
			primaryNadeQ = primaryNadeQ - 1;
		else
		if(nowThrowing == 1 || nowThrowing == 3)
			secondaryNadeQ = secondaryNadeQ - 1;	
		
		// Sends the same position, rotation, force and grenade index so other clients spawn a
		// matching grenade.
		send.RPC("NetGrenade", PhotonTargets.Others, spawnPos.position, spawnPos.rotation, force, nowThrowing);
		// The sixth throw in a match (count 6 > 5) sends BanPlayer with 4 to the
		// GameManager-tagged object and blocks weapon input.
		nadesInMatch++;
		if(nadesInMatch > 5)
		{
			GameObject GM = GameObject.FindWithTag("GameManager");
			GM.SendMessage("BanPlayer", 4);
			
			DisableWeapons();
		}
		yield return new WaitForSeconds(0.3f);
		QuickSelect();
		isMeleing = false;
		grenadeGO.SetActive(false);
 		}
	}
	int nadesInMatch;
	/// <summary>
	/// Only blocks Update's input section; a grenade already pulled can still be released.
	/// </summary>
	public void DisableWeapons () {cantWeaponSwitch = true;}
	public void EnableWeapons () {cantWeaponSwitch = false;}
	
	/// <summary>
	/// Rereads the stored FOV and passes it on to the weapon in the shown slot.
	/// </summary>
	public void SetFOV () 
	{
		currentFOV = PlayerPrefs.GetFloat("FOV");
		if (myWeapons[weaponMode].weapon != null)
			myWeapons[weaponMode].weapon.GetFOV();
	}
	
	/// <summary>
	/// Rereads the aim preference and copies it into the shown weapon's aim field.
	/// </summary>
	public void SetAIM ()
	{
		if (PlayerPrefs.GetInt("ToggleAim") == 1)
			aimOnHold = true;
		else
			aimOnHold = false;
		
		if (myWeapons[weaponMode].weapon != null)
			myWeapons[weaponMode].weapon.aim = aimOnHold;
	}
}
