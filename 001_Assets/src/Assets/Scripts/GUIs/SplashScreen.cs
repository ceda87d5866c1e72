using UnityEngine;
using System.Collections;

// The first scene's script: it takes the two ids of this machine that the backend's requests carry, then loads the main menu.
[System.Serializable]
public class SplashScreen : MonoBehaviour
{
	public static string firstParam = string.Empty;
	public static string secondParam = string.Empty;
	public float showTime = 2f;

	IEnumerator Start()
	{
		firstParam = Md5.Sum(System.Environment.MachineName);
		secondParam = Md5.Sum(System.Environment.UserName + System.Environment.OSVersion);
		yield return new WaitForSeconds(showTime);
		Application.LoadLevel("MainMenu");
	}
}
