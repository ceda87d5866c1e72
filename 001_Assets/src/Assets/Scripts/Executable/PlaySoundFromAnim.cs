using UnityEngine;

[System.Serializable()] public class PlaySoundFromAnim : MonoBehaviour
{
	public AudioClip boltSound;
	public AudioSource wepSounds;

	public Transform shell;
	public Transform shellPos;
	//solves a problem where a weapon would eject shell twice 1 time/wep draw to much
	public int skip;

	/// <summary>
	/// Animation event handler; plays the bolt sound at fixed 0.2 volume.
	/// </summary>
	void  PlayBoltSound (){

		wepSounds.PlayOneShot(boltSound, 0.2f);
	}

	void  Shell (){
		// Each pending skip swallows one Shell call; at zero every call spawns.
		if (skip > 0){
			skip--;

		}else{
			Instantiate(shell, shellPos.position, shellPos.rotation);
		}
	}
}
