using UnityEngine;

// Climbing: touching a ladder (a trigger tagged Ladder) puts FPScontroller on it, and leaving it (at its top, or
// stepping off) takes it off. While on the ladder FPScontroller calls windowTimer each frame; the player climbs with
// the movement keys and can jump off once the short window after grabbing the ladder has passed.
[System.Serializable]
public class UseLadder : MonoBehaviour
{
	public FPScontroller controller;
	public float climbSpeed = 3f;
	public float jumpWindow = 0.5f;
	float onLadderTime;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag != "Ladder")
			return;
		onLadderTime = 0;
		controller.OnLadder();
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Ladder")
			controller.OffLadder(null);
	}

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
