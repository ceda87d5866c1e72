public class ClassHandler : UnityEngine.MonoBehaviour
{
	public UnityEngine.SkinnedMeshRenderer remotePlayer;
	public UnityEngine.SkinnedMeshRenderer localLegs;
	public UnityEngine.Renderer[] localHands;
	public UnityEngine.Material[] handSkins;
	public UnityEngine.Material[] bodySkins;
	public UnityEngine.Material[] legsSkins;
	public PhotonView pv;
	public WeaponManager weaponManager;
	private int myIndex;
	public WorldWeaponSetup[] remoteWeapons;
	public virtual void SkinConfig(int colorIndex)
	{
		if (pv.isMine)
		{
			myIndex = colorIndex;
			string[] classCode = UnityEngine.PlayerPrefs.GetString(myIndex + "CustomIndex").Split(","[0]);
			int wep1 = System.Int32.Parse(classCode[0]);
			int grenade1 = System.Int32.Parse(classCode[1]);
			int ammo1 = System.Int32.Parse(classCode[2]);
			int wep2 = System.Int32.Parse(classCode[3]);
			int grenade2 = System.Int32.Parse(classCode[4]);
			int ammo2 = System.Int32.Parse(classCode[5]);
			int wep1Sil = System.Int32.Parse(classCode[6]);
			int wep1Scoob = System.Int32.Parse(classCode[7]);
			int wep2Sil = System.Int32.Parse(classCode[8]);
			int wep2Scoob = System.Int32.Parse(classCode[9]);
			weaponManager.ClassConfig(wep1, grenade1, ammo1, wep2, grenade2, ammo2, wep1Sil, wep1Scoob, wep2Sil, wep2Scoob);
			pv.RPC("WorldWeapons", PhotonTargets.OthersBuffered, wep1, grenade1, wep2, grenade2, ammo2, wep1Scoob);
			for (int i = 0; i < localHands.Length; i++)
			{
				localHands[i].material = handSkins[colorIndex];
			}
			pv.RPC("ChangeSkin", PhotonTargets.OthersBuffered, colorIndex);
			localLegs.materials[0].CopyPropertiesFromMaterial(legsSkins[colorIndex]);
		}
	}
	[UnityEngine.RPC]
	public virtual void WorldWeapons(int firstIndex, int firstOption, int firstSecondOption, int secondIndex, int secondOption, int secondSecondOption)
	{
		remoteWeapons[firstIndex].ClassArmed(firstOption, firstSecondOption);
		remoteWeapons[secondIndex].ClassArmed(secondOption, secondSecondOption);
	}
	public virtual void Main()
	{
	}
	[UnityEngine.RPC]
	public virtual System.Collections.IEnumerator ChangeSkin(int skinIndex)
	{
        yield return new UnityEngine.WaitForSeconds(1f);
		remotePlayer.enabled = true;
		remotePlayer.materials[1].CopyPropertiesFromMaterial(bodySkins[skinIndex]);
	}
}
