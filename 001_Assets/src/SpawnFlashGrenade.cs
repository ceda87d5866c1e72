/*
 * Reveals rend 0.1 s after start and explodes after explodeAfter seconds. The explosion spawns the
 * explosion prefab and, if localGrenade is set, calls Flash on every HealthScript within
 * flashRadius on all layers. The grenade then destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpawnFlashGrenade : MonoBehaviour
{
	public float explodeAfter = 3.0f;
	public GameObject explosion;
	public AudioClip soundHit;
	public bool localGrenade = true;
	public GameObject rend;
	public float flashRadius = 20f;
	
	public IEnumerator Start (){
		
		StartCoroutine(DestroyNow());
		
		yield return new WaitForSeconds(0.1f);
		
		rend.SetActive(true);
  	}
	
	public IEnumerator DestroyNow (){
		
		yield return new WaitForSeconds(explodeAfter);
		
		Instantiate(explosion, transform.position, Quaternion.identity);
		if (localGrenade)
			foreach (Collider player in Physics.OverlapSphere(transform.position, flashRadius, ~0))
				if (player.GetComponent(typeof(HealthScript)))
					((HealthScript)player.GetComponent(typeof(HealthScript))).Flash(1f, transform.position);
		
		Destroy(gameObject);
  	}
	
	public virtual void OnCollisionEnter (){
		
		audio.PlayOneShot(soundHit, 0.3f);
		
	}
}
