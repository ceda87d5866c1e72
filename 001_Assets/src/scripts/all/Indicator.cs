using UnityEngine;
using System.Collections.Generic;

// The hit-direction marker: each hit shows an arrow around the screen's centre pointing where the shot came from.
[System.Serializable]
public class Indicator : MonoBehaviour
{
	public Texture arrow;
	public float showTime = 1.5f;
	public float distance = 90f;
	List<Vector3> sources = new List<Vector3>();
	List<float> times = new List<float>();

	public void Append(Vector3 from)
	{
		sources.Add(from);
		times.Add(Time.time + showTime);
	}

	// The angle, clockwise from straight ahead, of a point as seen by the player.
	float AngleTo(Vector3 from)
	{
		Vector3 local = transform.InverseTransformDirection(from - transform.position);
		return Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
	}

	void OnGUI()
	{
		for (int i = sources.Count - 1; i >= 0; i--)
		{
			if (Time.time > times[i])
			{
				sources.RemoveAt(i);
				times.RemoveAt(i);
				continue;
			}
			Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
			GUIUtility.RotateAroundPivot(AngleTo(sources[i]), center);
			GUI.DrawTexture(new Rect(center.x - 16, center.y - distance - 16, 32, 32), arrow);
			GUIUtility.RotateAroundPivot(-AngleTo(sources[i]), center);
		}
	}
}
