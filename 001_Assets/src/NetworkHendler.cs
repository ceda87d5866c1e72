using UnityEngine;

[System.Serializable]
public class NetworkHendler : MonoBehaviour
{
	public bool localPlayer;
	public bool dead;
}
