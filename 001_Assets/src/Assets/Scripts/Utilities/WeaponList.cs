using UnityEngine;

// One weapon that WeaponManager can hold: the weapon, the object that carries it, and the camera motion of a switch.
[System.Serializable]
public class WeaponList
{
	public WeaponNew weapon;
	public GameObject wepController;
	public float wepSwitchTime = 0.5f;
	public float vertikaali;
	public float horizontaali;
	public float laiks = 0.2f;
	public float wait;
}
