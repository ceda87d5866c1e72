using UnityEngine;

// A weapon on a remote player's body: ClassHandler's WorldWeapons RPC shows it with the attachments its owner chose.
[System.Serializable]
public class WorldWeaponSetup : MonoBehaviour
{
	public GameObject[] firstOptions;
	public GameObject[] secondOptions;

	public void ClassArmed(int firstOption, int secondOption)
	{
		gameObject.SetActive(true);
		for (int i = 0; i < firstOptions.Length; i++)
			firstOptions[i].SetActive(i == firstOption);
		for (int i = 0; i < secondOptions.Length; i++)
			secondOptions[i].SetActive(i == secondOption);
	}
}
