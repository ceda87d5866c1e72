/*
 * Rotates the object from mouse movement while the cursor is locked, as yaw about the up axis or
 * as pitch, chosen by axes. Sensitivity is static, so all instances share the value Start loads
 * from PlayerPrefs, and each instance scales it down at narrow fields of view.
 */
using UnityEngine;

/// MouseLook rotates the transform based on the mouse delta.
/// Minimum and Maximum values can be used to constrain the possible rotation
[System.Serializable]
public class MouseLook : MonoBehaviour {
	[System.Serializable]
	public enum RotationAxes {
		MouseX = 0,
		MouseY = 1
	}
	public static float Sensitivity = 2.0f;
	public RotationAxes axes = RotationAxes.MouseX;
	float minimumX = -360;
	float maximumX = 360;
	public float minimumY = -80;
	public float maximumY = 80;
	float rotationX = 0F;
	float rotationY = 0F;
	public Camera mineCamera;
	public float aimAdjustX = 10F;
	public float aimAdjustY = 40F;
	float sensitivity;
	int Inverted;
	/// <summary>
	/// Sets the yaw angle, which only X-axis instances apply at their next cursor-locked Update.
	/// </summary>
	public void SetRotation(float r) {
		rotationX = r;
	}
	void Update () {
		
		if (!Screen.lockCursor)
			return;
		if (axes == RotationAxes.MouseX) {
			// The scale is FOV divided by the aim value, clamped to 0..1: with aimAdjustY 40, FOV
			// 60 gives full sensitivity and FOV 20 gives half.
			sensitivity = Sensitivity * Mathf.Clamp01(((mineCamera.fieldOfView/aimAdjustX)));
			rotationX += cInput.GetAxisRaw("MouseX") * sensitivity;
			Adjust360andClamp();
			transform.localRotation = Quaternion.AngleAxis (rotationX, Vector3.up);
		}
		
		else if (axes == RotationAxes.MouseY) {
			sensitivity = Sensitivity * Mathf.Clamp01(((mineCamera.fieldOfView/aimAdjustY)));
			// An Inverted value of 1 from PlayerPrefs flips vertical look.
			if(Inverted == 1)
				rotationY -= cInput.GetAxisRaw("MouseY") * sensitivity;			
			else
				rotationY += cInput.GetAxisRaw("MouseY") * sensitivity;	
			Adjust360andClamp();
			transform.localRotation = Quaternion.AngleAxis (rotationY, Vector3.left);
		}
	}
	
	/// <summary>
	/// Wraps each angle by one 360 step, so 361 becomes 1, then clamps, leaving pitch in -80..80.
	/// </summary>
	public void Adjust360andClamp() {
		if(!(rotationX >= -360)) {
			rotationX += 360;
		} else if(!(rotationX <= 360)) {
			rotationX -= 360;
		}
		if(!(rotationY >= -360)) {
			rotationY += 360;
		} else if(!(rotationY <= 360)) {
			rotationY -= 360;
		}
		rotationX = Mathf.Clamp (rotationX, minimumX, maximumX);
		rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
	}
	void Start ()
	{
		// Make the rigid body not change rotation
	   	if (rigidbody)
			rigidbody.freezeRotation = true;
		if(PlayerPrefs.HasKey("Sensitivity")) {
			Sensitivity = PlayerPrefs.GetFloat("Sensitivity");
		}
		if(PlayerPrefs.HasKey("Inverted")) {
			Inverted = PlayerPrefs.GetInt("Inverted");
		}
	}
}
