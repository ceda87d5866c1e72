using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraEffects : MonoBehaviour
{
	// Turns the camera by the given angles over 'time' seconds and back, after waiting 'wait' seconds.
	public IEnumerator AimMotion(Vector3 angles, float time, float wait)
	{
		if (wait > 0)
			yield return new WaitForSeconds(wait);
		Quaternion start = transform.localRotation;
		Quaternion kicked = start * Quaternion.Euler(angles);
		float t = 0;
		while (t < 1)
		{
			t += Time.deltaTime / time;
			transform.localRotation = Quaternion.Slerp(start, kicked, Mathf.PingPong(t * 2, 1));
			yield return null;
		}
		transform.localRotation = start;
	}
}
