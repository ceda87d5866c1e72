using UnityEngine;

// A pickup lying in the map: when the local player's Soldier walks onto it, it gives health or magazines for the
// weapon in its hands, and is gone.
[System.Serializable]
public class PickUp : MonoBehaviour
{
	public pickup type = pickup.health;
	// Health points, or magazines.
	public int amount = 50;

	void OnTriggerEnter(Collider other)
	{
		HealthScript health = (HealthScript)other.GetComponent(typeof(HealthScript));
		if (!health || !health.pw.isMine)
			return;
		if (type == pickup.health)
			health.PickUpHealth(amount);
		else
		{
			WeaponManager wm = health.fpsContr.wm;
			wm.myWeapons[wm.weaponMode].weapon.AddAmmo(amount);
		}
		Destroy(gameObject);
	}
}
