/*
 * While the cursor is locked, LateUpdate pushes the object's local position against raw mouse
 * movement, pulls it back toward the origin and clamps x and y to ±MAX. When on is set, it also
 * yaws the object toward horizontal mouse movement. Awake clears on below quality level 2.
 */
using UnityEngine;

[System.Serializable]
public class DelaySmooth : MonoBehaviour
{
	private float mouseWeight = 0.01f;
	private float MAX = 0.025f;
	private float damping = 3.0f;
	private float returnSpeed = 7.0f;
	private float MAX_2 = 3;
	private float tiltAmount = 2;
	public bool on = true;
	private Transform myTransform;
		
	public virtual void Awake ()
	{
		myTransform = transform;
		
		// A missing QualityLevel key reads as 0, so the tilt stays off unless a level of 2 or more
		// was stored.
		if(PlayerPrefs.GetInt("QualityLevel") < 2)
			on = false;
		}
	
	public virtual void LateUpdate ()
	{
		if(!Screen.lockCursor) return;

		// Input is inverted and scaled, so a raw axis of 2 shifts the target by -0.02 units.
		float horizontalMouseInput = cInput.GetAxisRaw("MouseX")*-1 * mouseWeight;
		float verticalMouseInput = cInput.GetAxisRaw("MouseY")*-1 * mouseWeight;

    	myTransform.localPosition = Vector3.Lerp (myTransform.localPosition, new Vector3(myTransform.localPosition.x + horizontalMouseInput, myTransform.localPosition.y + verticalMouseInput, myTransform.localPosition.z), Time.deltaTime * damping);
    	
    	if(myTransform.localPosition.x != 0 || myTransform.localPosition.y != 0)
			myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, Vector3.zero, Time.deltaTime * returnSpeed);
		 
		Vector3 clampedPosition = myTransform.localPosition;
		// Example: an offset of 0.04 is clamped to 0.025.
		clampedPosition.x = Mathf.Clamp(clampedPosition.x, -MAX, MAX);    
		clampedPosition.y = Mathf.Clamp(clampedPosition.y, -MAX, MAX);
		myTransform.localPosition = clampedPosition;
		
		if(on)
		{
			float hTilt = cInput.GetAxisRaw("MouseX") * tiltAmount;
			
			Quaternion target = Quaternion.Euler (0, hTilt, 0);

			myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, target, Time.deltaTime * damping);
		}
		
	}
	
}
