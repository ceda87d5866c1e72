/*
 * First-person movement on a CharacterController. On a ladder, each Update only resets state. Off
 * it, Update reads input, picks a speed from sprint, aim and crouch state, measures falls for
 * damage, handles jumping and crouching, then applies gravity and moves. Grounded comes from that
 * Move's collision flags and feeds the next frame. LateUpdate saves the airborne position so
 * rising can be told from falling, and Start must run first because it caches the controller.
 */
using UnityEngine;

//Make sure there is always a character controller attached to gameobject
[System.Serializable]
[RequireComponent (typeof(CharacterController))]
public class FPScontroller : MonoBehaviour {


	/// <summary>
	/// runSpeed is the slowest, used when aiming or crouched; walkSpeed is the default.
	/// </summary>
	private float runSpeed = 2f;
	private float walkSpeed = 3f;
	private float sprintSpeed = 8f;
	
	private float jumpHeight = 8f;
	private float gravity = 18f;
	private float falldamage = 6f;
	private bool sliding=false;
	
	private bool jumping=false;
	
	private float jumpSpeed=12f;
	/// <summary>
	/// A steady downward push while grounded keeps the controller pressed down, so Move keeps
	/// reporting a Below hit.
	/// </summary>
	private float groundGravity = 0.75f;
	public bool grounded;
	
	private bool jolted = false;
	
	//Prevents multi jumping while the jump key is held
	private int jumpSpamLimit=1;
	
	private float fallStartLevel;
	private bool falling;
	
	private float slideLimit;
	private float rayDistance;
	private Vector3 movement = Vector3.zero;
	private Vector3 jumpMovement= Vector3.zero;
	public bool canSprint = true;
	public bool sprinting = false;
	public bool running = false;
	public int crouchState = 0;
	public GameObject cameraHolder;
	private float crouchTransSpeed = 4f;
	private float newCamY = 0.1f;
	private float normCamY = 0.7f;
	enum State {Stand,Crouch};


	Vector3 currentPos = Vector3.zero;
	Vector3 lastGroundedLoc = Vector3.zero;
	private float deltaY = 0;
	private float ladderJumpSpeed = 5f;
	public HealthScript health;
	public bool onLadder;
	private bool controllerOn = true;
	public WeaponManager wm;
	
	private CharacterController controller;
	private Transform myTransform;
	public float speed;
	private float minStepOffset = 0.05f;
	private float stepOffsetBoost = 0.5f;
	private bool stepToggle;
	public UseLadder useladder;
	private bool ledgeControl=false;
	/// <summary>
	/// Input movement and jumping stop, but gravity and Move still run.
	/// </summary>
	public void DisableControls()
	{	
		controllerOn=false;
		wm.DisableWeapons();
	}
	public void EnableControls()
	{
		controllerOn=true;
		wm.EnableWeapons();
	}
	public void JumpOffLadder(){

		onLadder = false;
		Vector3 playerForward=cameraHolder.transform.forward+ new Vector3(0,.2f,0);
		movement = playerForward*ladderJumpSpeed;
	}
	public void OnLadder()
	{
		onLadder=true;
		movement=Vector3.zero;
		grounded=false;
	}
	/// <summary>
	/// Pushes forward at 5 units only if forward input is held; otherwise the stored motion is
	/// kept.
	/// </summary>
	public void OffLadder(object force)
	{
		onLadder = false;
		Vector3 playerForward=this.gameObject.transform.forward;
			if(cInput.GetAxis("Vertical")>0)
			movement= playerForward.normalized*5;
			
	}
	public void Slap()
	{
		grounded=false;
		// Integer Random.Range excludes the max, so x and z fall in -3..2 and the upward kick in
		// 4..7.
		movement= new Vector3(Random.Range (-3,3),Random.Range (4,8),Random.Range (-3,3));
	}
	void Start() {
		controller = GetComponent(typeof(CharacterController)) as CharacterController;
		myTransform = transform;
		speed = walkSpeed;
		rayDistance = controller.height/2 +1.1f;
		slideLimit = controller.slopeLimit - 0.1f;
		jumpTimer = jumpSpamLimit;	
	}
	void Update () {
		
		vel = controller.velocity;
		currentSpeed = vel.magnitude;
		
		// On a ladder, gravity and Move are skipped and the fall start is reset to the current
		// height, so a drop after leaving the ladder is measured from there.
		if(onLadder) {
			useladder.windowTimer();	
			deltaY = myTransform.position.y;
			fallDist = 0;
			grounded=false;
			sprinting=false;
			running=false;
		} else {
		controller.stepOffset = minStepOffset + (!stepToggle ? stepOffsetBoost : 0);
		stepToggle = !stepToggle;
		float horizontal = cInput.GetAxis("Horizontal");
		float vertical = cInput.GetAxis("Vertical");
		// 0.7071 is about 1/√2, so pressing two axes is no faster than moving straight.
		float diagControl = (horizontal != 0 && vertical != 0) ? 0.7071f : 1f;
		if(grounded) {
			if(falling) {
				falling = false;
				// deltaY holds the highest point seen in the air and currentPos the last airborne
				// position: a fall from 10 to 2 gives 8, over the threshold of 6, so 64 damage and
				// a forced crouch.
				fallDist = deltaY - currentPos.y;
				if(fallDist > falldamage) {
					int smackdamage = (int)(fallDist*8);
					health.PlayerFallDamage(smackdamage);
					crouchState = (int)State.Crouch;
				}
				if(fallDist < falldamage) {
					health.Grounded(fallDist);
					jumping = false;
				}
			}
			if(canSprint)
			{
			// Sprint state is only updated when the camera is near standing height, so it can't
			// start while rising out of a crouch.
			if((cameraHolder.transform.localPosition.y > normCamY-0.1f)) {
				if((cInput.GetKey("run") && cInput.GetKey("up") && !cInput.GetKey("aim"))) {
					sprinting = true;
				} else {
					sprinting = false;
				}
			}
			}
			if(crouchState == (int)State.Stand) {
				if(sprinting)
					speed = sprintSpeed;
					
				else if(cInput.GetKey("aim"))
					speed = runSpeed;
				else
					speed = walkSpeed;
			} else if(crouchState == (int)State.Crouch) {
				speed = runSpeed;
				sprinting = false;
				if(cInput.GetKey("run") && cInput.GetKey("up") && !cInput.GetKey("aim") && crouchState > 0 && HeadHitTest() > 1.6f)
				{
					crouchState = (int)State.Stand;
				}
			}
			
			// With the cursor unlocked or controls disabled, only the ground push remains.
			if(Screen.lockCursor && controllerOn) {
				movement = new Vector3(horizontal * diagControl, -groundGravity, vertical * diagControl);
			} else {
				movement = (new Vector3(0 , -groundGravity,0));
			}
				
				movement = myTransform.TransformDirection(movement);
				movement*=speed;
			// jumpTimer counts frames with jump released; a jump needs at least jumpSpamLimit of
			// them, so holding the key jumps once.
			if(cInput.GetKey("jump") == false) {
				jumpTimer++;
					} else if(jumpTimer >= jumpSpamLimit) {
							
							jumpTimer = 0;
							if(cInput.GetKey("run")) {
								jumping = false;
							} else if(controllerOn) { 
								jumping = true;
							}
							// Needs more than 1.6 of headroom; while crouched, the press stands up
							// instead of jumping.
							if(HeadHitTest() > 1.6f)
							{
								if(crouchState > 0)
									crouchState = (int)State.Stand;
								else {
									movement.y = jumpHeight;
								}
							}
							
					}
		} else {
			sprinting = false;
			running = false;
			currentPos = myTransform.position;
			if(currentPos.y > lastGroundedLoc.y) {
				deltaY = myTransform.position.y;
				falling=true;
			}
			if(falling==false) {
				deltaY = myTransform.position.y;
				falling=true;
			}
			if(jumping) {
				movement.x = horizontal * speed * diagControl;
				movement.z = vertical * speed * diagControl; 
				movement = myTransform.TransformDirection(movement);	
			}
		}
		
		if(cInput.GetKeyDown ("crouch")) {
			
			if(crouchState == (int)State.Stand) {
				crouchState = (int)State.Crouch;
			} else if(crouchState == (int)State.Crouch) {
				if(HeadHitTest() > 1.6f)
					crouchState = (int)State.Stand;
			}
			
		}
		if (crouchState == (int)State.Stand) {
			controller.height = 2.0f;
			controller.center = new Vector3(0,0,0);
			
			
				// Standing, the camera snaps down if it is above 0.7 and rises at 4 units per
				// second if below.
				if((cameraHolder.transform.localPosition.y > normCamY)) {
				Vector3 camPos = cameraHolder.transform.localPosition;
				camPos.y = normCamY;
				cameraHolder.transform.localPosition = camPos;
				} else if ((cameraHolder.transform.localPosition.y < normCamY)) {
					Vector3 camPos = cameraHolder.transform.localPosition;
					camPos.y += Time.deltaTime*crouchTransSpeed;
					cameraHolder.transform.localPosition = camPos;
				}
				
		}
		
		else if (crouchState == (int)State.Crouch) {
			// A center of -0.3 keeps the feet fixed: the standing bottom is 0 - 1 = -1 and the
			// crouched bottom is -0.3 - 0.7 = -1.
			controller.height = 1.4f;
				controller.center = new Vector3(0,-.3f,0);
			if(cameraHolder.transform.localPosition.y != newCamY) {
				if((cameraHolder.transform.localPosition.y > newCamY)) {
					Vector3 camPos = cameraHolder.transform.localPosition;
					camPos.y -= Time.deltaTime*crouchTransSpeed;
					cameraHolder.transform.localPosition = camPos;
				}
				if((cameraHolder.transform.localPosition.y < newCamY)) {
					Vector3 camPos = cameraHolder.transform.localPosition;
					camPos.y += Time.deltaTime*crouchTransSpeed;
					cameraHolder.transform.localPosition = camPos;
				}
			}
		}
		// Vertical speed builds up in the air: a jump at 8 with gravity 18 peaks after about 0.44
		// seconds.
		movement.y -= gravity * Time.deltaTime;
			if(controller.enabled)
			grounded = ((controller.Move(movement*Time.deltaTime) & CollisionFlags.Below) != 0);
		
		
		}
	}
	float HeadHitTest () {
		// The origin is the capsule bottom, so the result is the clear height above the feet, or 3
		// when nothing is hit.
		Vector3 head = controller.transform.position + controller.center - new Vector3(0, controller.height/2, 0);
		RaycastHit hit;
		if(Physics.SphereCast(head, controller.radius, myTransform.up, out hit, 3)) {
			
			return hit.distance;
		}
		else {
			return 3;
		}
	}
	void LateUpdate() {
		lastGroundedLoc = currentPos;
		
	}
	void OnControllerColliderHit(ControllerColliderHit col) {
		if(col.collider.name == "ElevatorTrigger") {
			ElevatorTrigger ele = (ElevatorTrigger)col.collider.GetComponent(typeof(ElevatorTrigger));
			ele.EleStartUse(this.gameObject);
		}
	}
	public float currentSpeed;
	public Vector3 vel = Vector3.zero;
	private float fallDist;
	private int jumpTimer;
}
