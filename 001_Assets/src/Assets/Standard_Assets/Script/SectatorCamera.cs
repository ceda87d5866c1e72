using UnityEngine;

// The spectator's view: while enabled it follows a player in the match from behind.
[System.Serializable]
public class SectatorCamera : MonoBehaviour
{
	public Vector3 offset = new Vector3(0, 2, -4);
	Transform target;

	void LateUpdate()
	{
		if (target == null)
		{
			GameObject player = GameObject.FindWithTag("Enemy");
			if (player == null)
				return;
			target = player.transform.root;
		}
		transform.position = target.position + target.rotation * offset;
		transform.rotation = target.rotation;
	}

	// The player has chosen a team: the view goes back to the player's own camera.
	public void CamFollowsMy()
	{
		target = null;
		enabled = false;
	}
}
