using UnityEngine;

// A hit collider of a player's body: a hit on it is damage to that player.
[System.Serializable]
public class BodyPartDamage : MonoBehaviour
{
	public HealthScript health;
	public bool isHead;

	public void ReceiveDamage(int damage, string attacker, Vector3 from, string weapon, int team)
	{
		health.ApplyDamage(damage, attacker, isHead, from, weapon, team);
	}
}
