/*
 * Turns a spawned player into the local one: it enables the listed scripts and the local object,
 * hides the remote model and flags the network handler.
 */
using UnityEngine;

[System.Serializable]
public class PlayerConfig : MonoBehaviour {
	public MonoBehaviour[] enableScipts;
	public MonoBehaviour[] disableScipts;
	public GameObject enable;
	public GameObject remotePlayer;
	public NetworkHendler netHandler;
	public GameObject localLegs;
	
	public void LocalPlayer () {
		foreach(MonoBehaviour s in enableScipts) {
			s.enabled = true;
		}
		enable.SetActive(true);
		remotePlayer.SetActive(false);
		netHandler.localPlayer = true;
		// Legs need a saved FOV under 85 and LocalLegs set to 1.
		if(PlayerPrefs.HasKey("FOV") && PlayerPrefs.HasKey("LocalLegs")) {
			if(PlayerPrefs.GetFloat("FOV") < 85 && PlayerPrefs.GetInt("LocalLegs") == 1) {
				localLegs.SetActive(true);
			}
		}
	}
}
