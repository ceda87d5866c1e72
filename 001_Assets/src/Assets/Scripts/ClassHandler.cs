/// <summary>
/// SkinConfig runs only on the owning client. It reads ten comma-separated integers from
/// PlayerPrefs under the colour index followed by "CustomIndex"; index 2, for example, reads
/// "2CustomIndex". The first four are the primary weapon, silencer, scope and skin, the next four
/// the same for the secondary, and the last two are grenades. It passes all ten to
/// WeaponManager.ClassConfig and sends buffered WorldWeapons and ChangeSkin RPCs, so players
/// joining later still receive them. Scopes are left out of WorldWeapons. Locally the hand and leg
/// materials come from the colour index. On other clients, ChangeSkin waits one second, then
/// enables the body renderer and copies the body material.
/// </summary>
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
			int wep1Sil = System.Int32.Parse(classCode[1]);
			int wep1Scope = System.Int32.Parse(classCode[2]);
			int wep1Skin = System.Int32.Parse(classCode[3]);
			int wep2 = System.Int32.Parse(classCode[4]);
			int wep2Sil = System.Int32.Parse(classCode[5]);
			int wep2Scope = System.Int32.Parse(classCode[6]);
			int wep2Skin = System.Int32.Parse(classCode[7]);
			int nade = System.Int32.Parse(classCode[8]);
			int nade2 = System.Int32.Parse(classCode[9]);
			weaponManager.ClassConfig(wep1, wep1Sil, wep1Scope, wep1Skin, wep2, wep2Sil, wep2Scope, wep2Skin, nade, nade2);
			pv.RPC("WorldWeapons", PhotonTargets.OthersBuffered, wep1, wep1Sil, wep1Skin, wep2, wep2Sil, wep2Skin);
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
	[UnityEngine.RPC]
	public virtual System.Collections.IEnumerator ChangeSkin(int skinIndex)
	{
        yield return new UnityEngine.WaitForSeconds(1f);
		remotePlayer.enabled = true;
		remotePlayer.materials[1].CopyPropertiesFromMaterial(bodySkins[skinIndex]);
	}
}
