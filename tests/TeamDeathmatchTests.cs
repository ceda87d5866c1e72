/*
 * Plays team deathmatch with simulated other players. It covers team selection and spectating,
 * spawning when the team's points are all taken, the countdown that holds the Soldier, team hits
 * and suicide, the match end, and admin actions, chat and statistics. TeamReachesTheLimit sets a
 * team's room score to the 25 kills to win. That ends the match for the winner, loser and
 * spectator tests.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class TeamDeathmatchTests
{
	static T On<T>(GameObject g) where T : Component { return (T)g.GetComponent(typeof(T)); }
	/// <summary>
	/// Returns the local player's "Team" property as stored.
	/// </summary>
	static object Team() { return PhotonNetwork.player.customProperties["Team"]; }

	[Fact]
	public void TeamSelectionKeepsTheTeamsEvenAndSpectatingHandsOverTheView()
	{
		using (Game game = new Game())
		{
			TDM_GameManager gm = game.EnterTDM();
			// With two players already blue, BLUE TEAM leaves Team at 0 and selection open, which
			// keeps the teams even. RED TEAM sets 2 and opens the in-game menu.
			game.Other("mara", team: 1);
			game.Other("ivo", team: 1);
			game.Frames(2);
			Assert.True(game.Shows("TEAM SELECTION") && game.Shows("mara") && game.Shows("ivo"), game.Screen);
			game.Click("BLUE TEAM");
			Assert.Equal(0, Team());
			Assert.True(game.Shows("TEAM SELECTION"));
			game.Click("RED TEAM");
			Assert.Equal(2, Team());
			Assert.True(game.Shows("INGAME MENU"));
			game.Click("TEAM");
			Assert.Equal(0, Team());
			// Spectating keeps Team at 0 and enables both the spectator and level cameras.
			game.Click("SPECTATE");
			Assert.Equal(0, Team());
			Assert.True(gm.ingameMenu.specCam.enabled);
			Assert.True(gm.levelCamera.enabled);
		}
	}

	[Fact]
	public void JoinGameSpawnsWhenEveryPointOfTheTeamIsTaken()
	{
		foreach (int team in new[] { 1, 2 })
			using (Game game = new Game())
			{
				TDM_GameManager gm = game.EnterTDM();
				PhotonPlayer mara = game.Other("mara", team: 3 - team);
				// The opponent has a Soldier on every spawn point of the chosen team.
				foreach (Transform point in team == 1 ? gm.blueSpawnPoints : gm.redSpawnPoints) game.SoldierOf(mara, point.position);
				game.Click(team == 1 ? "BLUE TEAM" : "RED TEAM");
				// JOIN GAME runs on another task, so a spawn that never finds a free point fails
				// after 10 seconds instead of hanging.
				Assert.True(Task.Run(() => game.Click("JOIN GAME")).Wait(10000), "the spawn never ends");
				Assert.NotNull(gm.netPlayer);
			}
	}

	[Fact]
	public void TheMatchWaitsForASecondPlayerThenCountsDownWhileTheSoldierIsHeld()
	{
		using (Game game = new Game())
		{
			TDM_GameManager gm = game.EnterTDM();
			Assert.True(game.Shows("Waiting for one more player"));
			game.Click("BLUE TEAM");
			PhotonPlayer mara = game.Other("mara", team: 2);
			// A second player on the other side starts the countdown within 45 frames, and "bs" is
			// still 0.
			game.Frames(45);
			Assert.True(game.Shows("Match starts in:"), game.Screen);
			Assert.Equal(0, PhotonNetwork.room.customProperties["bs"]);
			game.Click("JOIN GAME");
			Assert.True(gm.netPlayer.transform.position.x < 0);
			WeaponManager wm = (WeaponManager)gm.netPlayer.GetComponentsInChildren(typeof(WeaponManager)).Single();
			// During the countdown the spawned Soldier cannot switch weapons, and holding up does
			// not move him.
			Assert.True(wm.cantWeaponSwitch);
			Vector3 start = gm.netPlayer.transform.position;
			game.Press("up");
			game.Frames(30);
			Assert.Equal(start.z, gm.netPlayer.transform.position.z, 2);
			// Fourteen seconds later "go" sounds, and he moves more than 1 m in the next second.
			game.Frames(30 * 14);
			Assert.False(wm.cantWeaponSwitch);
			Assert.Contains("go", AudioSource.heard);
			game.Frames(30);
			Assert.True(gm.netPlayer.transform.position.z > start.z + 1);
			game.Release("up");
			// When the opponent leaves, the match waits for a player again.
			PhotonCloud.RemovePlayer(mara);
			game.Frames(45);
			Assert.True(game.Shows("Waiting for one more player"), game.Screen);
		}
	}

	[Fact]
	public void SuicideScoresForTheOtherTeamAndTeamHitsHurtNoOne()
	{
		using (Game game = new Game())
		{
			TDM_GameManager gm = game.EnterTDM();
			game.Click("BLUE TEAM");
			PhotonPlayer ivo = game.Other("ivo", team: 1);
			// Sixteen seconds let the countdown end before joining.
			game.Frames(30 * 16);
			game.Click("JOIN GAME");
			game.Frames(30 * 4);
			GameObject mate = game.SoldierOf(ivo, gm.netPlayer.transform.position + new Vector3(0, 0, 5));
			game.Frames(30 * 4);
			BodyPartDamage chest = (BodyPartDamage)mate.GetComponentsInChildren(typeof(BodyPartDamage)).First();
			// A 150 hit on a teammate with team argument 1 sends only TeamBulletHit and no Health
			// call.
			chest.ReceiveDamage(150, "ellalin", gm.netPlayer.transform.position, "M4", 1);
			game.Frames(2);
			Assert.Contains("TeamBulletHit() to All", PhotonCloud.sent);
			Assert.DoesNotContain(PhotonCloud.sent, l => l.StartsWith("Health("));
			game.Menu();
			// Suicide adds 1 to "rs" and none to "bs", and sets "de" to 1. Five seconds later the
			// HUD shows "| 0 | 1 |" and JOIN GAME.
			game.Click("SUICIDE");
			game.Frames(5);
			Assert.Equal(1, PhotonNetwork.room.customProperties["rs"]);
			Assert.Equal(0, PhotonNetwork.room.customProperties["bs"]);
			Assert.Equal(1, PhotonNetwork.player.customProperties["de"]);
			game.Frames(30 * 5);
			Assert.Contains("| 0 | 1 |", game.Screen);
			Assert.True(game.Shows("JOIN GAME"), game.Screen);
		}
	}

	// In a started match, with a blue player against the local one's choice (a team or SPECTATE), the team whose score
	// key is given reaches the room's 25 kills to win.
	static TDM_GameManager TeamReachesTheLimit(Game game, string choice, string scoreKey)
	{
		TDM_GameManager gm = game.EnterTDM();
		game.Other("mara", team: 1);
		game.Click(choice);
		// Sixteen seconds let the countdown end, so the score is set in a started match.
		game.Frames(30 * 16);
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { scoreKey, 25 } });
		game.Frames(30 * 4);
		return gm;
	}

	[Fact]
	public void ReachingTheKillsToWinEndsTheMatch()
	{
		using (Game game = new Game())
		{
			// The red side reaching 25 shows the win, adds one win on the web service, and loads
			// Canyon seven seconds later.
			TDM_GameManager gm = TeamReachesTheLimit(game, "RED TEAM", "rs");
			Assert.True(gm.isGameOver);
			Assert.True(game.Shows("Your team won this match"), game.Screen);
			Assert.Equal(1, game.Web.users["ellalin"].Wins);
			game.Frames(30 * 7);
			Assert.Equal("Canyon", Application.loadedLevelName);
		}
	}

	[Fact]
	public void ASpectatorSeesNoResultAndALoserLoses()
	{
		using (Game game = new Game())
		{
			// A spectator sees neither result. A red player whose opposing side reaches 25 sees
			// the loss and gains no win.
			TDM_GameManager gm = TeamReachesTheLimit(game, "SPECTATE", "bs");
			Assert.True(gm.isGameOver);
			Assert.False(game.Shows("this match"), game.Screen);
		}
		using (Game game = new Game())
		{
			TeamReachesTheLimit(game, "RED TEAM", "bs");
			Assert.True(game.Shows("Your team lost this match"), game.Screen);
			Assert.Equal(0, game.Web.users["ellalin"].Wins);
		}
	}
}

public class TeamDeathmatchAdminChatAndStatisticsTests
{
	[Fact]
	public void AdminActionsFromAPlayerWhoIsNoAdminAreRefused()
	{
		using (Game game = new Game())
		{
			// The other player is added as a web user with 2, and his admin actions must still
			// change nothing.
			game.Web.AddUser("mara", 2);
			game.EnterTDM();
			PhotonPlayer mara = game.Other("mara", team: 2);
			game.Click("BLUE TEAM");
			game.Click("JOIN GAME");
			game.AdminActionsFrom(mara);
			// No Admin chat line appears, the connection stays up and no ban is logged.
			Assert.DoesNotContain(game.Find<AU_PhotonChat>("GameManager").messages.Cast<string>(), m => m.Contains("Admin"));
			Assert.True(PhotonNetwork.connected);
			Assert.DoesNotContain(game.Web.log, l => l.StartsWith("ban"));
		}
	}

	[Fact]
	public void AdminChatAndStatisticsWorkInTeamDeathmatch()
	{
		using (Game game = new Game(group: 12))
		{
			// With group 12 and a score of 1500, "ra" becomes 1 and a joined message goes to
			// Others.
			game.Web.users["ellalin"].Score = 1500;
			TDM_GameManager gm = game.EnterTDM();
			Assert.Equal(1, PhotonNetwork.player.customProperties["ra"]);
			Assert.Contains("Chat(ellalin joined game , ) to Others", PhotonCloud.sent);
			game.Click("BLUE TEAM");
			game.Click("JOIN GAME");
			game.Frames(60);
			game.Menu();
			game.Click("ADMIN MENU");
			Assert.True(game.Shows("ADMINISTRATION"), game.Screen);
			// Kill from the admin menu posts to chat and logs adminlog. Four seconds later
			// basestats is logged with the 1500 score.
			game.Click("Kill");
			AU_PhotonChat chat = game.Find<AU_PhotonChat>("GameManager");
			Assert.Contains(chat.messages.Cast<string>(), m => m.Contains("Admin killed ellalin"));
			Assert.Contains(game.Web.log, l => l.StartsWith("adminlog adm=ellalin action=kill"));
			game.Frames(30 * 4);
			Assert.Contains(game.Web.log, l => l.StartsWith("basestats aa=ellalin bb=1500 cc=0 dd=1"));
			// Sending !rules shows the rules text.
			game.Type("!rules");
			game.Click("Send");
			Assert.True(game.Shows("Do not use cheats!"), game.Screen);
			game.Menu();
			game.Click("ADMIN MENU");
			// Ban logs a ban for the local player and shows the banned message.
			game.Click("Ban");
			game.Frames(5);
			Assert.Contains(game.Web.log, l => l.StartsWith("ban hack=ellalin"));
			Assert.True(game.Shows("You are banned!"), game.Screen);
		}
	}
}
