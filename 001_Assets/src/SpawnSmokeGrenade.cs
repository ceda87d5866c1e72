/*
 * After the grenade has been slow for 0.5 s, spawns the smoke prefab one unit above it with a
 * random yaw and destroys the grenade 5 s later; otherwise it is destroyed 15 s after start. rend
 * appears after 0.1 s.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpawnSmokeGrenade : MonoBehaviour
{
	public float explodeAfter = 3.0f;
	public GameObject smokePrefab;
	public AudioClip soundHit;
	private float smokeTimer = 0.5f;
	private bool smokeExploaded;
	public bool localSmoke;
	public GameObject rend;
	
	public IEnumerator Start (){
		
		Destroy(gameObject, 15);
		smokeExploaded = false;
		
		yield return new WaitForSeconds(0.1f);
		
		rend.SetActive(true);
  	}
	
	public virtual void Update (){
		
		if(smokeExploaded) return;
		
		// Slow time adds up and is not reset if the grenade speeds up again.
		if(rigidbody.velocity.magnitude <= 0.3f) 
		{
		smokeTimer -= Time.deltaTime;
				
			if(smokeTimer <= 0)
			{
			Instantiate(smokePrefab, transform.position+Vector3.up*1, Quaternion.Euler(-90, Random.Range(0, 180), 0));
			
			// Smoke gameobject needs a script DeleteFromScene.js on it or the smoke particles will stay forever.
			// Smokescreen active
			smokeExploaded = true;
			Destroy(gameObject, 5);
			}
		}
	}
	
	public virtual void OnCollisionEnter (){
		
		audio.PlayOneShot(soundHit, 0.3f);
	}
	
	}
