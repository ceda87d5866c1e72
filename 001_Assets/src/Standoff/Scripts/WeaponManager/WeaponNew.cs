/*
 * A first-person networked gun that reads player input each frame and, from it, fires, reloads,
 * aims, draws and holsters the weapon. Shots are hitscan raycasts from pos, with random spread,
 * distance-scaled damage, optional penetration, and effects that are mirrored to other clients
 * through Photon RPCs. Update drives aiming and camera zoom. FixedUpdate counts down the fire
 * cooldown, and coroutines time the draw, reload, bolt cycle and recoil. The selected optics and
 * silencer entries supply the aim pose, zoom and ballistic values. Ammo and aim state are written
 * back to the shared WeaponManager every frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WeaponNew : MonoBehaviour {
	public string weaponName = "M4";
	public int weaponIndex;
	public WeaponType wepType = WeaponType.Rifle;
	public FireMode fireMode = FireMode.Semi;
	public Zooming zoomType = Zooming.Simple;
		
	/// <summary>
	/// Only the entry at currentOptics is applied by InitWeapon; it supplies the aim position, the
	/// weapon-camera and main-camera target FOVs, the zoom mode and the zoom time.
	/// </summary>
	public Optics[] wepOptics;
	public int currentOptics;
	
	/// <summary>
	/// The entry at currentSilencer supplies damage, range, kick angles and the silencer flag, so
	/// those values come from here rather than from public fields.
	/// </summary>
	public Silencers[] wepSilencer;
	public int currentSilencer;

	public bool silencerOn;
	
	public LayerMask layerMask;
	private int dmg;
	public float distMultiplier = 25.0f;
	public float maxDist = 100.0F;
	public int bulletsPerMag = 50;
	/// <summary>
	/// Counts reserve rounds, not whole magazines: AddAmmo adds bulletsPerMag per magazine, and
	/// Reload subtracts the rounds it moves into currentMag.
	/// </summary>
	public int magazines = 5;
	/// <summary>
	/// Cooldown in seconds that is loaded into canFireC after each shot or burst; 0.09 gives about
	/// 11 shots per second on full auto.
	/// </summary>
	public float fireRate = 0.09f;
	private float range;
	public float force = 200.0F;
	
	public int setPenetrationVal;
	
	public bool withPenetration = false;
	private int burstFire = 3;
	private float burstRate = 0.07f;
	private Vector3 walkPosition = Vector3.zero;
	private Vector3 aimPosition;
	private Vector3 targetPos;
	public float aimSpeed = 0.25f;
	public float zoomSpeed = 0.5f;
	private float currentCamFOV;
	public float weaponFOV = 36;
	private float currentFOV;
	public Transform kickGO;
			
	public float returnSpeed = 2.0f;
	private float kickUp;
	private float kickLeft;
	private float kickRight;
	public float kbtime = 0.1f;
	
	public bool bolt = false;
	public bool boltReqired = false;
	/// <summary>
	/// Starts true, but SelectWeapon and QuickSelectWeapon reset it to false before the weapon can
	/// be used.
	/// </summary>
	private bool scoped = true;
	private Texture scopeTexture;
	public Texture scopeBackgroundText;
	private float scopeTime;
	public bool startBoltReload;
	
	public bool boltReloaded = true;
	public float baseSpreadAim = 0.003f;
	public float maxSpreadAim = 1.0f;
	
	public float baseSpreadHip = 3.0f;
	public float maxSpreadHip = 7.0f;
	private float maxSpread;
	private float minSpread;
	
	/// <summary>
	/// Current spread, clamped each Update between minSpread and maxSpread (hip or aim values); it
	/// scales the random ray offset in FireOneBullet.
	/// </summary>
	public float spr;
	
	public float spreadIncrease = 1.0f;
	public float spreadDecrease = 4.0f;
	
	public bool playOutOfAmmoAnim = false;
		
	public Animation weaponAnim;
	public string reloadAnim = "M4_Reload";
	public string fireAnim = "M4_Fire";
	public string drawAnim = "M4_Draw";
	public string idleAnim = "M4_Idle";
	public string putDownAnim = "M4_Down";
	public string drawFast = "M4_DrawFast";
	public string putDownFast = "M4_DownFast";
	
	public string boltAnim = "AWPBolt";
		
	public string fireEmpty = "Deagle_Fire_Empty";
	public string fireLast = "Deagle_Fire_Last";
	public string reloadEmpty = "Deagle_Reload_Empty";
	
	
	public float drawTime = 1.5f;
	public float quickDrawTime = 1f;
	public float reloadTime = 2.5f;
	public float reloadAnimSpeed = 1.3f;
	public float downAnimSpeed = 1.0f;
	public float drawAnimSpeed = 4.0f;
	public float fireAnimSpeed = 2.0f;
	public float wepReturnTime = 0.2f;
	
	public AudioSource wepSounds;
	public AudioClip soundDown;
	public AudioClip soundDraw;
	public AudioClip soundFire;
	public AudioClip soundFireSilenced;
	public AudioClip soundReload;
	public AudioClip soundEmpty;
	public AudioClip switchModeSound;
	public AudioClip aimInSound;
	public AudioClip aimOutSound;
	
	public float fireVol = 0.5f;
	public float fireVolSilenced = 0.5f;
	public float reloadVol = 0.3f;
	
	private bool _draw;
	private bool burstActive;
	public bool canFire;
	public bool isFiring { get { return canFireC > 0 || burstActive; } }
	
	private float mainFOV = 80.0f;
	
	/// <summary>
	/// Remaining fire cooldown in seconds; above zero it blocks shots and pauses spread recovery.
	/// </summary>
	private float canFireC;
	
	private Transform _trans;
	
	private RaycastHit raycast;
	
	private bool drawing;
	
	private int currentMag;
	
	private float currentFOVWeapon;
	
	private float zoomRateMain;
	
	private float zoomRateWeapon;
	
	/// <summary>
	/// Shots since the last reload, checked against maxBullets by PatronuPaarbaude.
	/// </summary>
	private int passedbullets = 0;
	
	private int maxBullets;
	
	public KickAnim ki;
	public bool running;
	public bool weaponActive;
	public bool aiming;
	public bool noReload;
	public bool isOut;
	public bool aim;
	public bool holstered;
	public bool pauseFromRun;
	public int myTeam;
	
	public GameObject playerGO;
	public WeaponManager wepManager;
	public GameObject weaponCamera;
	public GameObject mainCamera;
	public PhotonView send;
	public ParticleEmitter[] emitters;
	public ParticleEmitter[] emittersSilenced;
	public Transform pos;
	private bool silencerDmg;
	public bool handsRun;
	
	public GameObject bulletPrefab;
	public GameObject tracerPrefab;
	public float bulletSpeed = 250;
	public Transform tracerPos;
	public int shotsPerTracer = 3;
	/// <summary>
	/// Shot counter for tracers; every shotsPerTracer-th shot sends a ShotTracer RPC and resets it.
	/// </summary>
	private int passedTracers;
	
	public Renderer[] weaponRenderer;
	public Material[] skins;
	public int currentSkin;
	
		/// <summary>
		/// InitWeapon has to run before GetFOV, because GetFOV divides by the zoomRateWeapon value
		/// that InitWeapon takes from the optics entry.
		/// </summary>
		public virtual void Start() {
		_trans = transform;
		InitWeapon();
		GetFOV();
	}
	
		public virtual void InitWeapon() {
		currentMag = bulletsPerMag;
		myTeam = wepManager.myTeam;
		maxBullets = bulletsPerMag;
		
		if (fireLast != string.Empty)
			weaponAnim[fireLast].speed = fireAnimSpeed;
			
		if (reloadEmpty != string.Empty)
			weaponAnim[reloadEmpty].speed = reloadAnimSpeed;
		
		weaponAnim[fireAnim].speed =  fireAnimSpeed;
		weaponAnim[reloadAnim].speed = reloadAnimSpeed;
		weaponAnim[drawAnim].speed = drawAnimSpeed;
		weaponAnim[putDownAnim].speed = downAnimSpeed;
		weaponAnim[drawFast].speed = 1.1f;
						
		// Out-of-range indices fall back to 0, so wepOptics, wepSilencer and skins each need at
		// least one entry.
		if (currentOptics >= wepOptics.Length || currentOptics < 0)
			currentOptics = 0;
				
		if (wepOptics[currentOptics].opticsMesh != null)
			wepOptics[currentOptics].opticsMesh.SetActive(true);
			
		aimPosition = wepOptics[currentOptics].opticsPos;
		currentFOV = wepOptics[currentOptics].opticsFov;
		zoomType = (Zooming)wepOptics[currentOptics].scopeType;
		currentCamFOV = wepOptics[currentOptics].camFov;
		zoomRateWeapon = wepOptics[currentOptics].opticsZoomTime;
		
		if (wepOptics[currentOptics].opticsTexture != null)
			scopeTexture = wepOptics[currentOptics].opticsTexture;
		
		if (currentSilencer >= wepSilencer.Length || currentSilencer < 0)
			currentSilencer = 0;		
		
		if (wepSilencer[currentSilencer].silencerMesh != null)
			wepSilencer[currentSilencer].silencerMesh.SetActive(true);
		
		dmg = wepSilencer[currentSilencer].sDamage;
		range = wepSilencer[currentSilencer].sRange;
		kickUp = wepSilencer[currentSilencer].kickUp;
		kickLeft = wepSilencer[currentSilencer].kickLeft;
		kickRight = wepSilencer[currentSilencer].kickRight;
		silencerOn = wepSilencer[currentSilencer].isSilencer;
		
		if (currentSkin >= skins.Length || currentSkin < 0)
			currentSkin = 0;
		
		if (weaponRenderer != null)
			WeaponSkin(currentSkin);
			
		// Buffered so players who join later also receive the silencer state.
		send.RPC("WepSilencer", PhotonTargets.OthersBuffered, silencerOn);
	}
	
		public virtual void Update () {
		
		// Nothing in the weapon updates while the cursor is unlocked: no input, no aim movement
		// and no spread recovery.
		if (!Screen.lockCursor)
			return;
			
		// Pushes reserve and magazine counts to the manager each frame, for use outside this
		// class.
		wepManager.maxAmmo = magazines;
		wepManager.currentAmmo = currentMag;
		
		if (weaponActive)
		{
			// Auto calls the fire path every frame the key is held, and the canFireC cooldown
			// limits the rate. Semi fires once per press and, when boltReqired is set, only after
			// the bolt has been cycled. Burst starts one three-shot coroutine per press.
			if (cInput.GetKey("fire"))
				if (fireMode == FireMode.Auto)
					FireFromFixedUpdate();
				else if (fireMode == FireMode.Semi)
				{
					if (cInput.GetKeyDown("fire"))
						if (boltReqired)
						{
							if (boltReloaded)
								FireFromFixedUpdate();
						} else FireFromFixedUpdate();
				}
				else if (fireMode == FireMode.Burst && cInput.GetKeyDown("fire"))
					StartCoroutine(FireBurst());
								
			if (cInput.GetKeyDown("reload"))
				StartCoroutine(Reload());
		}

		// With aim set from wepManager.aimOnHold, each press flips isOut; otherwise isOut follows
		// whether the key is held.
		if (aim)
		{
			if (cInput.GetKeyDown("aim"))
				isOut = !isOut;
		}
		
		else if (cInput.GetKey("aim"))
			isOut = true;
		
		else
			isOut = false;

		if (zoomType == Zooming.Simple)
		{
			if (isOut && !running && !noReload && weaponActive && _draw && !pauseFromRun)
			{
				if (!aiming)
				{
					aiming = true;
					// The offset is stored once, and each frame moves targetPos / aimSpeed *
					// deltaTime, so the move takes about aimSpeed seconds (0.25 s by default)
					// whatever the distance.
					targetPos = aimPosition - _trans.localPosition;
					wepSounds.PlayOneShot(aimInSound, 0.1f);
				}
				
				if (_trans.localPosition != aimPosition && aiming)
				{
					// Snaps to the target when the remaining distance is shorter than one frame's
					// step, which avoids overshooting and jitter around it.
					if (Mathf.Abs(Vector3.Distance(_trans.localPosition, aimPosition)) < (targetPos.magnitude / aimSpeed) * Time.deltaTime)
						_trans.localPosition = aimPosition;
						
					else 
						_trans.localPosition += targetPos / aimSpeed * Time.deltaTime;
				}
			}
			else 
			{
				if (aiming)
				{	
					aiming = false;
					targetPos = walkPosition - _trans.localPosition;
					wepSounds.PlayOneShot(aimOutSound, 0.05f);
				}
				if (Mathf.Abs(Vector3.Distance(_trans.localPosition, walkPosition)) < (targetPos.magnitude / aimSpeed) * Time.deltaTime)
					_trans.localPosition = walkPosition;
					
				else 
					_trans.localPosition += targetPos / aimSpeed * Time.deltaTime;
					
					
			}
			
			if (aiming)
			{
				maxSpread = maxSpreadAim;
				minSpread = baseSpreadAim;
				
				// zoomRateMain is the main FOV divided by 0.35, for example 80 / 0.35 ≈ 229
				// degrees per second; the clamp after the zoom branches keeps the result between
				// currentCamFOV and mainFOV.
				mainCamera.camera.fieldOfView -= Time.deltaTime * zoomRateMain;
				
				if (weaponActive)
					weaponCamera.camera.fieldOfView -= Time.deltaTime * currentFOVWeapon;
			}
			else 
			{	
				maxSpread = maxSpreadHip;
				minSpread = baseSpreadHip;
			
				mainCamera.camera.fieldOfView += Time.deltaTime * zoomRateMain;
				
				if (weaponActive)
				weaponCamera.camera.fieldOfView += Time.deltaTime * currentFOVWeapon;
			}
			
			wepManager.isAiming = aiming;

		}
		
		// Scope optics: the weapon moves to the aim pose, and after aimSpeed seconds its renderers
		// are hidden and OnGUI draws the scope overlay.
		if (zoomType == Zooming.Scope)
		{
			if (isOut && !running && !noReload && _draw && !pauseFromRun)
			{
				// Trying to scope with an uncycled bolt starts the bolt cycle instead, and returns
				// before the FOV clamps and the spread update for this frame.
				if (!aiming && !boltReloaded)
				{
					StartCoroutine("ReloadBolt");
					return;
				}
				if (!aiming)
				{	
					aiming = true;
					targetPos = aimPosition - _trans.localPosition;
					// The point in time at which the scope overlay replaces the weapon model.
					scopeTime = Time.time + aimSpeed;
					wepSounds.PlayOneShot(aimInSound, 0.1f);
				}
				
				if (_trans.localPosition != aimPosition && aiming)
				{
					if (Mathf.Abs(Vector3.Distance(_trans.localPosition, aimPosition)) < (targetPos.magnitude / aimSpeed) * Time.deltaTime)
						_trans.localPosition = aimPosition;
						
					else 
						_trans.localPosition += targetPos / aimSpeed * Time.deltaTime;
				}
				
				
				if (Time.time >= scopeTime)
				{
					if (!scoped)
					{
						RendererBool(false);
						scoped = true;
					}
				}
			}
			else 
			{
				if (aiming)
				{	
					aiming = false;
					targetPos = walkPosition - _trans.localPosition;
					RendererBool(true);
					scoped = false;
					wepSounds.PlayOneShot(aimOutSound, 0.07f);
				}
				
				if (Mathf.Abs(Vector3.Distance(_trans.localPosition, walkPosition)) < (targetPos.magnitude / aimSpeed) * Time.deltaTime)
					_trans.localPosition = walkPosition;
					
				else 
					_trans.localPosition += targetPos / aimSpeed * Time.deltaTime;
					
					
			}
			
			if (scoped)
			{
				maxSpread = maxSpreadAim;
				minSpread = baseSpreadAim;
				
				// Zooms in at currentCamFOV / zoomSpeed degrees per second, down to the optic's
				// camera FOV.
				mainCamera.camera.fieldOfView -= (currentCamFOV * Time.deltaTime) / zoomSpeed;
			}
			else 
			{	
				maxSpread = maxSpreadHip;
				minSpread = baseSpreadHip;
			
				// Dividing by 0.01 gives 100 times mainFOV per second, so leaving the scope
				// restores the full FOV almost at once, within the clamp below.
				mainCamera.camera.fieldOfView += (mainFOV * Time.deltaTime) / 0.01f;
			}
			
			// The bolt cycles only while not scoped: aiming stops and resets a running cycle, and
			// unscoping starts it again.
			if (!boltReloaded && !noReload)
				if (aiming)
			{
				StopCoroutine("ReloadBolt");
				ResetBolt();
			} else StartCoroutine("ReloadBolt");
			
			wepManager.isAiming = aiming;
		}
		
		if (weaponActive)
			weaponCamera.camera.fieldOfView = Mathf.Clamp(weaponCamera.camera.fieldOfView, currentFOV, weaponFOV);
		
		mainCamera.camera.fieldOfView = Mathf.Clamp(mainCamera.camera.fieldOfView, currentCamFOV, mainFOV);
		
		// Spread shrinks at spreadDecrease per second only while no shot cooldown is running;
		// Recoil adds spreadIncrease per shot.
		if (canFireC <=0)
			spr -= spreadDecrease * Time.deltaTime;
		
				
		spr = Mathf.Clamp(spr, minSpread, maxSpread);
	}
	
		public virtual void OnGUI () {
		if (zoomType == Zooming.Scope && scoped)
		{
			int size;
				int backgroundSize;
			
			// Screens taller than 900 pixels get a larger scope overlay.
			if (Screen.height > 900)
			{
				size = 500;
				backgroundSize = 1100;
			} else
			{	
				size = 160;
				backgroundSize = 300;
			}
			
			// Centres the texture and grows it by size; with a 1920-wide screen, a 512-wide
			// texture and size 500, x = (1920 - 512) / 2 - 250 = 454 and the width is 1012.
			GUI.DrawTexture(new Rect((Screen.width - scopeTexture.width) / 2 - size / 2, (Screen.height - scopeTexture.height) / 2 - size / 2, scopeTexture.width + size, scopeTexture.height + size), scopeTexture);
			
			// The background is drawn at eight times its texture size plus backgroundSize, centred
			// the same way.
			GUI.DrawTexture(new Rect((Screen.width - scopeBackgroundText.width * 8) / 2 - backgroundSize / 2, (Screen.height - scopeBackgroundText.height * 8) / 2 - backgroundSize / 2, scopeBackgroundText.width * 8 + backgroundSize, scopeBackgroundText.height * 8 + backgroundSize), scopeBackgroundText);
		}
	}
	
		public virtual void FixedUpdate() {
		// The cooldown runs on fixed time, so the fire rate does not depend on frame rate.
		if (canFireC > 0)
			canFireC -= Time.fixedDeltaTime;
	}
	
		/// <summary>
		/// Fires when the cooldown has expired and the weapon is not drawing, reloading or empty.
		/// An empty magazine plays the dry-fire feedback instead.
		/// </summary>
		public virtual void FireFromFixedUpdate() {
		if (canFireC <= 0)
			if (drawing || noReload || currentMag <= 0)
				{
					if (currentMag == 0)
							StartCoroutine(OutOfAmmo());
				}
					
					else 
					{
						FireOneBullet();	
						canFireC = fireRate;
					}
	}
		/// <summary>
		/// Fires burstFire shots burstRate seconds apart, then starts the cooldown. While it runs,
		/// burstActive blocks another burst and any reload. If a cooldown is still running, nothing
		/// fires.
		/// </summary>
		public virtual IEnumerator FireBurst () {
		if (noReload || burstActive || currentMag <= 0 || drawing)
		{
			if (currentMag == 0)
				StartCoroutine(OutOfAmmo());
				
			yield break;
		}
		
		if (canFireC <= 0)
		{
			for (int i = 0; i < burstFire; i++) 
			{	
				burstActive = true;
				
				if (currentMag > 0)
					FireOneBullet();
					
				yield return new WaitForSeconds(burstRate);
			}
			
			canFireC = fireRate;
		}

		burstActive = false;
	}
		/// <summary>
		/// Returns before spending ammo if the manager forbids weapon switching or the player is
		/// running. A bolt weapon needs re-cycling after every shot.
		/// </summary>
		public virtual void FireOneBullet() {
		// One bullet
			if (wepManager.cantWeaponSwitch || running)
				return;

		if (bolt)
			boltReloaded = false;
		
		// Random offsets of up to ±0.01·spr are applied to the forward vector in pos space; with
		// spr 3 that is ±0.03, roughly 1.7 degrees.
		float randAX = Random.Range(-0.01f, 0.01f) * spr;
		float randAY = Random.Range(-0.01f, 0.01f) * spr;
		
			Vector3 dir = pos.TransformDirection(new Vector3(randAX, randAY, 1));
			
			passedTracers++;
						
			if (Physics.Raycast(pos.position, dir, out raycast, range, layerMask.value)) 
			{
				
			Quaternion decalRotation = Quaternion.FromToRotation(Vector3.up, raycast.normal);
		
			if (raycast.transform.tag == "Enemy") 
			{
				// The bonus falls off linearly to zero at maxDist: dmg 30 at distance 20 with
				// maxDist 100 gives sw 0.8 and damage 30 + (int)(0.8 * 25) = 50; at 100 or more it
				// is just dmg.
				float sw = 1f - Mathf.Clamp01(raycast.distance / maxDist);
				int damage = 0;
				
				if (sw < 0)
					damage = dmg;
				else
					damage = dmg + (int)(sw * distMultiplier);
				
				BodyPartDamage bpd = raycast.collider.GetComponent(typeof(BodyPartDamage)) as BodyPartDamage;
				bpd.ReceiveDamage(damage, playerGO.name, _trans.position, weaponName, myTeam);
				
				// The last argument is 1 for enemy body-part hits and 2 for any other surface.
				send.RPC("Hit", PhotonTargets.All, raycast.point, decalRotation, 1);
					
					if (withPenetration) {	
							
							// A short 0.7-unit ray continues along the shot from the hit point and
							// deals the base dmg, without the distance bonus, to an Enemy collider
							// behind it.
							RaycastHit snd = new RaycastHit();
								
								if (Physics.Raycast(raycast.point, dir, out snd, 0.7f, layerMask.value)) 
								if (snd.transform.tag == "Enemy") 
								{
									BodyPartDamage hd = snd.collider.GetComponent(typeof(BodyPartDamage)) as BodyPartDamage;
									hd.ReceiveDamage(dmg, playerGO.name, _trans.position, weaponName, myTeam);
								}
							}
						}
						
						else if (raycast.transform.tag == "Damage")
						{
							raycast.collider.SendMessage("ApplyDamage", dmg);
							send.RPC("Hit", PhotonTargets.All, raycast.point, decalRotation, 2);
						}
						else {
						send.RPC("Hit", PhotonTargets.All, raycast.point, decalRotation, 2);
						}
	
							if (raycast.rigidbody)
							raycast.rigidbody.AddForceAtPosition(force * dir, raycast.point);
						
							// Tracers are sent only for hits farther than 10 units, but for every
							// miss once the count is reached.
							if (passedTracers >= shotsPerTracer && raycast.distance > 10.0f)
							{
								send.RPC("ShotTracer", PhotonTargets.Others, tracerPos.position, tracerPos.rotation, randAX, randAY);
								passedTracers = 0;
							}
						
						}
						else {
						
						send.RPC("OneShot", PhotonTargets.Others);
		
						if (passedTracers >= shotsPerTracer)
						{
							send.RPC("ShotTracer", PhotonTargets.Others, tracerPos.position, tracerPos.rotation, randAX, randAY);
							passedTracers = 0;
						}
								}	
						
						if (silencerOn)
						{
							wepSounds.PlayOneShot(soundFireSilenced, fireVolSilenced);
							ParticlesSilenced();
							
						} 
						else {
						wepSounds.PlayOneShot(soundFire, fireVol);
						Particles();
						}
						
				// Animation
						
						if (wepType == WeaponType.Pistol)
						
						if (currentMag == 1)
						{
						// Only pistols use the last-round animation, chosen while currentMag is
						// still 1 before the decrement below; a longer crossfade is used when
						// handsRun is set.
						weaponAnim[fireLast].layer = 1;
						
						if (handsRun)
							weaponAnim.CrossFadeQueued(fireLast, 0.3f, QueueMode.PlayNow);	
						else weaponAnim.CrossFadeQueued(fireLast, 0.05f, QueueMode.PlayNow);							
						}
						else {
						weaponAnim[fireAnim].layer = 1;
						
						if (handsRun)
							weaponAnim.CrossFadeQueued(fireAnim, 0.3f, QueueMode.PlayNow);
						else
						weaponAnim.CrossFadeQueued(fireAnim, 0.05f, QueueMode.PlayNow);
						}
						else {	
							weaponAnim.Rewind(fireAnim);
							weaponAnim.Play(fireAnim);
						}
						
								// The magazine is decremented only after the shot, sound and
								// animation, so the pistol check above still sees the pre-shot
								// count.
								currentMag--;
								// Util
					StartCoroutine(Recoil());
					PatronuPaarbaude();
	}
	
		/// <summary>
		/// Once more than maxBullets + 5 shots pass without a reload (55 with a 50-round magazine),
		/// it empties the magazine, disables the weapon and sends BanPlayer with 3 to the
		/// GameManager-tagged object.
		/// </summary>
		public virtual void PatronuPaarbaude () {
				passedbullets++;
				
				if (passedbullets > maxBullets + 5)
				{
					currentMag = 0;
					weaponActive = false;
					GameObject gameManager = GameObject.FindWithTag("GameManager");
					gameManager.SendMessage("BanPlayer", 3);
				}
	}
	
		/// <summary>
		/// Rotates kickGO up by kickUp and sideways by a random angle between kickLeft and
		/// kickRight. The Slerp factor reaches 1 after kbtime seconds, since speed is 1 / kbtime.
		/// Bolt weapons start their bolt cycle once the kick ends.
		/// </summary>
		public virtual IEnumerator Recoil () {
				ki.Kick();
				spr += spreadIncrease;
				
				var kickAngles = new Vector3(-kickUp, Random.Range(kickLeft, kickRight), 0);
				var kickRotation = kickGO.localRotation * Quaternion.Euler(kickAngles);
				var speed = 1 / kbtime;
				float time = 0.0f;
				
				while (time < 1.0f) 
				{
					time += Time.deltaTime * speed;
					kickGO.localRotation = Quaternion.Slerp(kickGO.localRotation, kickRotation, time);
					yield return null;
				}
				
				if (bolt)
					StartCoroutine("ReloadBolt");
	}
	
		public virtual void Particles() {
		
		if (emitters != null)
		for (var i = 0; i < emitters.Length; i++)
			emitters[i].Emit();
		
	}
	
		public virtual void ParticlesSilenced() {
				if (emittersSilenced != null)
		for (var i = 0; i < emittersSilenced.Length; i++)
			emittersSilenced[i].Emit();
	}
	
		/// <summary>
		/// canFire acts as a 0.2-second latch, so holding fire on an empty magazine clicks at most
		/// once in that window instead of every frame.
		/// </summary>
		public virtual IEnumerator OutOfAmmo() {
		if (noReload || canFire || running)
			yield break;
		
		canFire = true;
		
		wepSounds.PlayOneShot(soundEmpty, 0.2f);
		
		if (playOutOfAmmoAnim)
		{
			weaponAnim.Rewind(fireEmpty);
			weaponAnim.Play(fireEmpty);
		}
		
		yield return new WaitForSeconds(0.2f);
		canFire = false;
	}

		/// <summary>
		/// Refuses while reloading, bursting, running, with an uncycled bolt, with no reserve or
		/// with a full magazine. Otherwise it plays the reload for reloadTime seconds, with
		/// noReload blocking fire and aim, and then moves rounds from the reserve.
		/// </summary>
		public virtual IEnumerator Reload() {
					if (noReload || burstActive || running)
						yield break;
						
					if (bolt && !boltReloaded)
						yield break;
						
						
					if (magazines <= 0 || currentMag == bulletsPerMag)
						yield break;
						
					else 
					send.RPC("ReloadWeapon", PhotonTargets.Others);
					
					passedbullets = 0;
					
					isOut = false;
					
					// With more reserve than one magazine, the magazine is simply topped up:
					// 50-round magazine, 12 left, reserve 200 gives currentMag 50 and reserve 162.
					if (magazines > bulletsPerMag)
					{
						wepManager.isReloading = true;
						
						noReload = true;
						
						if (currentMag == 0 && wepType == WeaponType.Pistol)
						{
							weaponAnim.Play(reloadEmpty, PlayMode.StopAll);
							weaponAnim.CrossFade(reloadEmpty);
						} else {
							weaponAnim.Play(reloadAnim, PlayMode.StopAll);
							weaponAnim.CrossFade(reloadAnim);
						}
						
						wepSounds.PlayOneShot(soundReload, reloadVol);
						
						yield return new WaitForSeconds(reloadTime);
						
						magazines -= (bulletsPerMag - currentMag);
						currentMag = bulletsPerMag;
						
						noReload = false;
						wepManager.isReloading = false;
					} 
					else {
						noReload = true;
						wepManager.isReloading = true;
						
						if (currentMag == 0 && wepType == WeaponType.Pistol)
						{
							weaponAnim.Play(reloadEmpty, PlayMode.StopAll);
							weaponAnim.CrossFade(reloadEmpty);
						} else {
							weaponAnim.Play(reloadAnim, PlayMode.StopAll);
							weaponAnim.CrossFade(reloadAnim);
						}
						
						wepSounds.PlayOneShot(soundReload, reloadVol);
					
						yield return new WaitForSeconds(reloadTime);
						
						if (magazines < bulletsPerMag) {
							// Clamping bulletsPerMag into [magazines, currentMag + magazines] caps
							// the fill at what the reserve can supply: magazine size 30, reserve
							// 10 and 5 loaded gives 15 loaded and 0 in reserve.
							var reload = Mathf.Clamp(bulletsPerMag, magazines, currentMag + magazines);
			
						magazines -= (reload - currentMag);
						currentMag = reload;
						} else {
						magazines -= (bulletsPerMag - currentMag);
						currentMag = bulletsPerMag;
						}
						
						wepManager.isReloading = false;
						noReload = false;
					}
							}
							
		/// <summary>
		/// Draws the weapon. It broadcasts the choice, clears the aim state, recomputes the zoom
		/// rates, and after drawTime enables firing and tells the manager that switching has
		/// finished.
		/// </summary>
		public virtual IEnumerator SelectWeapon() {
						send.RPC("WepCon", PhotonTargets.OthersBuffered, weaponIndex, silencerOn);

						GetFOV();
						
						holstered = false;
				
						drawing = true;
				
						isOut = false;
						aiming = false;
						pauseFromRun = false;
						
						aim = wepManager.aimOnHold;
						
						scoped = false;
						
						kickGO.gameObject.SendMessage("UpdateSpeed", returnSpeed);
						
						weaponCamera.camera.fieldOfView = weaponFOV;
						
						// The weapon camera zoom rate is its FOV divided by the optic's zoom time,
						// in degrees per second.
						currentFOVWeapon = weaponCamera.camera.fieldOfView / zoomRateWeapon;
						
						zoomRateMain = mainCamera.camera.fieldOfView / 0.35f;
						
				wepSounds.PlayOneShot(soundDraw, 0.3f);
				weaponAnim.Play(drawAnim, PlayMode.StopAll);
						
				yield return new WaitForSeconds(drawTime);
				
				drawing = false;
				
				noReload = false;

				weaponActive = true;
				
				wepManager.isSwitching = false;
				
				_draw = true;
	}
	
		/// <summary>
		/// Uses the manager's FOV only when a saved FOV preference exists, and otherwise 80. It
		/// then resets the main camera and recomputes both zoom rates from the new FOVs.
		/// </summary>
		public virtual void GetFOV() {
		if (PlayerPrefs.HasKey("FOV"))
			mainFOV = wepManager.currentFOV;
		else
			mainFOV = 80.0f;
				
				mainCamera.camera.fieldOfView = mainFOV;
				
				currentFOVWeapon = weaponCamera.camera.fieldOfView / zoomRateWeapon;
						
				zoomRateMain = mainCamera.camera.fieldOfView / 0.35f;
	}

		/// <summary>
		/// Clearing weaponActive stops fire and reload input, and clearing _draw prevents aiming
		/// until the next draw completes.
		/// </summary>
		public virtual void DeselectWeapon() {

					weaponActive = false;
					holstered = true;
								
				wepSounds.PlayOneShot(soundDown, 0.15f);
				weaponAnim.Play(putDownAnim, PlayMode.StopAll);
				
			_draw = false;
	}
	
		/// <summary>
		/// Like DeselectWeapon but silent, using the fast put-down clip at the caller's speed, and
		/// it also clears pauseFromRun.
		/// </summary>
		public virtual void QuickDeselectWeapon(float p_animSpeed) {
					weaponActive = false;
				pauseFromRun = false;
					holstered = true;

				weaponAnim[putDownFast].speed = p_animSpeed;	
					
				weaponAnim.Play(putDownFast, PlayMode.StopAll);
				
			_draw = false;
	}
	
		/// <summary>
		/// A faster draw that skips GetFOV and the draw sound and waits quickDrawTime instead of
		/// drawTime.
		/// </summary>
		public virtual IEnumerator QuickSelectWeapon() {
		send.RPC("WepQuick", PhotonTargets.OthersBuffered, weaponIndex);
		
				drawing = true;
				
				holstered = false;
				
						aiming = false;
						scoped = false;
						
						pauseFromRun = false;
						
						weaponCamera.camera.fieldOfView = weaponFOV;
						
				weaponAnim.Play(drawFast, PlayMode.StopAll);
				
				yield return new WaitForSeconds(quickDrawTime);
				
				drawing = false;
				
				noReload = false;

				weaponActive = true;
				
				wepManager.isSwitching = false;
				
				_draw = true;
	}
	
		/// <summary>
		/// The startBoltReload flag lets only one cycle run at a time. After 1.1 seconds the bolt
		/// counts as cycled. ResetBolt clears the flag to cancel it.
		/// </summary>
		public virtual IEnumerator ReloadBolt() {
		if (startBoltReload)
		yield break;
			startBoltReload = true;
		
				while (startBoltReload) {
					weaponAnim[boltAnim].speed = 1.8f;
						weaponAnim.CrossFade(boltAnim);
							yield return new WaitForSeconds(1.1f);
								startBoltReload = false;
									boltReloaded = true;
				}
	}
	
		public virtual void ResetBolt() {
		startBoltReload = false;
		weaponAnim.CrossFade(idleAnim);
	}
	
		/// <summary>
		/// Equip and reload are both refused while reloading, cycling the bolt, aiming, running or
		/// holding fire.
		/// </summary>
		public virtual bool CanEquip() {
		if (!noReload && !startBoltReload && !aiming && !running && !cInput.GetKey("fire"))
		return true;
		else return false;
	}
	
		public virtual bool CanReload() {
		if (!noReload && !running && !startBoltReload && !aiming && !cInput.GetKey("fire"))
		return true;
		else return false;
	}
	
		/// <summary>
		/// Adds whole magazines' worth of rounds, capped at 500: 2 magazines of 50 add 100.
		/// </summary>
		public virtual void AddAmmo(int mags) {
		magazines += bulletsPerMag * mags;
					if (magazines > 500) magazines = 500;
	}
	
		/// <summary>
		/// Hides or shows every renderer under the weapon; scoping hides the model behind the
		/// overlay.
		/// </summary>
		public virtual void RendererBool(bool visible) {
		var components = GetComponentsInChildren(typeof(Renderer));
			foreach (Renderer _renderer in components) {
				_renderer.enabled = visible;
			}
	}
	
		/// <summary>
		/// Running ends at once, but pauseFromRun keeps aiming blocked for wepReturnTime seconds
		/// while the weapon returns.
		/// </summary>
		public virtual IEnumerator SetRUN() {
		running = false;
			yield return new WaitForSeconds(wepReturnTime);
			pauseFromRun = false;
	}
	
		/// <summary>
		/// Applies the same skin material to every listed renderer.
		/// </summary>
		public virtual void WeaponSkin(int skin) {
		for (int i = 0; i < weaponRenderer.Length; i++)
				weaponRenderer[i].material = skins[skin];
	}
	
	
}
