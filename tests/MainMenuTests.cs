/*
 * Checks the main menu's flows through Game: the sign-in or guest start, the version and backend
 * notices, Create Game's validation and room properties, Find Game's list and joins, region
 * changes, statistics, the friend list and the notices the menu opens on. Each test reads the
 * cloud's state, such as PhotonCloud.rooms, region and maxCcu, and the backend's users and log,
 * which a test may edit just before the click that reads them.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void ANamedUserSignsInAndReachesTheMainMenu()
	{
		using (Game game = new Game())
		{
			Assert.Equal("MainMenu", Application.loadedLevelName);
			// Game's constructor has already run 90 frames, enough to sign in and reach the menu
			// with one player online.
			Assert.True(game.Shows("Players online: 1"));
			Assert.True(game.Shows("Statistics"));
			Assert.Equal("ellalin", PhotonNetwork.playerName);
			Assert.Contains(game.Web.log, l => l.StartsWith("login names=ellalin"));
		}
	}

	[Fact]
	public void AGuestGetsAGuestNameAndTheRegionChoice()
	{
		using (Game game = new Game(signedIn: null))
		{
			// A guest gets the region choice; after choosing, Find Game shows but Statistics does
			// not.
			Assert.True(game.Shows("Choose nearest region"));
			game.Click("EU (Amsterdam)");
			Assert.Equal("app-eu.exitgamescloud.com", PhotonCloud.region);
			Assert.True(game.Shows("Find Game"));
			Assert.False(game.Shows("Statistics"));
			game.Create("Guests");
			Assert.StartsWith("Guest(", PhotonNetwork.player.name);
		}
	}

	[Fact]
	public void AnOldVersionOrNoBackendStopsAtTheNotice()
	{
		// The backend answers with version 0.95, which the test expects to count as old and to
		// stop at the notice.
		using (Game old = new Game(version: "0.95"))
		{
			Assert.True(old.Shows("New version available"), old.Screen);
			Assert.False(old.Shows("Find Game"));
		}
		// The backend is disposed before the splash screen, so its requests fail.
		using (Game offline = new Game(backendUp: false))
			Assert.True(offline.Shows("Check your internet connection and reload game"), offline.Screen);
	}

	[Fact]
	public void CreateGameMakesTheRoomAndLoadsItsMap()
	{
		using (Game game = new Game())
		{
			game.Click("Create Game");
			game.Type("ab");
			game.Click("Create Game");
			// A two-letter name is refused and no room is created.
			Assert.Empty(PhotonCloud.rooms);
			game.Type("Arena");
			// The second >> steps the map to Harbor; the room gets mode DM, a 600-second round and
			// 20 players at most.
			game.Click(">>", 2);
			game.Click("Create Game");
			game.Frames(30);
			Room room = PhotonCloud.rooms.Single();
			Assert.Equal("Arena", room.name);
			Assert.Equal("Harbor", room.customProperties["n"]);
			Assert.Equal("DM", room.customProperties["g"]);
			Assert.Equal(600, room.customProperties["r"]);
			Assert.Equal(20, room.maxPlayers);
			Assert.Equal("Harbor", Application.loadedLevelName);
		}
	}

	[Fact]
	public void FindGameListsTheRoomsAndJoinsOne()
	{
		using (Game game = new Game())
		{
			game.Click("Find Game");
			game.Frames(15);
			Assert.True(game.Shows("No games found..."), game.Screen);
			game.Click("Back");
			PhotonCloud.AddRoom("Full", 1, new Hashtable { { "n", "Factory" }, { "g", "DM" }, { "p", "100" } });
			PhotonCloud.AddPlayer("mara", null, "Full");
			// Closing is listed open and closed later, after the list has been drawn.
			Room closing = PhotonCloud.AddRoom("Closing", 8, new Hashtable { { "n", "Harbor" }, { "g", "DM" }, { "p", "200" } });
			PhotonCloud.AddRoom("Open", 8, new Hashtable { { "n", "Harbor" }, { "g", "DM" }, { "p", "No Limit" }, { "r", 300 } });
			game.Click("Find Game");
			game.Frames(30);
			Assert.True(game.Shows("Full") && game.Shows("1/1") && game.Shows("Open") && game.Shows("No Limit") && game.Shows("0/8"), game.Screen);
			game.Click("Join Game");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			// The first Join Game is the full room's: it plays the warning sound and stays in the
			// menu.
			Assert.True(AudioSource.heard.Contains("warning"), game.Screen);
			closing.open = false;
			// The second join fails because Closing is no longer open, and the third joins Open
			// and loads its map.
			game.Click("Join Game", 2);
			game.Frames(5);
			Assert.True(game.Shows("Can't connect to this room"), game.Screen);
			game.Click("Join Game", 3);
			game.Frames(5);
			Assert.Equal("Harbor", Application.loadedLevelName);
			Assert.Equal("Open", PhotonNetwork.room.name);
		}
	}

	[Fact]
	public void ChangeRegionReconnectsThere()
	{
		using (Game game = new Game())
		{
			game.Click("Change Region");
			// Changing region disconnects until a new region is picked.
			Assert.False(PhotonNetwork.connected);
			game.Click("Japan (Tokyo)");
			Assert.True(PhotonNetwork.connected);
			Assert.Equal("app-jp.exitgamescloud.com", PhotonCloud.region);
			Assert.True(game.Shows("Find Game"));
		}
	}

	[Fact]
	public void StatisticsShowTheBackendsNumbers()
	{
		using (Game game = new Game())
		{
			BackendUser me = game.Web.users["ellalin"];
			me.Score = 5400; me.Kills = 30; me.Deaths = 12; me.Headshots = 7; me.Rounds = 9; me.Killstreak = 6; me.Wins = 2;
			game.Click("Statistics");
			string shown = string.Join("|", GUI.lastFrame);
			// The frame's texts are joined with | so labels and values are checked in order; the
			// KD ratio 2.50 is 30 kills over 12 deaths.
			Assert.Contains("User:|ellalin|Score:|5400|Kills:|30|Deaths:|12|KD Ratio:|2.50|Headshots:|7|Killstreak:|6|Rounds:|9|Wins:|2", shown);
			game.Click("Back");
			game.Web.users.Remove("ellalin");
			game.Click("Statistics");
			// Without the user in the backend, statistics fail with bugIS 2 and the error notice.
			Assert.Equal(2, AU_ConnectionManager.bugIS);
			Assert.True(game.Shows("Error: your statistics are not available."));
		}
	}

	[Fact]
	public void TheFriendListLoadsAddsRemovesSavesAndJoins()
	{
		using (Game game = new Game())
		{
			game.Web.users["ellalin"].Friends.Add("mara");
			PhotonCloud.AddRoom("Maras", 8, new Hashtable { { "n", "Harbor" }, { "g", "DM" }, { "p", "No Limit" }, { "r", 300 } });
			PhotonCloud.AddPlayer("mara", null, "Maras");
			game.Click("Friend List");
			game.Frames(5);
			// The one friend is in a room, so a [play] link shows and the count reads one of ten.
			Assert.True(game.Shows("mara") && game.Shows("[play]") && game.Shows("[ 01 / 10 ]"));
			// A two-letter name, an existing friend and the user's own name are each refused; the
			// count stays at one.
			foreach (string refused in new[] { "ab", "mara", "ellalin" })
			{
				game.Type(refused);
				game.Click("ADD");
				Assert.True(game.Shows("[ 01 / 10 ]"), refused);
			}
			game.Type("jo$e");
			game.Click("ADD");
			// jo$e is added as joe, the $ dropped.
			Assert.True(game.Shows("joe") && game.Shows("[ 02 / 10 ]"));
			// The second X removes the second entry, the one just added, so saving stores only the
			// original friend.
			game.Click("X", 2);
			Assert.True(game.Shows("[ 01 / 10 ]"));
			game.Click("SAVE");
			game.Frames(30);
			Assert.True(game.Shows("Friend list was successfully saved."));
			Assert.Equal(new[] { "mara" }, game.Web.users["ellalin"].Friends);
			// Clicking play joins the friend's room and loads its map.
			game.Click("play");
			game.Frames(5);
			Assert.Equal("Maras", PhotonNetwork.room.name);
			Assert.Equal("Harbor", Application.loadedLevelName);
		}
	}

	[Fact]
	public void TheMainMenuOpensOnItsNotices()
	{
		using (Game game = new Game())
		{
			AU_ConnectionManager.codeID = 1;
			Engine.LoadScene("MainMenu");
			game.Frames(30);
			// Each notice is set as a static before reloading MainMenu: codeID 1 shows taken-out,
			// bugIS 3 shows not-an-administrator and logs an errorlog, isBANNED shows banned.
			Assert.True(game.Shows("You were taken out of the game"));
			AU_ConnectionManager.bugIS = 3;
			Engine.LoadScene("MainMenu");
			game.Frames(30);
			Assert.True(game.Shows("Error: you are not an administrator."));
			Assert.Contains(game.Web.log, l => l.StartsWith("errorlog user=ellalin error=3"));
			AU_ConnectionManager.isBANNED = true;
			Engine.LoadScene("MainMenu");
			game.Frames(30);
			Assert.True(game.Shows("You are banned!"));
		}
	}

	[Fact]
	public void AFullServerShowsItsScreen()
	{
		using (Game game = new Game())
		{
			// With maxCcu 0 the reconnect after picking a region shows the full-server screen.
			PhotonCloud.maxCcu = 0;
			game.Click("Change Region");
			game.Click("EU (Amsterdam)");
			Assert.True(game.Shows("Maximum number of players has been reached!"));
		}
	}
}
