using UnityEngine;

[System.Serializable]
public class KickAnim : MonoBehaviour {
	public string animName = "Kick1";
	public float animSpeed = 1.5f;
	public void Kick () {
		animation[animName].speed = animSpeed;
		animation.Rewind(animName);
		animation.Play (animName);
	}
}
