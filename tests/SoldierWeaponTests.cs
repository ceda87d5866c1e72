/*
 * Checks the local loadout and its weapons: dressing, switching, fire modes, damage, penetration
 * and push, empty magazines, the shot-count ban, reloads, aiming and the scope. Gun always reads
 * the weapon selected by weaponMode, so it follows switches, and InMag reads the private
 * currentMag by reflection. Barrel is added to Damage-tagged test objects and sums the damage they
 * receive.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SoldierWeaponTests
{
	/// <summary>
	/// Indexed by weaponMode, so after a switch it returns the new weapon.
	/// </summary>
	static WeaponNew Gun(WeaponManager wm) { return wm.myWeapons[wm.weaponMode].weapon; }
	/// <summary>
	/// Reflection on the private currentMag, so a rename of that field makes it throw.
	/// </summary>
	static int InMag(WeaponNew gun) { return (int)typeof(WeaponNew).GetField("currentMag", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gun); }

	[Fact]
	public void TheLoadoutIsDressedAndSwitchedByKeysAndWheel()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			ClassHandler classes = Game.On<ClassHandler>(me);
			// The default loadout is an M4 with the Default material, the first hand skin and the
			// first legs skin. WorldWeapons(0, 0, 0, 3, 0, 0) goes to OthersBuffered, and the HUD
			// shows 30 and /120.
			Assert.Equal("M4", Gun(wm).weaponName);
			Assert.Equal("Default", Gun(wm).weaponRenderer[0].material.name);
			Assert.Same(classes.handSkins[0], classes.localHands[0].material);
			Assert.Same(classes.legsSkins[0], classes.localLegs.materials[0].copiedFrom);
			Assert.Contains("WorldWeapons(0, 0, 0, 3, 0, 0) to OthersBuffered", PhotonCloud.sent);
			Assert.True(game.Shows("/120") && game.Shows("30"), game.Screen);
			// One frame of secondaryw switches to the Deagle within 60 frames and hides the M4's
			// controller. The HUD then shows 7 and /35.
			game.Hold("secondaryw", 1);
			game.Frames(60);
			Assert.Equal("Deagle", Gun(wm).weaponName);
			Assert.False(wm.myWeapons[0].wepController.activeSelf);
			Assert.True(game.Shows("/35") && game.Shows("7"), game.Screen);
			// One frame of scroll wheel switches back to the M4.
			Input.SetAxis("Mouse ScrollWheel", 1);
			game.Frames(1);
			Input.SetAxis("Mouse ScrollWheel", 0);
			game.Frames(60);
			Assert.Equal("M4", Gun(wm).weaponName);
		}
	}

	[Fact]
	public void ARemotePlayerShowsItsWorldWeaponsAndSkin()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			GameObject mara = game.Target(me, "mara", new Vector3(0, 0, 5));
			PhotonView view = Game.On<PhotonView>(mara);
			view.Execute("WorldWeapons", new object[] { 0, 1, 2, 3, 0, 1 });
			view.Execute("ChangeSkin", new object[] { 2 });
			game.Frames(40);
			ClassHandler classes = Game.On<ClassHandler>(mara);
			WorldWeaponSetup m4 = classes.remoteWeapons[0];
			Assert.True(m4.gameObject.activeSelf && m4.firstOptions[1].activeSelf && !m4.firstOptions[0].activeSelf && m4.secondOptions[2].activeSelf);
			Assert.True(classes.remoteWeapons[3].gameObject.activeSelf);
			Assert.True(classes.remotePlayer.enabled);
			Assert.Same(classes.bodySkins[2], classes.remotePlayer.materials[1].copiedFrom);
		}
	}

	[Fact]
	public void SemiAutoAndBurstFireAsTheirModesSay()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			// Ten frames of fire take 4 of 30 rounds, leaving 26. They kick the weapon by more
			// than 0.5 degrees and raise the spread above 5.
			game.Hold("fire", 10);
			Assert.Equal(26, InMag(Gun(wm)));
			Transform kick = Gun(wm).kickGO;
			Assert.Contains("Kick1", Game.On<Animation>(kick.gameObject).played);
			Assert.True(Vector3.Angle(kick.localRotation * Vector3.forward, Vector3.forward) > 0.5f);
			Assert.True(Gun(wm).spr > 5);
			// Thirty frames later the spread has recovered to 3, and after 60 more the kick is
			// back at 0.
			game.Frames(30);
			Assert.Equal(3f, Gun(wm).spr, 3);
			game.Frames(60);
			Assert.Equal(0f, Vector3.Angle(kick.localRotation * Vector3.forward, Vector3.forward), 1);
			game.Hold("secondaryw", 1);
			game.Frames(90);
			// The Deagle fires once for ten held frames, 7 - 1 = 6, as a semi-automatic weapon.
			game.Hold("fire", 10);
			Assert.Equal(6, InMag(Gun(wm)));
		}
		using (Game game = new Game())
		{
			// With this custom loadout, one press takes 3 rounds, 30 - 3 = 27: a burst.
			PlayerPrefs.SetString("0CustomIndex", "5,0,0,0,3,0,0,0,0,1");
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			game.Hold("fire", 1);
			game.Frames(10);
			Assert.Equal(27, InMag(Gun(wm)));
		}
	}

	[Fact]
	public void AHitDamagesByDistancePenetratesAndPushes()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			// Two targets stand in line at 5 m and 5.6 m. One aimed shot sends two Health calls,
			// 47 and 70, so the bullet reached both.
			game.Target(me, "mara", new Vector3(0, 0.2f, 5));
			game.Target(me, "ivo", new Vector3(0, 0.2f, 5.6f));
			game.Press("aim");
			game.Frames(20);
			game.Hold("fire", 1);
			game.Release("aim");
			Assert.Contains(PhotonCloud.sent, l => l.StartsWith("Health(47,") && l.Contains("ellalin, M4"));
			Assert.Contains(PhotonCloud.sent, l => l.StartsWith("Health(70,"));
			Assert.NotNull(GameObject.Find("PlayerImpact"));
			Assert.Empty(Game.On<NetworkHendler>(me).anims.soundsGO.played);
			// A Damage-tagged barrel 3 m ahead at chest height takes 30 through ApplyDamage and
			// shows a SurfaceImpact. No log line may report a missing method.
			GameObject barrel = new GameObject("Barrel");
			barrel.tag = "Damage";
			barrel.transform.position = me.transform.position + new Vector3(0, 0.7f, 3);
			barrel.AddComponent(typeof(SphereCollider));
			Barrel damage = (Barrel)barrel.AddComponent(typeof(Barrel));
			game.Frames(20);
			game.Hold("fire", 1);
			Assert.Equal(30, damage.taken);
			Assert.NotNull(GameObject.Find("SurfaceImpact"));
			Assert.DoesNotContain(Debug.logged, l => l.Contains("has no method"));
			// A crate without gravity stands 3 m to the right. Turning 45 mouse units toward it
			// and firing must push it along +x faster than 3.
			GameObject box = new GameObject("Crate");
			box.transform.position = me.transform.position + new Vector3(3, 0.7f, 0);
			((BoxCollider)box.AddComponent(typeof(BoxCollider))).size = new Vector3(1, 1, 1);
			Rigidbody body = (Rigidbody)box.AddComponent(typeof(Rigidbody));
			body.useGravity = false;
			Input.SetAxis("MouseX", 45);
			game.Frames(1);
			Input.SetAxis("MouseX", 0);
			game.Frames(20);
			game.Hold("fire", 1);
			Assert.True(body.velocity.x > 3, body.velocity.ToString());
		}
	}

	[Fact]
	public void AnEmptyMagazineClicksAndTooManyShotsWithoutAReloadBan()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			// With no magazines in reserve, 100 frames of fire empty the weapon to 0 and play
			// empty.
			Gun(wm).magazines = 0;
			game.Hold("fire", 100);
			Assert.Equal(0, InMag(Gun(wm)));
			Assert.Contains("empty", Gun(wm).wepSounds.played);
			// A forced magazine of 100 lets 90 frames of fire pass the shot-count check. That logs
			// a ban with reason=3 and loads MainMenu.
			typeof(WeaponNew).GetField("currentMag", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Gun(wm), 100);
			game.Hold("fire", 90);
			game.Frames(5);
			Assert.Contains(game.Web.log, l => l.StartsWith("ban hack=ellalin") && l.Contains("reason=3"));
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}
	}

	[Fact]
	public void ReloadTakesFromTheMagazinesAndTheLastOneMayBePartial()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			// Four frames of fire take 2 rounds. The reload refills 30 and leaves 120 - 2 = 118 in
			// reserve.
			game.Hold("fire", 4);
			Assert.Equal(28, InMag(Gun(wm)));
			game.Hold("reload", 1);
			Assert.True(wm.isReloading);
			game.Frames(80);
			Assert.Equal(30, InMag(Gun(wm)));
			Assert.Equal(118, Gun(wm).magazines);
			// With only 10 in reserve after emptying the magazine, the reload can load just 10,
			// leaving 0.
			Gun(wm).magazines = 10;
			game.Hold("fire", 90);
			game.Hold("reload", 1);
			game.Frames(80);
			Assert.Equal(10, InMag(Gun(wm)));
			Assert.Equal(0, Gun(wm).magazines);
			game.Hold("secondaryw", 1);
			game.Frames(90);
			// Seven single Deagle shots empty it, so the reload plays the empty-reload clip.
			for (int i = 0; i < 7; i++) { game.Hold("fire", 1); game.Frames(10); }
			game.Hold("reload", 1);
			Assert.Contains("Deagle_Reload_Empty", Gun(wm).weaponAnim.played);
		}
	}

	[Fact]
	public void AimingZoomsAndToggleAimKeepsIt()
	{
		using (Game game = new Game())
		{
			// With ToggleAim, one tap keeps aiming (field of view 55, weapon at y -0.1) and a
			// second tap ends it (80).
			PlayerPrefs.SetInt("ToggleAim", 1);
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			Camera view = Game.Below<Camera>(me);
			game.Hold("aim", 1);
			game.Frames(30);
			Assert.True(Gun(wm).aiming);
			Assert.Equal(55f, view.fieldOfView, 0);
			Assert.Equal(-0.1f, Gun(wm).transform.localPosition.y, 2);
			game.Hold("aim", 1);
			game.Frames(30);
			Assert.False(Gun(wm).aiming);
			Assert.Equal(80f, view.fieldOfView, 0);
		}
	}

	[Fact]
	public void TheScopeHidesTheWeaponAndTheBoltIsWorked()
	{
		using (Game game = new Game())
		{
			// ManaKlasse 1 gives the AWP, whose scope hides the weapon renderer only while aiming.
			PlayerPrefs.SetInt("ManaKlasse", 1);
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			Assert.Equal("AWP", Gun(wm).weaponName);
			game.Press("aim");
			game.Frames(30);
			Assert.False(Gun(wm).weaponRenderer[0].enabled);
			game.Release("aim");
			game.Frames(10);
			Assert.True(Gun(wm).weaponRenderer[0].enabled);
			// A shot clears boltReloaded, and 45 frames later the bolt is worked and heard.
			game.Hold("fire", 1);
			Assert.False(Gun(wm).boltReloaded);
			game.Frames(45);
			Assert.True(Gun(wm).boltReloaded);
			Assert.Contains("bolt", AudioSource.heard);
		}
	}
}

// What a Damage-tagged object of a map does with a shot: it takes the damage.
public class Barrel : MonoBehaviour
{
	public int taken;
	/// <summary>
	/// Adds every damage passed in to taken, which starts at 0.
	/// </summary>
	void ApplyDamage(int damage) { taken += damage; }
}
