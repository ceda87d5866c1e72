/*
 * Destroys the targets object after waitTime, and half a second before that turns its collider
 * into a trigger.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DeleteFromScene : MonoBehaviour
{
	public float waitTime = 5.0f;
	public GameObject targets;
	
	public IEnumerator HideDestroy ()
	{
		Destroy(targets, waitTime);
		
		yield return new WaitForSeconds(waitTime-0.5f);
		
		targets.collider.isTrigger = true;
	}
}
