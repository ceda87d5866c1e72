using UnityEngine;
using System.Collections;

[System.Serializable]
public class FootSteps : MonoBehaviour
{
	public AudioSource source;
	public AudioClip landSound;
	public float landPause = 0.3f;
	public bool landing;

	// The sound of a landing; steps wait until it is over.
	public IEnumerator Landed()
	{
		landing = true;
		source.PlayOneShot(landSound, 0.6f);
		yield return new WaitForSeconds(landPause);
		landing = false;
	}
}
