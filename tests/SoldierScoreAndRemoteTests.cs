/*
 * Holds three groups of tests. One covers scoring and the kill feed, one covers a remote player
 * animated and heard through received streams and RPCs, and one covers small scripts: ejected
 * shells, the turning level camera, the fullscreen toggle and the speed-hack clock.
 * RemotePlayerTests keeps the remote Soldier's last sent position in a field that Walk builds on.
 * A test must therefore seed that field from the Soldier's position before its first Walk.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoldierScoreTests
{
	[Fact]
	public void StreaksMultiKillsAndTheFinalScore()
	{
		using (Game game = new Game())
		{
			game.EnterDM();
			ScoreManager score = game.Find<ScoreManager>("ScoreManager");
			// A 100 kill and a 250 headshot kill come close together: 350, plus a Bonus of 200
			// with multikill1, makes "sc" 550, with one headshot counted.
			score.AddScore(100);
			score.AddScore(250);
			game.Frames(45);
			Assert.Contains(score.scoreLog, s => s.how == "Bonus" && s.amount == "200");
			Assert.Equal(550, PhotonNetwork.player.customProperties["sc"]);
			Assert.Contains("multikill1", AudioSource.heard);
			Assert.Contains(AudioSource.heard, h => h.StartsWith("headshot"));
			Assert.Equal(1, score.headshots);
			// Three more kills make five in a row. Their 300 and a streak bonus of 250 take "sc"
			// to 1100.
			for (int i = 0; i < 3; i++) { score.AddScore(100); game.Frames(45); }
			Assert.Contains(score.scoreLog, s => s.how == "Kill streak bonus" && s.amount == "250");
			Assert.Equal(550 + 3 * 100 + 250, PhotonNetwork.player.customProperties["sc"]);
			// Five more make ten in a row: 1100 + 500 + a 500 streak bonus = 2100, and the best
			// streak is 10.
			for (int i = 0; i < 5; i++) { score.AddScore(100); game.Frames(45); }
			Assert.Contains(score.scoreLog, s => s.how == "Kill streak bonus" && s.amount == "500");
			Assert.Equal(10, score.bestKillStreak);
			// Six kills with no frames between them count as one burst. They play multikill4 and
			// add 600 beyond their own 600, for 3300.
			for (int i = 0; i < 6; i++) score.AddScore(100);
			game.Frames(45);
			Assert.Contains("multikill4", AudioSource.heard);
			Assert.Equal(2100 + 6 * 100 + 6 * 100, PhotonNetwork.player.customProperties["sc"]);
			score.DrawCrosshair();
			Assert.Contains("hit", score.aSource.played);
		}
	}

	[Fact]
	public void TheKillFeedColoursKeepsFiveLinesAndFades()
	{
		using (Game game = new Game())
		{
			game.EnterDM();
			KillNotifications feed = game.Find<KillNotifications>("GameManager");
			// Six notices are added and only the last has the headshot flag. Five lines are kept,
			// so the oldest drops out and the newest, at index 4, reads " [M4] [HS] " in yellow.
			for (int i = 0; i < 6; i++) feed.AddKillNotification("mara" + i, "M4", 0, 0, i == 5);
			Assert.Equal(5, feed.combatLog.Count);
			Assert.Equal("mara1", feed.combatLog[0].killer);
			Assert.Equal(" [M4] [HS] ", feed.combatLog[4].how);
			Assert.Equal(Color.yellow.g, feed.combatLog[4].mycolor.g, 2);
			game.Frames(2);
			Assert.True(game.Shows("mara5"), game.Screen);
			// Six seconds later every line has faded out of the list.
			game.Frames(30 * 6);
			Assert.Empty(feed.combatLog);
		}
		using (Game game = new Game())
		{
			game.EnterTDM();
			KillNotifications feed = game.Find<KillNotifications>("GameManager");
			// With team arguments 1 and 2, the line takes the blue team's colour and the killer's
			// name takes the red team's.
			feed.AddKillNotification("mara", "M4", 1, 2, false);
			Assert.Equal(feed.blueTeamColor.b, feed.combatLog[0].mycolor.b);
			Assert.Equal(feed.redTeamColor.r, feed.combatLog[0].killerColor.r);
		}
	}
}

public class RemotePlayerTests
{
	/// <summary>
	/// The last position sent for the remote Soldier. Each Walk adds to it, so successive calls
	/// continue from where the previous one ended.
	/// </summary>
	Vector3 sent;

	// Moves another player's Soldier a step each frame, standing or crouched, its place sent every third frame as its
	// client sends its stream ten times a second.
	void Walk(Game game, GameObject soldier, Vector3 step, int frames, int crouch = 0)
	{
		// Every step moves the position, but a stream is received only on every third frame and on
		// the last one. The final position therefore always arrives, even when frames is not a
		// multiple of 3.
		for (int i = 1; i <= frames; i++)
		{
			sent += step;
			if (i % 3 == 0 || i == frames)
				PhotonCloud.Receive(Game.On<PhotonView>(soldier), sent, soldier.transform.rotation, crouch);
			game.Frames(1);
		}
	}

	[Fact]
	public void ARemotePlayerIsAnimatedByItsMovementStanceAndGround()
	{
		using (Game game = new Game())
		{
			game.EnterDM();
			GameObject mara = game.SoldierOf(game.Other("mara"), new Vector3(0, 1, 0));
			NetworkPlayerAnimations anims = Game.Below<NetworkPlayerAnimations>(mara);
			// Five frames let the spawned Soldier settle before his position seeds sent.
			game.Frames(5);
			sent = mara.transform.position;
			// Steps of 0.1 m a frame (3 m/s) must walk without running. Steps of 0.3 m run, and
			// steps of 0.05 m with crouch 1 crouch-walk.
			Walk(game, mara, new Vector3(0, 0, 0.1f), 30);
			Assert.Contains("walkForward", anims.anim.played);
			Assert.DoesNotContain("runForward", anims.anim.played);
			Assert.Contains(anims.soundsGO.played, c => c.StartsWith("concrete"));
			Walk(game, mara, new Vector3(0, 0, 0.3f), 10);
			Assert.Contains("runForward", anims.anim.played);
			Walk(game, mara, new Vector3(0, 0, 0.05f), 10, 1);
			Assert.Contains("crouchWalkForward", anims.anim.played);
			// WepCon 3 gives the pistol. The diagonal step (0.06, 0, 0.1) is about atan(0.06 /
			// 0.1) ≈ 31 degrees off forward, so the root bone turns 20 to 50 degrees.
			Game.On<PhotonView>(mara).Execute("WepCon", new object[] { 3, false });
			Walk(game, mara, new Vector3(0.06f, 0, 0.1f), 30);
			Assert.Contains("walkForwardPistol", anims.anim.played);
			Assert.InRange(anims.rootBone.localEulerAngles.y, 20f, 50f);
			// A Metal-tagged plate 1.05 m below the Soldier switches his footsteps to metal
			// sounds.
			GameObject plate = new GameObject("Plate");
			plate.tag = "Metal";
			plate.transform.position = mara.transform.position + new Vector3(0, -1.05f, 0);
			((BoxCollider)plate.AddComponent(typeof(BoxCollider))).size = new Vector3(10, 0.1f, 10);
			Walk(game, mara, new Vector3(0, 0, 0.1f), 30);
			Assert.Contains(anims.soundsGO.played, c => c.StartsWith("metal"));
			// A jump 20 m sideways and 3 m up, off the plate, is followed 40 frames later by a 3 m
			// drop. No sound plays for 10 frames, and then exactly two concrete sounds follow.
			Walk(game, mara, new Vector3(20, 3, 0), 1);
			game.Frames(40);
			anims.soundsGO.played.Clear();
			Walk(game, mara, new Vector3(0, -3, 0), 1);
			game.Frames(10);
			Assert.Empty(anims.soundsGO.played);
			game.Frames(20);
			Assert.Equal(2, anims.soundsGO.played.Count(c => c.StartsWith("concrete")));
		}
	}

	[Fact]
	public void ARemotePlayersWeaponIsShownAndHeardAndItsGrenadeCopiedWithoutASecondFlash()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			GameObject mara = game.Target(me, "mara", new Vector3(0, 0, 5));
			PhotonView view = Game.On<PhotonView>(mara);
			ClassHandler classes = Game.On<ClassHandler>(mara);
			// WepCon 2 with true shows the third remote weapon with its second first-option and
			// hides the first weapon.
			view.Execute("WepCon", new object[] { 2, true });
			Assert.True(classes.remoteWeapons[2].gameObject.activeSelf && classes.remoteWeapons[2].firstOptions[1].activeSelf);
			Assert.False(classes.remoteWeapons[0].gameObject.activeSelf);
			AudioSource sounds = Game.Below<NetworkPlayerAnimations>(mara).soundsGO;
			sounds.played.Clear();
			// Each RPC adds one sound in order, and MeleeHit and Hit together add only one more
			// AWPSilenced.
			foreach (string rpc in new[] { "OneShot", "ReloadWeapon", "Knife", "Pull", "Throws" }) view.Execute(rpc, new object[0]);
			view.Execute("MeleeHit", new object[] { me.transform.position, Quaternion.identity, 2 });
			view.Execute("Hit", new object[] { me.transform.position, Quaternion.identity, 2 });
			Assert.Equal(new[] { "AWPSilenced", "AWPReload", "knifeCloth", "pull", "throw", "AWPSilenced" }, sounds.played);
			view.Execute("ShotTracer", new object[] { mara.transform.position, Quaternion.identity, 0f, 0f });
			Assert.NotNull(GameObject.Find("Tracer"));
			HealthScript health = Game.On<HealthScript>(me);
			// A copied flash grenade 2 m in front of the local Soldier must explode as
			// FlashExplosion without playing flashbang on his own flash source.
			view.Execute("NetGrenade", new object[] { me.transform.position + new Vector3(0, 0, 2), Quaternion.identity, Vector3.zero, 1 });
			game.Frames(30 * 4);
			Assert.NotNull(GameObject.Find("FlashExplosion"));
			Assert.DoesNotContain("flashbang", health.flashSource.played);
		}
	}
}

public class SmallScriptTests
{
	[Fact]
	public void ShellsAreEjectedRingAndGoAndTheLevelCameraTurns()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			// No shell and no RandomSound object exists before the first shot.
			int before = Engine.objects.Count(o => o.name == "Shell(Clone)" || o.GetComponent(typeof(RandomSound)) != null);
			Assert.Equal(0, before);
			// One shot leaves exactly one RandomSound object and a shell sound, and both are gone
			// after six seconds.
			game.Hold("fire", 1);
			game.Frames(3);
			Assert.Single(Engine.objects.Where(o => o.GetComponent(typeof(RandomSound)) != null));
			Assert.Contains(AudioSource.heard, h => h.StartsWith("shell"));
			game.Frames(30 * 6);
			Assert.Empty(Engine.objects.Where(o => o.GetComponent(typeof(RandomSound)) != null));
			Camera level = game.Find<Camera>("LevelCamera");
			float y = level.transform.eulerAngles.y;
			game.Frames(30);
			// The level camera turns 15 degrees in 30 frames. Mathf.Repeat wraps the difference so
			// that crossing 360 still reads 15.
			Assert.Equal(15f, Mathf.Repeat(level.transform.eulerAngles.y - y, 360), 0);
		}
	}

	[Fact]
	public void TheAntiCheatsClockAndTheFullscreenToggle()
	{
		using (Game game = new Game())
		{
			// Each unlabelled click with 1 flips fullscreen, first on and then off.
			game.Click("", 1);
			Assert.True(Screen.fullScreen);
			game.Click("", 1);
			Assert.False(Screen.fullScreen);
			game.EnterDM();
			// Seventy seconds of normal play must not ban, but calling InformOthers directly must
			// log a ban with reason=2.
			game.Frames(30 * 70);
			Assert.DoesNotContain(game.Web.log, l => l.StartsWith("ban"));
			game.Find<AntiSpeedHack>("GameManager").InformOthers();
			game.Frames(5);
			Assert.Contains(game.Web.log, l => l.StartsWith("ban hack=ellalin") && l.Contains("reason=2"));
		}
	}
}
