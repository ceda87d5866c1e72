/*
 * Drives a player model's legacy animations, collider shape, torso twist and footstep audio from a
 * world-space velocity in vel, read together with grounded, state, rifle and curMat, none of which
 * this class assigns after construction. Each Update, UpdateAnimations turns vel into the player's
 * local frame, picks a crossfade clip by stance and direction, sets a target twist angle and,
 * while grounded, starts one footstep coroutine whenever stepReady allows. LateUpdate then eases
 * the twist onto two bones. Awake must cache the player transform before the first Update reads
 * it, and all sound routines share stepReady, soundsGO and the step-index pair.
 */
using System;
using UnityEngine;

[Serializable]
public class NetworkPlayerAnimations : MonoBehaviour
{
public CharacterController controller;
/// <summary>
/// Every clip-name field below must name a clip in this component, because the code sets speed,
/// wrapMode and normalizedTime on the state looked up by name.
/// </summary>
public Animation anim;
public string walkForward;
public string walkForwardPistol;
public string walkBackwards;
public string walkBackwardsPistol;
public string strafeLeft;
public string strafeRight;
public string strafeLeftPistol;
public string strafeRightPistol;
public string runForward;
public string runForwardPistol;
public string crouchIdle;
public string crouchIdlePistol;
public string crouchWalkForward;
public string crouchWalkBackwards;
public string crouchWalkLeft;
public string crouchWalkRight;
public string crouchWalkLeftPistol;
public string crouchWalkRightPistol;
public string crouchWalkForwardPistol;
public string crouchWalkBackwardsPistol;
public string runJump;
public string runJumpPistol;
public string idleAim;
public string idleAimPistol;
/// <summary>
/// Chooses between the ground branch (clips, collider and footsteps) and the airborne branch
/// (scrubbed jump pose).
/// </summary>
public bool grounded;
/// <summary>
/// 0 selects the standing clips and a 2-unit collider, 1 selects the crouch clips and a 1.4-unit
/// collider lowered by 0.3; any other value leaves clips and collider as they were, while footsteps
/// still run.
/// </summary>
public int state;
/// <summary>
/// Only read once, in Awake, to cache playerTransform.
/// </summary>
public GameObject palyer;
private Transform playerTransform;
private Vector3 previousVelocity;
/// <summary>
/// World-space velocity; its magnitude becomes movementSpeed and its y component drives the jump
/// pose and the landing flag.
/// </summary>
public Vector3 vel;
public Vector3 localVelocity;
/// <summary>
/// Degrees from Atan2(x, z): 0 is straight ahead, +90 right, -90 left, ±180 straight back.
/// </summary>
private float moveAngle;
public Transform rootBone;
public Transform upperBodyBone;
/// <summary>
/// Current twist, eased each LateUpdate toward targetBoneAngle, which is always one of -45, 0 or
/// 45.
/// </summary>
private float boneAngle;
private float targetBoneAngle;
public float movementSpeed;
public AudioClip[] concrete;
public AudioClip[] metal;
public AudioClip[] wood;
public AudioClip[] grass;
/// <summary>
/// Seconds each footstep routine keeps stepReady false, so shorter values mean faster step sounds.
/// </summary>
public float audioStepLengthCrouch;
public float audioStepLengthWalk;
public float audioStepLengthRun;
/// <summary>
/// Speed bands: above 1 and below minWalkSpeed plays the crouch sound, between min and max plays
/// walk, above max plays run; a speed exactly on a band edge, or at most 1, plays nothing.
/// </summary>
public float minWalkSpeed;
public float maxWalkSpeed;
public float audioVolumeCrouch;
public float audioVolumeWalk;
public float audioVolumeRun;
/// <summary>
/// True when no footstep routine is waiting; every footstep routine clears it, waits its step
/// length, then sets it again, so at most one step sound is pending.
/// </summary>
private bool stepReady;
public AudioSource soundsGO;
/// <summary>
/// Compared against four strings in the footstep and landing code; any other value makes both
/// silent.
/// </summary>
public string curMat;
/// <summary>
/// Set while airborne with vel.y above 6 and cleared after the landing sound on the first grounded
/// frame.
/// </summary>
public bool prepareToPlay;
/// <summary>
/// Together with stepIndex lets GetRandomStepIndex avoid repeating the previous clip.
/// </summary>
private int lastStepIndex;
private int stepIndex;
/// <summary>
/// True picks the rifle clip names, false the Pistol variants.
/// </summary>
public bool rifle;
public bool localGrounded;
/// <summary>
/// Half-range of vertical speed mapped onto the jump clip: vel.y of +val gives normalizedTime 0,
/// -val gives 1.
/// </summary>
public float val;
/// <summary>
/// aniSpeed and crossTime apply only to the rifle jump; the pistol jump uses a fixed 0.3 fade.
/// </summary>
public float aniSpeed;
public float crossTime;

/// <summary>
/// Field defaults; values serialized on the component replace these when Unity loads it.
/// </summary>
public NetworkPlayerAnimations()
{
	this.walkForward = string.Empty;
	this.walkForwardPistol = string.Empty;
	this.walkBackwards = string.Empty;
	this.walkBackwardsPistol = string.Empty;
	this.strafeLeft = string.Empty;
	this.strafeRight = string.Empty;
	this.strafeLeftPistol = string.Empty;
	this.strafeRightPistol = string.Empty;
	this.runForward = string.Empty;
	this.runForwardPistol = string.Empty;
	this.crouchIdle = string.Empty;
	this.crouchIdlePistol = string.Empty;
	this.crouchWalkForward = string.Empty;
	this.crouchWalkBackwards = string.Empty;
	this.crouchWalkLeft = string.Empty;
	this.crouchWalkRight = string.Empty;
	this.crouchWalkLeftPistol = string.Empty;
	this.crouchWalkRightPistol = string.Empty;
	this.crouchWalkForwardPistol = string.Empty;
	this.crouchWalkBackwardsPistol = string.Empty;
	this.runJump = string.Empty;
	this.runJumpPistol = string.Empty;
	this.idleAim = string.Empty;
	this.idleAimPistol = string.Empty;
	this.grounded = true;
	this.previousVelocity = UnityEngine.Vector3.zero;
	this.vel = UnityEngine.Vector3.zero;
	this.localVelocity = UnityEngine.Vector3.zero;
	this.audioStepLengthCrouch = 0.7f;
	this.audioStepLengthWalk = 0.45f;
	this.audioStepLengthRun = 0.25f;
	this.minWalkSpeed = 2.5f;
	this.maxWalkSpeed = 8f;
	this.audioVolumeCrouch = 0.2f;
	this.audioVolumeWalk = 0.8f;
	this.audioVolumeRun = 1f;
	this.stepReady = true;
	this.curMat = string.Empty;
	this.rifle = true;
	this.localGrounded = true;
	this.val = 70;
	this.aniSpeed = 1f;
	this.crossTime = 0.3f;
}

/// <summary>
/// Runs from Awake; palyer must be assigned, since UpdateAnimations dereferences playerTransform
/// every frame.
/// </summary>
public virtual void CacheTransform()
{
	this.playerTransform = this.palyer.transform;
}

/// <summary>
/// Runs from Start. Speeds up the standing walk, run and strafe clips and makes both jump clips
/// ClampForever so that a normalizedTime written each frame holds its pose instead of wrapping;
/// crouch clips keep their authored speed.
/// </summary>
public virtual void SetupAnimations()
{
	this.anim[this.walkForward].speed = 1.5f;
	this.anim[this.walkBackwards].speed = 1.5f;
	this.anim[this.strafeLeft].speed = 1.4f;
	this.anim[this.strafeRight].speed = 1.4f;
	this.anim[this.runForward].speed = 1.3f;
	this.anim[this.runJump].wrapMode = WrapMode.ClampForever;
	this.anim[this.runJumpPistol].wrapMode = WrapMode.ClampForever;
	this.anim[this.walkForwardPistol].speed = 1.5f;
	this.anim[this.walkBackwardsPistol].speed = 1.5f;
	this.anim[this.runForwardPistol].speed = 1.3f;
	this.anim[this.strafeLeftPistol].speed = 1.4f;
	this.anim[this.strafeRightPistol].speed = 1.4f;
}

public virtual void LogColliderHit(ControllerColliderHit hit)
{
	Debug.Log(hit.gameObject.name);
}

public virtual void UpdateAnimations()
{
	this.movementSpeed = this.vel.magnitude;
	// Removing the player's yaw makes z forward and x right regardless of facing; zeroing y keeps
	// vertical motion out of the thresholds and the angle.
	this.localVelocity = this.playerTransform.InverseTransformDirection(this.vel);
	this.localVelocity.y = 0f;
	// Example: local velocity (1, 0, 1) gives Atan2(1, 1) = 45 degrees, a forward-right move.
	this.moveAngle = this.GetMoveAngle(this.localVelocity);
	if (this.grounded)
	{
		// Standing: thresholds of ±1 are tested forward, backward, left, right in that order, so a
		// diagonal with enough z always plays a forward or backward clip, never a strafe.
		if (this.state == 0)
		{
			this.controller.height = 2f;
			this.controller.center = new Vector3(0f, 0f, 0f);
			if (this.localVelocity.z > 1f)
			{
				// Forward below 6 walks, otherwise runs; the backward and strafe branches have no
				// run case, so at 6 or more the previously faded clip keeps playing.
				if (this.movementSpeed < 6f)
				{
					if (this.rifle)
					{
						this.anim.CrossFade(this.walkForward, 0.3f);
					}
					else
					{
						this.anim.CrossFade(this.walkForwardPistol, 0.3f);
					}
				}
				else
				{
					if (this.rifle)
					{
						this.anim.CrossFade(this.runForward, 0.3f);
					}
					else
					{
						this.anim.CrossFade(this.runForwardPistol, 0.3f);
					}
				}
				// Example: moveAngle 40 (forward-right) sets 45, so the root turns toward the
				// motion while RotateBones turns the upper body back by the same amount.
				if (this.moveAngle < -25f)
				{
					this.targetBoneAngle = -45;
				}
				else
				{
					if (this.moveAngle > 25f)
					{
						this.targetBoneAngle = 45;
					}
					else
					{
						this.targetBoneAngle = 0;
					}
				}
			}
			else
			{
				if (this.localVelocity.z < -1f)
				{
					if (this.movementSpeed < 6f)
					{
						if (this.rifle)
						{
							this.anim.CrossFade(this.walkBackwards, 0.3f);
						}
						else
						{
							this.anim.CrossFade(this.walkBackwardsPistol, 0.3f);
						}
					}
					// Backward diagonals lie strictly between 115 and 155 degrees in size; moving
					// back-right at 135 gives -45, back-left at -135 gives 45.
					if ((this.moveAngle > 115f) && (this.moveAngle < 155f))
					{
						this.targetBoneAngle = -45;
					}
					else
					{
						if ((this.moveAngle < -115f) && (this.moveAngle > -155f))
						{
							this.targetBoneAngle = 45;
						}
						else
						{
							this.targetBoneAngle = 0;
						}
					}
				}
				else
				{
					if (this.localVelocity.x < -1f)
					{
						if (this.movementSpeed < 6f)
						{
							if (this.rifle)
							{
								this.anim.CrossFade(this.strafeLeft, 0.3f);
							}
							else
							{
								this.anim.CrossFade(this.strafeLeftPistol, 0.3f);
							}
						}
						this.targetBoneAngle = 0;
					}
					else
					{
						if (this.localVelocity.x > 1f)
						{
							if (this.movementSpeed < 6f)
							{
								if (this.rifle)
								{
									this.anim.CrossFade(this.strafeRight, 0.3f);
								}
								else
								{
									this.anim.CrossFade(this.strafeRightPistol, 0.3f);
								}
							}
							this.targetBoneAngle = 0;
						}
						else
						{
							this.targetBoneAngle = 0;
							if (this.rifle)
							{
								this.anim.CrossFade(this.idleAim, 0.3f);
							}
							else
							{
								this.anim.CrossFade(this.idleAimPistol, 0.3f);
							}
						}
					}
				}
			}
		}
		else
		{
			if (this.state == 1)
			{
				this.controller.height = 1.4f;
				this.controller.center = new Vector3(0f, -0.3f, 0f);
				// Crouching uses a smaller 0.2 threshold and has no walk/run split, so any
				// crouched motion uses the crouch-walk clips.
				if (this.localVelocity.z > 0.2f)
				{
					if (this.rifle)
					{
						this.anim.CrossFade(this.crouchWalkForward, 0.3f);
					}
					else
					{
						this.anim.CrossFade(this.crouchWalkForwardPistol, 0.3f);
					}
					if (this.moveAngle < -25f)
					{
						this.targetBoneAngle = -45;
					}
					else
					{
						if (this.moveAngle > 25f)
						{
							this.targetBoneAngle = 45;
						}
						else
						{
							this.targetBoneAngle = 0;
						}
					}
				}
				else
				{
					if (this.localVelocity.z < -0.2f)
					{
						if (this.rifle)
						{
							this.anim.CrossFade(this.crouchWalkBackwards, 0.3f);
						}
						else
						{
							this.anim.CrossFade(this.crouchWalkBackwardsPistol, 0.3f);
						}
						if ((this.moveAngle > 115f) && (this.moveAngle < 155f))
						{
							this.targetBoneAngle = -45;
						}
						else
						{
							if ((this.moveAngle < -115f) && (this.moveAngle > -155f))
							{
								this.targetBoneAngle = 45;
							}
							else
							{
								this.targetBoneAngle = 0;
							}
						}
					}
					else
					{
						if (this.localVelocity.x < -0.2f)
						{
							if (this.rifle)
							{
								this.anim.CrossFade(this.crouchWalkLeft, 0.3f);
							}
							else
							{
								this.anim.CrossFade(this.crouchWalkLeftPistol, 0.3f);
							}
							this.targetBoneAngle = 0;
						}
						else
						{
							if (this.localVelocity.x > 0.2f)
							{
								if (this.rifle)
								{
									this.anim.CrossFade(this.crouchWalkRight, 0.3f);
								}
								else
								{
									this.anim.CrossFade(this.crouchWalkRightPistol, 0.3f);
								}
								this.targetBoneAngle = 0;
							}
							else
							{
								this.targetBoneAngle = 0;
								if (this.rifle)
								{
									this.anim.CrossFade(this.crouchIdle, 0.3f);
								}
								else
								{
									this.anim.CrossFade(this.crouchIdlePistol, 0.25f);
								}
							}
						}
					}
				}
			}
		}
		// Example with defaults: speed 5 lies between 2.5 and 8, so the walk routine for the
		// current material starts and blocks further steps for 0.45 seconds.
		if (this.stepReady)
		{
			if (this.curMat == "Untagged")
			{
				if ((this.movementSpeed < this.minWalkSpeed) && (this.movementSpeed > 1f))
				{
					this.StartCoroutine(this.CrouchOnConcreteRoutine());
				}
				else
				{
					if ((this.movementSpeed < this.maxWalkSpeed) && (this.movementSpeed > this.minWalkSpeed))
					{
						this.StartCoroutine(this.WalkOnConcreteRoutine());
					}
					else
					{
						if (this.movementSpeed > this.maxWalkSpeed)
						{
							this.StartCoroutine(this.RunOnConcreteRoutine());
						}
					}
				}
				// Pitch is rewritten on every frame that stepReady is true, whether or not a step
				// started; concrete and grass get slight random variation, metal and wood stay at
				// 1.
				this.soundsGO.pitch = UnityEngine.Random.Range(1f, 1.2f);
			}
			else
			{
				if (this.curMat == "Metal")
				{
					if ((this.movementSpeed < this.minWalkSpeed) && (this.movementSpeed > 1f))
					{
						this.StartCoroutine(this.CrouchOnMetalRoutine());
					}
					else
					{
						if ((this.movementSpeed < this.maxWalkSpeed) && (this.movementSpeed > this.minWalkSpeed))
						{
							this.StartCoroutine(this.WalkOnMetalRoutine());
						}
						else
						{
							if (this.movementSpeed > this.maxWalkSpeed)
							{
								this.StartCoroutine(this.RunOnMetalRoutine());
							}
						}
					}
					this.soundsGO.pitch = 1f;
				}
				else
				{
					if (this.curMat == "Wood")
					{
						if ((this.movementSpeed < this.minWalkSpeed) && (this.movementSpeed > 1f))
						{
							this.StartCoroutine(this.CrouchOnWoodRoutine());
						}
						else
						{
							if ((this.movementSpeed < this.maxWalkSpeed) && (this.movementSpeed > this.minWalkSpeed))
							{
								this.StartCoroutine(this.WalkOnWoodRoutine());
							}
							else
							{
								if (this.movementSpeed > this.maxWalkSpeed)
								{
									this.StartCoroutine(this.RunOnWoodRoutine());
								}
							}
						}
						this.soundsGO.pitch = 1f;
					}
					else
					{
						if (this.curMat == "Grass")
						{
							if ((this.movementSpeed < this.minWalkSpeed) && (this.movementSpeed > 1f))
							{
								this.StartCoroutine(this.CrouchOnGrassRoutine());
							}
							else
							{
								if ((this.movementSpeed < this.maxWalkSpeed) && (this.movementSpeed > this.minWalkSpeed))
								{
									this.StartCoroutine(this.WalkOnGrassRoutine());
								}
								else
								{
									if (this.movementSpeed > this.maxWalkSpeed)
									{
										this.StartCoroutine(this.RunOnGrassRoutine());
									}
								}
							}
							this.soundsGO.pitch = UnityEngine.Random.Range(1f, 1.1f);
						}
					}
				}
			}
		}
		// Runs on the first grounded frame after a rise faster than 6, giving one landing sound
		// per such jump.
		if (this.prepareToPlay)
		{
			this.PlayLandSound();
			this.prepareToPlay = false;
		}
	}
	else
	{
		// Airborne: no footsteps are started and the torso twist eases back to 0.
		if (this.vel.y > 6f)
		{
			this.prepareToPlay = true;
		}
		this.targetBoneAngle = 0;
		this.anim[this.runJump].speed = this.aniSpeed;
		// InverseLerp from val to -val: with val 70, vel.y 35 gives 0.25, 0 gives 0.5, and -70 or
		// lower clamps to 1, so the clip shows rising frames early and falling frames late.
		float jumpTime = Mathf.InverseLerp(this.val, -this.val, this.vel.y);
		if (this.rifle)
		{
			// The time is written before CrossFade so the pose follows vertical speed rather than
			// advancing with elapsed time.
			this.anim[this.runJump].normalizedTime = jumpTime;
			this.anim.CrossFade(this.runJump, this.crossTime);
		}
		else
		{
			this.anim[this.runJumpPistol].normalizedTime = jumpTime;
			this.anim.CrossFade(this.runJumpPistol, 0.3f);
		}
	}
}

/// <summary>
/// Returns -180 to 180 degrees; a zero vector gives 0, which falls into the straight-ahead cases
/// above.
/// </summary>
public virtual float GetMoveAngle(Vector3 direction)
{
	return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
}

/// <summary>
/// Reached from UpdateAnimations after a flagged landing and directly through LocalGround.
/// </summary>
public virtual void PlayLandSound()
{
	this.StartCoroutine(this.JumpLandRoutine());
}

/// <summary>
/// Runs in LateUpdate, after animation has posed the skeleton. The Time.deltaTime * 5 factor moves
/// about 8% of the remaining gap per frame at 60 fps. Multiplying q on the left applies a
/// world-space yaw; the upper body gets the inverse so it keeps facing forward while the root turns
/// with the movement.
/// </summary>
public virtual void RotateBones()
{
	this.boneAngle = Mathf.LerpAngle(this.boneAngle, this.targetBoneAngle, Time.deltaTime * 5f);
	Quaternion q = Quaternion.Euler(0f, this.boneAngle, 0f);
	this.rootBone.rotation = q * this.rootBone.rotation;
	this.upperBodyBone.rotation = Quaternion.Inverse(q) * this.upperBodyBone.rotation;
}

/// <summary>
/// Plays two clips of the current material about a tenth of a second apart, the second a little
/// quieter on most materials; it ignores stepReady, so it can overlap a footstep.
/// </summary>
public virtual System.Collections.IEnumerator JumpLandRoutine()
{
	if (this.curMat == "Untagged")
	{
		this.soundsGO.PlayOneShot(this.concrete[this.GetRandomStepIndex()], 0.6f);
		yield return new WaitForSeconds(0.1f);
		this.soundsGO.PlayOneShot(this.concrete[this.GetRandomStepIndex()], 0.5f);
	}
	else
	{
		if (this.curMat == "Metal")
		{
			this.soundsGO.PlayOneShot(this.metal[this.GetRandomStepIndex()], 1f);
			yield return new WaitForSeconds(0.12f);
			this.soundsGO.PlayOneShot(this.metal[this.GetRandomStepIndex()], 0.9f);
		}
		else
		{
			if (this.curMat == "Wood")
			{
				this.soundsGO.PlayOneShot(this.wood[this.GetRandomStepIndex()], 0.8f);
				yield return new WaitForSeconds(0.12f);
				this.soundsGO.PlayOneShot(this.wood[this.GetRandomStepIndex()], 0.7f);
			}
			else
			{
				if (this.curMat == "Grass")
				{
					this.soundsGO.PlayOneShot(this.grass[this.GetRandomStepIndex()], 0.6f);
					yield return new WaitForSeconds(0.11f);
					this.soundsGO.PlayOneShot(this.grass[this.GetRandomStepIndex()], 0.7f);
				}
			}
		}
	}
}

/// <summary>
/// Same pattern as the other eleven step routines: clear stepReady, play one random clip of the
/// material at the gait's volume, wait the gait's step length, then allow the next step.
/// </summary>
public virtual System.Collections.IEnumerator CrouchOnConcreteRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.concrete[this.GetRandomStepIndex()], this.audioVolumeCrouch);
	yield return new WaitForSeconds(this.audioStepLengthCrouch);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator WalkOnConcreteRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.concrete[this.GetRandomStepIndex()], this.audioVolumeWalk);
	yield return new WaitForSeconds(this.audioStepLengthWalk);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator RunOnConcreteRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.concrete[this.GetRandomStepIndex()], this.audioVolumeRun);
	yield return new WaitForSeconds(this.audioStepLengthRun);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator CrouchOnMetalRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.metal[this.GetRandomStepIndex()], this.audioVolumeCrouch);
	yield return new WaitForSeconds(this.audioStepLengthCrouch);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator WalkOnMetalRoutine()
{
	this.stepReady = false;
	// Metal walks add 0.1 to the walk volume; the run routine below adds 0.3, giving 1.3 with
	// defaults.
	this.soundsGO.PlayOneShot(this.metal[this.GetRandomStepIndex()], this.audioVolumeWalk + 0.1f);
	yield return new WaitForSeconds(this.audioStepLengthWalk);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator RunOnMetalRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.metal[this.GetRandomStepIndex()], this.audioVolumeRun + 0.3f);
	yield return new WaitForSeconds(this.audioStepLengthRun);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator CrouchOnWoodRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.wood[this.GetRandomStepIndex()], this.audioVolumeCrouch);
	yield return new WaitForSeconds(this.audioStepLengthCrouch);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator WalkOnWoodRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.wood[this.GetRandomStepIndex()], this.audioVolumeWalk);
	yield return new WaitForSeconds(this.audioStepLengthWalk);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator RunOnWoodRoutine()
{
	this.stepReady = false;
	// Wood runs add 0.1 to the run volume; the grass routines use the plain volumes.
	this.soundsGO.PlayOneShot(this.wood[this.GetRandomStepIndex()], this.audioVolumeRun + 0.1f);
	yield return new WaitForSeconds(this.audioStepLengthRun);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator CrouchOnGrassRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.grass[this.GetRandomStepIndex()], this.audioVolumeCrouch);
	yield return new WaitForSeconds(this.audioStepLengthCrouch);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator WalkOnGrassRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.grass[this.GetRandomStepIndex()], this.audioVolumeWalk);
	yield return new WaitForSeconds(this.audioStepLengthWalk);
	this.stepReady = true;
}

public virtual System.Collections.IEnumerator RunOnGrassRoutine()
{
	this.stepReady = false;
	this.soundsGO.PlayOneShot(this.grass[this.GetRandomStepIndex()], this.audioVolumeRun);
	yield return new WaitForSeconds(this.audioStepLengthRun);
	this.stepReady = true;
}

/// <summary>
/// UnityEngine.Random.Range with ints excludes the upper bound, so results are 0 to 4 and every
/// clip array needs at least five entries. Because lastStepIndex equals stepIndex on entry, the
/// loop always draws at least once and rejects the previous index, so consecutive calls never
/// return the same value.
/// </summary>
public virtual int GetRandomStepIndex()
{
	while (this.lastStepIndex == this.stepIndex)
	{
		this.stepIndex = UnityEngine.Random.Range(0, 5);
	}
	this.lastStepIndex = this.stepIndex;
	return this.stepIndex;
}

/// <summary>
/// Unity message methods below only forward to the named methods above.
/// </summary>
public virtual void Awake() { CacheTransform(); }
public virtual void Start() { SetupAnimations(); }
public virtual void OnControllerColliderHit(ControllerColliderHit hit) { LogColliderHit(hit); }
public virtual void Update() { UpdateAnimations(); }
/// <summary>
/// Plays the landing sound immediately, independent of prepareToPlay.
/// </summary>
public virtual void LocalGround() { PlayLandSound(); }
public virtual void LateUpdate() { RotateBones(); }
/// <summary>
/// These return a fresh iterator without starting it; nothing plays unless the caller passes it to
/// StartCoroutine.
/// </summary>
public virtual System.Collections.IEnumerator JumpLand() { return JumpLandRoutine(); }
public virtual System.Collections.IEnumerator CrouchOnConcrete() { return CrouchOnConcreteRoutine(); }
public virtual System.Collections.IEnumerator WalkOnConcrete() { return WalkOnConcreteRoutine(); }
public virtual System.Collections.IEnumerator RunOnConcrete() { return RunOnConcreteRoutine(); }
public virtual System.Collections.IEnumerator CrouchOnMetal() { return CrouchOnMetalRoutine(); }
public virtual System.Collections.IEnumerator WalkOnMetal() { return WalkOnMetalRoutine(); }
public virtual System.Collections.IEnumerator RunOnMetal() { return RunOnMetalRoutine(); }
public virtual System.Collections.IEnumerator CrouchOnWood() { return CrouchOnWoodRoutine(); }
public virtual System.Collections.IEnumerator WalkOnWood() { return WalkOnWoodRoutine(); }
public virtual System.Collections.IEnumerator RunOnWood() { return RunOnWoodRoutine(); }
public virtual System.Collections.IEnumerator CrouchOnGrass() { return CrouchOnGrassRoutine(); }
public virtual System.Collections.IEnumerator WalkOnGrass() { return WalkOnGrassRoutine(); }
public virtual System.Collections.IEnumerator RunOnGrass() { return RunOnGrassRoutine(); }
}
