using UnityEngine;

// The network side of a player: which copy is the local one, and whether it is dead. On the copies of the other
// players it hands their movement on to the animations as their positions arrive: how fast they move, whether they
// stand on the ground and what it is made of (the ground's tag), and their landing.
[System.Serializable]
public class NetworkHendler : MonoBehaviour
{
	public bool localPlayer;
	public bool dead;
	public NetworkPlayerAnimations anims;
	Vector3 lastPosition;
	bool wasGrounded = true;

	void Start()
	{
		lastPosition = transform.position;
	}

	void Update()
	{
		if (localPlayer || dead || Time.deltaTime <= 0)
			return;
		Vector3 position = transform.position;
		anims.vel = (position - lastPosition) / Time.deltaTime;
		lastPosition = position;
		RaycastHit hit;
		float ground = 0;
		anims.curMat = "Untagged";
		if (Physics.Raycast(position, Vector3.up * -1, out hit, 1.2f, ~(1 << 2)))
		{
			ground = hit.point.y;
			anims.curMat = hit.collider.tag;
		}
		anims.grounded = position.y - 1 <= ground + 0.1f;
		if (anims.grounded && !wasGrounded)
			anims.LocalGround();
		wasGrounded = anims.grounded;
	}
}
