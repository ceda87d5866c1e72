/*
 * Drives deathmatch rooms end to end through Game, clicking button texts and checking what
 * results: the spawned Soldier, saved PlayerPrefs, room properties, calls recorded in
 * PhotonCloud.sent and the backend's log. Each test starts a fresh Game, whose constructor resets
 * the engine, the cloud and the game's statics, so no test depends on another. Other players exist
 * only as PhotonCloud entries the test adds, and their actions come in through Game.Other,
 * SoldierOf and AdminActionsFrom. Timing rests on frame counts: Click already runs about a second,
 * and extra Frames calls leave room for coroutines, web calls and timers to finish before
 * asserting.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class DeathmatchTests
{
	/// <summary>
	/// Casts the untyped GetComponent result, so a missing component gives null and the next member
	/// access fails the test.
	/// </summary>
	static T On<T>(GameObject g) where T : Component { return (T)g.GetComponent(typeof(T)); }

	[Fact]
	public void JoinGameSpawnsTheSoldierAtAFreeSpawnPoint()
	{
		using (Game game = new Game())
		{
			// EnterDM creates the room "Arena" from the main menu and returns its GameManager with
			// the in-game menu open.
			AU_GameManager gm = game.EnterDM();
			PhotonPlayer mara = game.Other("mara");
			// The other player's Soldiers occupy the first three spawn points, so the spawn must
			// pass over indices 0 to 2 and land on index 3.
			for (int i = 0; i < 3; i++) game.SoldierOf(mara, gm.allSpawnPoints[i].position);
			game.Click("JOIN GAME");
			Assert.True(gm.playerInGame);
			// Only x and z are compared, to two decimal places, so a spawn height that differs
			// from the point's does not fail the test.
			Assert.Equal(gm.allSpawnPoints[3].position.x, gm.netPlayer.transform.position.x, 2);
			Assert.Equal(gm.allSpawnPoints[3].position.z, gm.netPlayer.transform.position.z, 2);
			Assert.True(On<PhotonView>(gm.netPlayer).isMine);
			Assert.True(On<FPScontroller>(gm.netPlayer).enabled);
			Assert.False(gm.levelCamera.enabled);
			Assert.True(Screen.lockCursor);
			// Joining closes the in-game menu; the menu key then reopens it, and RESUME, X and
			// DISCONNECT are each checked as ways out, the last one back to the main menu.
			Assert.False(game.Shows("INGAME MENU"));
			game.Menu();
			Assert.True(game.Shows("RESUME"));
			game.Click("RESUME");
			Assert.False(game.Shows("INGAME MENU"));
			game.Menu();
			game.Click("X");
			Assert.False(game.Shows("INGAME MENU"));
			game.Menu();
			game.Click("DISCONNECT");
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}
	}

	[Fact]
	public void JoinGameSpawnsWhenEverySpawnPointIsTaken()
	{
		using (Game game = new Game())
		{
			AU_GameManager gm = game.EnterDM();
			PhotonPlayer mara = game.Other("mara");
			// Every spawn point is occupied here, so no free point exists.
			foreach (Transform point in gm.allSpawnPoints) game.SoldierOf(mara, point.position);
			// The click runs on a worker task with a ten-second limit, so a spawn search that
			// never ends fails the test instead of hanging it.
			Assert.True(Task.Run(() => game.Click("JOIN GAME")).Wait(10000), "the spawn never ends");
			Assert.True(gm.playerInGame);
		}
	}

	[Fact]
	public void TheChosenClassIsSavedAndSpawnsWithItsLoadout()
	{
		using (Game game = new Game())
		{
			AU_GameManager gm = game.EnterDM();
			game.Click("CLASS");
			Assert.True(game.Shows("ASSAULT") && game.Shows("SUPPORT"));
			game.Click("RECON");
			// Choosing RECON stores 1 under ManaKlasse, and the next spawn carries that class's
			// AWP and Deagle in the first two slots.
			Assert.Equal(1, PlayerPrefs.GetInt("ManaKlasse"));
			game.Click("JOIN GAME");
			// Single also asserts that the Soldier holds exactly one WeaponManager.
			WeaponManager wm = (WeaponManager)gm.netPlayer.GetComponentsInChildren(typeof(WeaponManager)).Single();
			Assert.Equal("AWP", wm.myWeapons[0].weapon.weaponName);
			Assert.Equal("Deagle", wm.myWeapons[1].weapon.weaponName);
		}
	}

	[Fact]
	public void AReconOnlyRoomOffersReconAlone()
	{
		using (Game game = new Game())
		{
			game.Click("Create Game");
			game.Type("Snipers");
			// The test expects the sixth >> of the Create Game form to make the room recon only;
			// the 180 frames below let the map load before CLASS is clicked.
			game.Click(">>", 6);
			game.Click("Create Game");
			game.Frames(180);
			game.Click("CLASS");
			Assert.True(game.Shows("RECON"));
			Assert.False(game.Shows("ASSAULT") || game.Shows("SUPPORT"));
		}
	}

	[Fact]
	public void CustomisationSavesTheLoadoutOfTheNextSpawn()
	{
		using (Game game = new Game())
		{
			AU_GameManager gm = game.EnterDM();
			string assault = PlayerPrefs.GetString("0CustomIndex");
			// The stored assault loadout is a comma-separated string, compared whole rather than
			// field by field.
			Assert.Equal("0,0,0,0,3,0,0,0,0,1", assault);
			game.Click("CLASS");
			// An empty text picks the first button the GUI matches with it, which here opens the
			// customisation screen of the first class.
			game.Click("", 1);
			Assert.True(game.Shows("CUSTOMIZATION") && game.Shows("WEAPON: M4"));
			game.Click("M16");
			game.Click("SILENCER 0");
			game.Click("BACK");
			// BACK leaves without saving: after picking M16 and a silencer, the stored string is
			// still the default.
			Assert.Equal(assault, PlayerPrefs.GetString("0CustomIndex"));
			game.Click("", 1);
			game.Click("M16");
			game.Click("SILENCER 0");
			game.Click("SECONDARY");
			game.Click("USP");
			game.Click("NADES | SKILLS");
			Assert.True(game.Shows("PRIMARY GRENADE: SMOKE") && game.Shows("SECONDARY GRENADE: FLASH"));
			game.Click("SAVE");
			// The same edits plus a USP secondary, saved, change the stored string; the grenade
			// page only shows the grenades and leaves them as they are.
			Assert.Equal("5,1,0,0,4,0,0,0,0,1", PlayerPrefs.GetString("0CustomIndex"));
			game.Click("JOIN GAME");
			// Two seconds let the Soldier spawn and draw before its loadout is read.
			game.Frames(60);
			WeaponManager wm = (WeaponManager)gm.netPlayer.GetComponentsInChildren(typeof(WeaponManager)).Single();
			Assert.Equal("M16", wm.myWeapons[0].weapon.weaponName);
			Assert.True(wm.myWeapons[0].weapon.silencerOn);
			Assert.Equal("USP", wm.myWeapons[1].weapon.weaponName);
		}
	}
}

public class DeathmatchSettingsTests
{
	/// <summary>
	/// Single fails the test unless the local Soldier holds exactly one WeaponManager.
	/// </summary>
	static WeaponManager Weapons(AU_GameManager gm) { return (WeaponManager)gm.netPlayer.GetComponentsInChildren(typeof(WeaponManager)).Single(); }

	[Fact]
	public void GeneralSettingsAreSavedAndReachTheLivingSoldier()
	{
		using (Game game = new Game())
		{
			game.Play();
			AU_GameManager gm = game.Find<AU_GameManager>("GameManager");
			game.Menu();
			game.Click("SETTINGS");
			// Game.Slide is one-based and passes n - 1 to the GUI; the assertions below show
			// slider 1 as field of view, 2 as mouse sensitivity and 3 as volume.
			game.Slide(1, 95);
			game.Slide(2, 4.5f);
			game.Slide(3, 0.5f);
			game.Click(">>", 2);
			game.Click(">>", 3);
			// Passing game.Screen as the message prints the whole frame's texts when the check
			// fails.
			Assert.True(game.Shows("95.0") && game.Shows("4.50") && game.Shows("Beautiful"), game.Screen);
			game.Click("SAVE");
			Assert.Equal(95f, PlayerPrefs.GetFloat("FOV"));
			Assert.Equal(4.5f, MouseLook.Sensitivity);
			Assert.Equal(0.5f, AudioListener.volume);
			Assert.Equal(4, QualitySettings.level);
			Assert.True(Screen.fullScreen);
			WeaponManager wm = Weapons(gm);
			Assert.Equal(95f, wm.currentFOV);
			// The saved FOV reaches the living Soldier twice over: in the WeaponManager and in the
			// weapon camera's fieldOfView, the latter compared to one decimal place.
			Assert.Equal(95f, ((Camera)wm.myWeapons[0].weapon.mainCamera.GetComponent(typeof(Camera))).fieldOfView, 1);
			// RESET restores FOV 80 and sensitivity 2, and updates the same WeaponManager without
			// a respawn.
			game.Click("RESET");
			Assert.Equal(80f, PlayerPrefs.GetFloat("FOV"));
			Assert.Equal(2f, MouseLook.Sensitivity);
			Assert.Equal(80f, wm.currentFOV);
		}
	}

	// In the deathmatch's in-game menu, then in the team deathmatch's.
	[Fact]
	public void SavingAppliesTheChosenResolutionAndKeepsFullscreen()
	{
		// Runs the same steps in both modes, each with a fresh Game; the resolution is set after
		// Game's constructor, which resets the engine, and before entering the room.
		foreach (bool teams in new[] { false, true })
			using (Game game = new Game())
			{
				Screen.SetResolution(1280, 720, true);
				// EnterTDM leaves the team selection open, so a team is picked before SETTINGS is
				// clicked.
				if (teams) { game.EnterTDM(); game.Click("BLUE TEAM"); } else game.EnterDM();
				game.Click("SETTINGS");
				Assert.True(game.Shows("1280x720") && game.Shows("ON"), game.Screen);
				game.Click(">>", 1);
				game.Click("SAVE");
				// The first >> steps from 1280x720 to a resolution 1920 wide; saving applies it
				// and keeps full screen on.
				Assert.Equal(1920, Screen.width);
				Assert.True(Screen.fullScreen);
			}
	}

	[Fact]
	public void AdditionalSettingsAndControls()
	{
		using (Game game = new Game())
		{
			game.Play();
			AU_GameManager gm = game.Find<AU_GameManager>("GameManager");
			game.Menu();
			game.Click("SETTINGS");
			game.Click("ADDITIONAL");
			game.Click("OFF");
			game.Click("OFF");
			// The test expects each click to take the first button still showing OFF, so three
			// clicks turn on the fps display, inverted mouse and aim on hold, as the assertions
			// show.
			game.Click("OFF");
			Assert.Equal(1, PlayerPrefs.GetInt("fps"));
			Assert.Equal(1, PlayerPrefs.GetInt("Inverted"));
			Assert.True(Weapons(gm).aimOnHold);
			Assert.True(Weapons(gm).myWeapons[0].weapon.aim);
			// With the fps display on, the frame shows 30, the rate Game steps the engine at.
			Assert.Contains("30", GUI.lastFrame);
			game.Click("CONTROLS");
			// Clicking the button showing W, up's first key, is expected to start a rebinding;
			// cInput's key-down handler then stores the next key pressed, I, in slot 1.
			game.Click("W");
			Input.SetKey("I", true);
			// Two frames let the key-down register before the key is released.
			game.Frames(2);
			Input.SetKey("I", false);
			Assert.Equal("I", cInput.GetText("up", 1));
			game.Click("RESET");
			// RESET restores cInput's defaults, so up's first key is W again.
			Assert.Equal("W", cInput.GetText("up", 1));
		}
	}
}

public class DeathmatchRoundTests
{
	// A one-minute round from the main menu, with map rotation ON or OFF.
	static AU_GameManager OneMinuteRound(Game game, bool rotation)
	{
		game.Click("Create Game");
		game.Type("Quick");
		for (int i = 0; i < 3; i++) game.Click("<<", 3);
		if (!rotation) game.Click(">>", 5);
		game.Click("Create Game");
		game.Frames(120);
		return game.Find<AU_GameManager>("GameManager");
	}

	[Fact]
	public void TheRoundTimesOutNamesTheWinnerSendsStatsAndRotatesTheMap()
	{
		using (Game game = new Game())
		{
			AU_GameManager gm = OneMinuteRound(game, true);
			Assert.Equal(60, PhotonNetwork.room.customProperties["r"]);
			// The timer shows 00:5 followed by one more digit once the first seconds of the minute
			// are gone.
			Assert.True(game.Shows("00:5"), game.Screen);
			game.Other("mara", score: 500);
			game.Press("sboard");
			string board = game.Screen;
			// Holding the scoreboard key shows the ranks; order is checked by position in the
			// joined frame text, the 500-point player ranked 1 above the local player at 0.
			Assert.True(board.IndexOf("1 | mara | 0 | 500") < board.IndexOf("2 | ellalin | 0 | 0"), board);
			game.Release("sboard");
			// Thirty frames a second for sixty seconds runs the whole round.
			game.Frames(30 * 60);
			Assert.True(gm.roundEnded);
			Assert.True(game.Shows("mara won this match"), game.Screen);
			// The end of the round posts final stats for the local user.
			Assert.Contains(game.Web.log, l => l.StartsWith("finalstats aa=ellalin") && l.Contains("tt=0"));
			game.Frames(30 * 7);
			// Seven more seconds load the next map; with rotation on it is Harbor, and the room's
			// n property follows it.
			Assert.Equal("Harbor", Application.loadedLevelName);
			Assert.Equal("Harbor", PhotonNetwork.room.customProperties["n"]);
		}
	}

	[Fact]
	public void WithoutRotationTheSameMapLoadsAndAWinIsCounted()
	{
		using (Game game = new Game())
		{
			OneMinuteRound(game, false);
			// Sixty-one seconds pass one second beyond the round, and the local user, alone in the
			// room, wins it.
			game.Frames(30 * 61);
			Assert.True(game.Shows("ellalin won this match"), game.Screen);
			// The backend counts the win and the round for the local user.
			Assert.Equal(1, game.Web.users["ellalin"].Wins);
			Assert.Equal(1, game.Web.users["ellalin"].Rounds);
			game.Frames(30 * 7);
			// Without rotation the same map, Factory, loads again.
			Assert.Equal("Factory", Application.loadedLevelName);
		}
	}

	[Fact]
	public void ASecondPlayerOfTheSameNameIsDisconnected()
	{
		using (Game game = new Game())
		{
			// The room already holds a player with the signed-in user's own name; joining it must
			// end at the main menu within three seconds.
			PhotonCloud.AddRoom("Twins", 8, new ExitGames.Client.Photon.Hashtable { { "n", "Factory" }, { "g", "DM" }, { "p", "No Limit" }, { "r", 600 }, { "m", "ON" } });
			PhotonCloud.AddPlayer("ellalin", null, "Twins");
			game.Click("Find Game");
			game.Frames(15);
			game.Click("Join Game");
			game.Frames(30 * 3);
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}
	}

	[Fact]
	public void APingOverTheRoomsLimitWarnsAndThenLeaves()
	{
		using (Game game = new Game())
		{
			game.Click("Create Game");
			game.Type("Fast");
			// The seventh >> of Create Game is expected to set a ping limit, which the simulated
			// ping of 300 then exceeds.
			game.Click(">>", 7);
			game.Click("Create Game");
			PhotonCloud.ping = 300;
			// The warning must show within 18 seconds, and the client must leave for the main menu
			// within 16 more.
			game.Frames(30 * 18);
			Assert.True(game.Shows("WARNING: This game has ping limitation"), game.Screen);
			game.Frames(30 * 16);
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}
	}
}

public class DeathmatchChatTests
{
	[Fact]
	public void TheChatAnnouncesAndSendsWhatIsTyped()
	{
		using (Game game = new Game())
		{
			AU_GameManager gm = game.EnterDM();
			// PhotonCloud.sent records each call as "Name(args) to target"; entering the room
			// announces the join to the others.
			Assert.Contains("Chat(ellalin joined game , ) to Others", PhotonCloud.sent);
			PhotonPlayer mara = game.Other("mara");
			game.Click("JOIN GAME");
			game.Type("hello all");
			game.Click("Send");
			Assert.True(game.Shows("ellalin: hello all"), game.Screen);
			// Send shows the line locally with the sender's name and sends it to all players.
			Assert.Contains("Chat(hello all, ellalin) to All", PhotonCloud.sent);
			// The !rules command shows the rules text.
			game.Type("!rules");
			game.Click("Send");
			Assert.True(game.Shows("Do not use cheats!"), game.Screen);
			// Removing the other player from the cloud must bring the left-game message within two
			// frames.
			PhotonCloud.RemovePlayer(mara);
			game.Frames(2);
			Assert.True(game.Shows("mara left game"), game.Screen);
		}
	}

	[Fact]
	public void ANewMasterIsAnnounced()
	{
		using (Game game = new Game())
		{
			PhotonCloud.AddRoom("Hosted", 8, new ExitGames.Client.Photon.Hashtable { { "n", "Factory" }, { "g", "DM" }, { "p", "No Limit" }, { "r", 600 }, { "m", "ON" }, { "l", "true" }, { "rt", 0f } });
			PhotonPlayer mara = PhotonCloud.AddPlayer("mara", null, "Hosted");
			game.Click("Find Game");
			game.Frames(15);
			game.Click("Join Game");
			game.Frames(150);
			// The other player already hosted the room, so the local client joins as a plain
			// client.
			Assert.False(PhotonNetwork.isMasterClient);
			PhotonCloud.RemovePlayer(mara);
			game.Frames(2);
			// When that player leaves, the local client becomes master, and the chat's message
			// list records the announcement.
			Assert.True(PhotonNetwork.isMasterClient);
			Assert.Contains(game.Find<AU_PhotonChat>("GameManager").messages.Cast<string>(), m => m.Contains("WE GOT NEW MASTER PLAYER - ellalin"));
		}
	}
}

public class DeathmatchAdminTests
{
	/// <summary>
	/// Sets up an admin session: the local user is added with group 1 and the other player with
	/// group 2, joins, waits two seconds and opens ADMIN MENU, a click that fails the test if the
	/// button is absent. The other player comes back through the out parameter so tests can act on
	/// it or send from it.
	/// </summary>
	static Game AdminIn(out PhotonPlayer mara)
	{
		Game game = new Game(group: 1);
		game.Web.AddUser("mara", 2);
		game.EnterDM();
		mara = game.Other("mara");
		game.Click("JOIN GAME");
		game.Frames(60);
		game.Menu();
		game.Click("ADMIN MENU");
		return game;
	}

	[Fact]
	public void TheAdminMenuReachesOtherPlayersAndLogsEachAction()
	{
		PhotonPlayer mara;
		using (Game game = AdminIn(out mara))
		{
			Assert.True(game.Shows("ADMINISTRATION") && game.Shows("mara"), game.Screen);
			// Opening the admin menu logs an admin entry for the local user.
			Assert.Contains(game.Web.log, l => l.StartsWith("admin user=ellalin"));
			// Occurrence 2 picks the other player's row; occurrence 1 is the local player's, as
			// the next test shows.
			game.Click("Kill", 2);
			game.Click("Kick", 2);
			game.Click("Slap", 2);
			game.Click("Mute", 2);
			game.Click("Ban", 2);
			// Each action reaches the other player as a call; Ban sends ABP with the admin's name
			// and 1.
			Assert.Equal(new[] { "KillPlayer() to mara", "KickPlayer() to mara", "SlapPlayer() to mara", "MutePlayer() to mara", "ABP(ellalin, 1) to mara" }, PhotonCloud.sent.Where(l => l.EndsWith("to mara")));
			// Four adminlog entries are expected for the five actions.
			Assert.Equal(4, game.Web.log.Count(l => l.StartsWith("adminlog adm=ellalin")));
		}
	}

	[Fact]
	public void AdminActionsOnTheLocalPlayerDoWhatTheGameManagerDoes()
	{
		PhotonPlayer mara;
		using (Game game = AdminIn(out mara))
		{
			AU_GameManager gm = game.Find<AU_GameManager>("GameManager");
			AU_PhotonChat chat = game.Find<AU_PhotonChat>("GameManager");
			// Actions sent by the other player are expected to change nothing: no chat notice,
			// still in game and connected, and no ban logged.
			game.AdminActionsFrom(mara);
			Assert.DoesNotContain(chat.messages.Cast<string>(), m => m.Contains("Admin"));
			Assert.True(gm.playerInGame && PhotonNetwork.connected);
			Assert.DoesNotContain(game.Web.log, l => l.StartsWith("ban"));
			game.Click("Mute");
			Assert.Contains(chat.messages.Cast<string>(), m => m.Contains("Admin muted ellalin"));
			game.Click("Slap");
			Assert.Contains(chat.messages.Cast<string>(), m => m.Contains("Admin slapped ellalin"));
			game.Click("Kill");
			Assert.Contains(chat.messages.Cast<string>(), m => m.Contains("Admin killed ellalin"));
			// From the local admin's own row, mute, slap and kill each post a chat notice, and the
			// kill sets property de to 1.
			Assert.Equal(1, PhotonNetwork.player.customProperties["de"]);
			// Eight seconds pass before the admin menu is opened again.
			game.Frames(30 * 8);
			game.Click("ADMIN MENU");
			game.Click("Ban");
			game.Frames(5);
			Assert.Contains(game.Web.log, l => l.StartsWith("ban hack=ellalin") && l.Contains("adm=ellalin"));
			Assert.True(AU_ConnectionManager.isBANNED);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			// Banning oneself logs a ban naming the local user as both the banned user and the
			// admin, sets isBANNED and returns to the main menu's banned notice.
			Assert.True(game.Shows("You are banned!"));
		}
	}
}

public class DeathmatchStatisticsTests
{
	[Fact]
	public void TheRankComesFromTheBackendAndADeathSendsBaseStats()
	{
		using (Game game = new Game())
		{
			game.Web.users["ellalin"].Score = 3500;
			AU_GameManager gm = game.EnterDM();
			// A backend score of 3500 gives property ra the value 2 once in the room.
			Assert.Equal(2, PhotonNetwork.player.customProperties["ra"]);
			game.Click("JOIN GAME");
			game.Frames(60);
			gm.netPlayer.SendMessage("DamageFromAdmin");
			game.Frames(30 * 4);
			// After four seconds the death has posted base stats with the score 3500 and one
			// death, and the backend counts that death.
			Assert.Contains(game.Web.log, l => l.StartsWith("basestats aa=ellalin bb=3500 cc=0 dd=1"));
			Assert.Equal(1, game.Web.users["ellalin"].Deaths);
		}
	}

	[Fact]
	public void AGuestSkipsStatisticsAndANopeDisconnects()
	{
		using (Game guest = new Game(signedIn: null))
		{
			// A guest picks a region first; in the room the guest has ra 0 and no gamestats entry
			// is posted.
			guest.Click("EU (Amsterdam)");
			guest.EnterDM();
			Assert.Equal(0, PhotonNetwork.player.customProperties["ra"]);
			Assert.DoesNotContain(guest.Web.log, l => l.StartsWith("gamestats"));
		}
		using (Game game = new Game())
		{
			// With the user removed from the backend, creating a room cannot read statistics, and
			// within five frames the client is back at the main menu showing the error.
			game.Web.users.Remove("ellalin");
			game.Create("Arena");
			game.Frames(5);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.True(game.Shows("Error: could not read your statistics."), game.Screen);
		}
	}
}
