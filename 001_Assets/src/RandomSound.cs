using UnityEngine;

[System.Serializable]
public class RandomSound : MonoBehaviour
{
	public AudioClip[] bulletSounds; // Audio clips to choose and play on start
	public float audioRicochetteLength = 0.2f;
	
	public virtual void Start ()
{
	PlaySounds();
}
	public virtual void PlaySounds ()
	{
		// Random.Range with ints excludes the max, so any clip can be picked; an empty array fails
		// here.
		audio.clip = bulletSounds[Random.Range(0, bulletSounds.Length)];
		audio.Play();
	}
}
