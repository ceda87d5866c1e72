using UnityEngine;
using System.Collections;

// A lift: the player that steps on its trigger is carried up, and the lift comes back down after a wait.
[System.Serializable]
public class ElevatorTrigger : MonoBehaviour
{
	public Transform elevator;
	public float height = 5f;
	public float travelTime = 3f;
	public float waitTime = 3f;
	bool moving;

	public void EleStartUse(GameObject player)
	{
		if (!moving)
			StartCoroutine(Ride());
	}

	IEnumerator Ride()
	{
		moving = true;
		Vector3 bottom = elevator.position;
		yield return StartCoroutine(Travel(bottom, bottom + Vector3.up * height));
		yield return new WaitForSeconds(waitTime);
		yield return StartCoroutine(Travel(bottom + Vector3.up * height, bottom));
		moving = false;
	}

	IEnumerator Travel(Vector3 from, Vector3 to)
	{
		float t = 0;
		while (t < 1)
		{
			t += Time.deltaTime / travelTime;
			elevator.position = Vector3.Lerp(from, to, t);
			yield return null;
		}
	}
}
