/*
 * Holds a player's team number as an inspector-editable field.
 */
using UnityEngine;

[System.Serializable]
public class PlayerTeam : MonoBehaviour {
	
	public int myTeam;
}
