/*
 * Drives the local Soldier through combat in a started game: knife kills, smoke and flash
 * grenades, the grenade-count ban, being hit and dying, a remote Soldier's ragdoll, and pickups,
 * shaking and the lying-dead check. Each test works in its own Game, disposed at the end of its
 * using block. It advances whole frames and then checks what was sent over Photon, logged to the
 * web service, heard or shown on screen.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SoldierCombatTests
{
	[Fact]
	public void TheKnifeKillsWithTheMeleeBonus()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			// The other Soldier stands 1 m ahead and slightly raised, within knife reach, so one
			// melee press must send a Health call starting with -250 that names KNIFE.
			game.Target(me, "mara", new Vector3(0, 0.2f, 1));
			game.Hold("melee", 1);
			game.Frames(20);
			Assert.Contains(PhotonCloud.sent, l => l.StartsWith("Health(-250,") && l.Contains("KNIFE"));
			ScoreManager score = game.Find<ScoreManager>("ScoreManager");
			Assert.Contains(score.scoreLog, s => s.how == "Bonus from melee kill" && s.amount == "250");
			Assert.Equal(1, PhotonNetwork.player.customProperties["ki"]);
		}
	}

	[Fact]
	public void GrenadesArePulledThrownAndCounted()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			// Holding primaryg for 30 frames pulls the grenade and releasing throws it. Fifteen
			// frames later a SpawnSmokeGrenade carries the local player's name, the HUD ends with
			// "| 30 | 1 | 2" and a NetGrenade call has gone out.
			game.Press("primaryg");
			game.Frames(30);
			game.Release("primaryg");
			game.Frames(15);
			SpawnSmokeGrenade smoke = (SpawnSmokeGrenade)Engine.objects.Select(o => o.GetComponent(typeof(SpawnSmokeGrenade))).First(c => c != null);
			Assert.Equal("ellalin", smoke.name);
			Assert.EndsWith("| 30 | 1 | 2", game.Screen);
			Assert.Contains("NetGrenade", string.Join(" ", PhotonCloud.sent));
			// Another 60 frames let the grenade go off, leaving a Smoke object and the grenadeHit
			// sound.
			game.Frames(60);
			Assert.NotNull(GameObject.Find("Smoke"));
			Assert.Contains("grenadeHit", AudioSource.heard);
		}
	}

	[Fact]
	public void AFlashBlindsMoreWhenLookedAt()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			HealthScript health = Game.On<HealthScript>(me);
			// The flash goes off 5 m along +z. Before the Soldier turns it is in view, so the
			// flash source's volume must be between 0.9 and 1.
			health.Flash(1f, me.transform.position + new Vector3(0, 0, 5));
			game.Frames(2);
			Assert.InRange(health.flashSource.volume, 0.9f, 1f);
			// Four seconds at 30 frames let the first flash wear off before the next one.
			game.Frames(30 * 4);
			// Turned 180 degrees, the Soldier has the same flash behind him, and the volume drops
			// to between 0.2 and 0.25.
			me.transform.rotation = Quaternion.Euler(0, 180, 0);
			health.Flash(1f, me.transform.position + new Vector3(0, 0, 5));
			game.Frames(2);
			Assert.InRange(health.flashSource.volume, 0.2f, 0.25f);
			game.Frames(30 * 4);
			// The Soldier's own thrown secondary grenade must also end in the flashbang sound on
			// the flash source.
			game.Press("secondaryg");
			game.Frames(30);
			game.Release("secondaryg");
			game.Frames(30 * 4);
			Assert.Contains("flashbang", health.flashSource.played);
		}
	}

	[Fact]
	public void MoreThanFiveGrenadesInAMatchBan()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			// The private primaryNadeQ is set to 10 by reflection so that six throws are possible.
			// The loop stops early once the ban has loaded MainMenu.
			typeof(WeaponManager).GetField("primaryNadeQ", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(wm, 10);
			for (int i = 0; i < 6 && Application.loadedLevelName != "MainMenu"; i++)
			{
				game.Press("primaryg");
				game.Frames(30);
				game.Release("primaryg");
				game.Frames(60);
			}
			Assert.Contains(game.Web.log, l => l.StartsWith("ban hack=ellalin") && l.Contains("reason=4"));
		}
	}

	[Fact]
	public void AHitShowsWhereItCameFromAndADeathLeavesTheDeadReplacement()
	{
		using (Game game = new Game())
		{
			// Enters deathmatch with one other player, joins, and gives the spawn 100 frames.
			AU_GameManager gm = game.EnterDM();
			game.Other("mara");
			game.Click("JOIN GAME");
			game.Frames(100);
			GameObject me = gm.netPlayer;
			PhotonView view = Game.On<PhotonView>(me);
			// A Health RPC of 60 from a point 5 m to the +x side must show "+ 60" and exactly one
			// turned GUI draw at 90 degrees, which points toward the side the hit came from.
			view.Execute("Health", new object[] { 60, me.transform.position + new Vector3(5, 0, 0), "mara", "AK47", 0, false, 0 });
			game.Frames(1);
			Assert.True(game.Shows("+ 60"), game.Screen);
			Assert.Equal(90f, Assert.Single(GUI.lastTurned), 0);
			// A -20 hit whose sixth argument is true kills the Soldier. "de" becomes 1, the kill
			// notice sent to All carries [HS], and a PlayerDead object appears.
			view.Execute("Health", new object[] { -20, me.transform.position, "mara", "AK47", 0, true, 0 });
			game.Frames(5);
			Assert.Equal(1, PhotonNetwork.player.customProperties["de"]);
			Assert.Contains("KillNot(mara, ellalin,  [AK47] [HS] ) to All", PhotonCloud.sent);
			Assert.NotNull(GameObject.Find("PlayerDead"));
			game.Frames(60);
			// Sixty frames later the Soldier is destroyed, so Unity's bool test on it is false.
			// WAIT shows next, and JOIN GAME after another 100 frames.
			Assert.False(me);
			game.Frames(60);
			Assert.True(game.Shows("WAIT"), game.Screen);
			game.Frames(100);
			Assert.True(game.Shows("JOIN GAME"), game.Screen);
		}
	}

	[Fact]
	public void ARemoteDeathDropsTheRagdollAndItsWeapon()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			GameObject mara = game.Target(me, "mara", new Vector3(0, 0.2f, 5));
			HealthScript health = Game.On<HealthScript>(mara);
			// The first remote weapon is activated so the dying Soldier has a weapon to drop.
			Game.On<ClassHandler>(mara).remoteWeapons[0].gameObject.SetActive(true);
			BodyPartDamage head = (BodyPartDamage)mara.GetComponentsInChildren(typeof(BodyPartDamage)).First(p => ((BodyPartDamage)p).isHead);
			// A 120-damage head hit from the local player must turn the remote Soldier into a
			// detached ragdoll with solid colliders. It must also detach the weapon with a
			// non-kinematic Rigidbody and log a headshot bonus at once.
			head.ReceiveDamage(120, "ellalin", me.transform.position, "M4", 0);
			game.Frames(2);
			RemoteRagdoll ragdoll = health.remote;
			Assert.True(ragdoll.ragdoll);
			Assert.Null(ragdoll.transform.parent);
			Assert.All(ragdoll.GetComponentsInChildren(typeof(Collider)), c => Assert.False(((Collider)c).isTrigger));
			Assert.Null(ragdoll.weapon.transform.parent);
			Assert.False(Game.On<Rigidbody>(ragdoll.weapon).isKinematic);
			ScoreManager score = game.Find<ScoreManager>("ScoreManager");
			Assert.Contains(score.scoreLog, s => s.how == "Bonus from Headshot");
			// The headshot count catches up only after 30 more frames, although the score log
			// entry is already there.
			game.Frames(30);
			Assert.Equal(1, score.headshots);
			game.Frames(30 * 10);
			Assert.False(ragdoll);
		}
	}

	[Fact]
	public void PickupsAreCappedShakingShakesAndLyingDeadKicks()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			HealthScript health = Game.On<HealthScript>(me);
			// Picking up 150 health shows "+ 200", the capped value this test expects.
			health.PickUpHealth(150);
			game.Frames(1);
			Assert.True(game.Shows("+ 200"), game.Screen);
			// kickGO3 is the transform that Shake moves, so its x rotation must differ three
			// frames later.
			Transform holder = health.kickGO3;
			Quaternion before = holder.rotation;
			health.Shake(0.5f);
			game.Frames(3);
			Assert.NotEqual(before.x, holder.rotation.x);
			// Setting health to 0 through the SetHealth RPC and waiting 11 seconds must log a ban
			// with reason=6.
			Game.On<PhotonView>(me).Execute("SetHealth", new object[] { 0 });
			game.Frames(30 * 11);
			Assert.Contains(game.Web.log, l => l.StartsWith("ban hack=ellalin") && l.Contains("reason=6"));
		}
	}
}
