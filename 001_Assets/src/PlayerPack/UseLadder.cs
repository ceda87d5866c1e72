using UnityEngine;

// Climbing: while FPScontroller is on a ladder it calls windowTimer each frame; the player climbs with the movement
// keys and can jump off once the short window after grabbing the ladder has passed.
[System.Serializable]
public class UseLadder : MonoBehaviour
{
	public FPScontroller controller;
	public float climbSpeed = 3f;
	public float jumpWindow = 0.5f;
	float onLadderTime;

	public void windowTimer()
	{
		onLadderTime += Time.deltaTime;
		CharacterController cc = (CharacterController)GetComponent(typeof(CharacterController));
		cc.Move(Vector3.up * cInput.GetAxis("Vertical") * climbSpeed * Time.deltaTime);
		if (cInput.GetKey("jump") && onLadderTime > jumpWindow)
		{
			onLadderTime = 0;
			controller.JumpOffLadder();
		}
	}
}
