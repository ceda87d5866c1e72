/*
 * While not aiming and the cursor is locked, rolls the object around its local z against
 * horizontal movement input, up to 5 degrees. Otherwise it eases the roll back to zero at the same
 * speed.
 */
using UnityEngine;

[System.Serializable]
public class TiltWeaponSideways : MonoBehaviour
{			
	private float speed = 4.0f;
	private float amount = 5.0f;
	private Transform myTransform;
	public WeaponManager wepManager;
	
	public virtual void Awake ()
	{
		myTransform = transform;
	}
	
	public virtual void Update ()
	{
		if(!wepManager.isAiming && Screen.lockCursor)
		{
			float hTilt =-Input.GetAxis("Horizontal")*amount;
			
			Quaternion target = Quaternion.Euler (0, 0, hTilt);
			
			myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, target, Time.deltaTime * speed);
		}
		else
		{
			Quaternion target = Quaternion.Euler (0, 0, 0);
			myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, target, Time.deltaTime * speed);
		}
	}	
}
