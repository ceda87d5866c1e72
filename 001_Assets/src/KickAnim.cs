using UnityEngine;

[System.Serializable]
public class KickAnim : MonoBehaviour {
	public string animName = "Kick1";
	public float animSpeed = 1.5f;
	// How fast the kick comes back to rest: the weapon's returnSpeed, sent on each draw.
	public float returnSpeed;
	public void Kick () {
		animation[animName].speed = animSpeed;
		animation.Rewind(animName);
		animation.Play (animName);
	}
	public void UpdateSpeed (float speed) {
		returnSpeed = speed;
	}
	void Update () {
		// Eases back toward identity every frame; while returnSpeed is zero, a kicked rotation
		// stays where it is.
		transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, Time.deltaTime * returnSpeed);
	}
}
