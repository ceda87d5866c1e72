/*
 * Sets the weapon's pose and animations each frame from the player's movement. While sprinting on
 * the ground faster than 4 with no bolt reload started, it plays sprint sway and camera-run clips,
 * eases toward the run or reload pose, and marks weaponScript as running and unable to fire.
 * Otherwise it plays walk or idle clips and eases back to the origin. callOnce makes the exit step
 * run once per sprint: queue the pistol stop-run clip and start weaponScript.SetRUN.
 */
using UnityEngine;

[System.Serializable]
public class WeaponController : MonoBehaviour
{
	public Vector3 moveTo;
	public Vector3 rotateTo;
	public Vector3 moveToReload;
	public Vector3 rotateToReload;
	public float swayIn = 2;
	public float swayOut = 5;
	public FPScontroller fpscontroller;
	public WeaponNew weaponScript;
	public bool callOnce;
	public Animation walkRunAnim;
	public Animation camAnim;
	public string sway = "SwayAnimRifle";
	public string walk = "WalkAnimation";
	public string idle = "IdleAnimation";
	public string cameraRun = "CameraRun";

	public float vel;
	private float MAXWALKSPEED = 2.9f;
	public float swaySpeed = 1.0f;
	private Transform myTransform;
	
	public bool pistolRun;
    public Animation pistolAnim;
	public string startRun = "USP_StartRun";
	public string run = "USP_RUN";
	public string stopRun = "USP_StopRun";
	
	public virtual void Awake ()
	{
		myTransform = transform;
	}
	
	public virtual void OnEnable ()
	{
		walkRunAnim[sway].speed = swaySpeed;
		if(pistolRun)
			pistolAnim[startRun].speed = 2.0f;
	}
	
	public virtual void Update ()
	{
		vel = fpscontroller.speed;
		
		if(vel > 4.0f && fpscontroller.grounded && fpscontroller.sprinting && !weaponScript.startBoltReload)
		{			
			if(pistolRun)
			{
				if(weaponScript.noReload)
				{
					var newRotTarget = Quaternion.Euler (rotateToReload);
	  				myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, newRotTarget, Time.deltaTime*swayIn);
	  				myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, moveToReload, Time.deltaTime*swayIn);
				}
				else
				{	
					// The start-run clip plays only while the run loop isn't playing; the run loop
					// is queued behind it at 1.3x speed.
					if(!pistolAnim.IsPlaying(run) && !weaponScript.noReload)
						pistolAnim.CrossFade(startRun);
						
					AnimationState animState = pistolAnim.CrossFadeQueued(run, 0.2f, QueueMode.CompleteOthers);
					animState.speed = 1.3f;
				}
					
				camAnim.CrossFade(cameraRun);
				walkRunAnim.CrossFade(sway);
			}
			else
			{
				walkRunAnim.CrossFade(sway);	
				camAnim.CrossFade(cameraRun);
				
				// Non-pistol weapons use the reload pose while noReload is set or the bolt isn't
				// reloaded, and the run pose otherwise.
				if(weaponScript.noReload || !weaponScript.boltReloaded)
				{
					var newRotTarget = Quaternion.Euler (rotateToReload);
	  				myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, newRotTarget, Time.deltaTime*swayIn);
	  				myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, moveToReload, Time.deltaTime*swayIn);
				}
				else
				{
					var newRotTarget2 = Quaternion.Euler (rotateTo);
	  				myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, newRotTarget2, Time.deltaTime*swayIn);
	  				myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, moveTo, Time.deltaTime*swayIn);
				}
			}
			
			weaponScript.running = true;
			weaponScript.canFire = false;
			weaponScript.pauseFromRun = true;
			callOnce = false;
		}
		else
		{
			if(vel > 1.0f && fpscontroller.grounded && !fpscontroller.running && !weaponScript.isFiring)
			{
				// Walk playback scales with speed: at vel 2.9 it plays at normal rate, at 1.45 at
				// half rate.
				walkRunAnim[walk].speed = vel/MAXWALKSPEED;
				walkRunAnim.CrossFade(walk);
				camAnim.CrossFade(idle);
			}
			else
			{
				walkRunAnim.CrossFade(idle);	
				camAnim.CrossFade(idle);
			}
			
			myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.Euler (0, 0, 0), Time.deltaTime*swayOut);
			myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, new Vector3(0.0f, 0.0f, 0.0f), Time.deltaTime*swayOut);
			// callOnce is cleared on every sprinting frame, so this block runs on the first
			// non-sprint frame after a sprint.
			if(!callOnce)
			{
				if(pistolRun && !weaponScript.noReload)
				{
					AnimationState animState = pistolAnim.CrossFadeQueued(stopRun, 0.1f, QueueMode.PlayNow);
					animState.speed = 2.2f;
				}
			
				StartCoroutine(weaponScript.SetRUN());
				callOnce = true;
			}
		}
	}
}
