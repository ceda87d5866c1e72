using System.Linq;
using UnityEngine;
using Xunit;

public class DeathmatchTests
{
	static T On<T>(GameObject g) where T : Component { return (T)g.GetComponent(typeof(T)); }

	[Fact]
	public void JoinGameSpawnsTheSoldierAtAFreeSpawnPoint()
	{
		using (Game game = new Game())
		{
			AU_GameManager gm = game.EnterDM();
			PhotonPlayer mara = game.Other("mara");
			for (int i = 0; i < 3; i++) game.SoldierOf(mara, gm.allSpawnPoints[i].position);
			game.Click("JOIN GAME");
			Assert.True(gm.playerInGame);
			Assert.Equal(gm.allSpawnPoints[3].position.x, gm.netPlayer.transform.position.x, 2);
			Assert.Equal(gm.allSpawnPoints[3].position.z, gm.netPlayer.transform.position.z, 2);
			Assert.True(On<PhotonView>(gm.netPlayer).isMine);
			Assert.True(On<FPScontroller>(gm.netPlayer).enabled);
			Assert.False(gm.levelCamera.enabled);
			Assert.True(Screen.lockCursor);
			Assert.False(game.Shows("INGAME MENU"));
			game.Press("menu");
			game.Release("menu");
			Assert.True(game.Shows("RESUME"));
			game.Click("RESUME");
			Assert.False(game.Shows("INGAME MENU"));
			game.Press("menu");
			game.Release("menu");
			game.Click("X");
			Assert.False(game.Shows("INGAME MENU"));
			game.Press("menu");
			game.Release("menu");
			game.Click("DISCONNECT");
			Assert.Equal("MainMenu", Application.loadedLevelName);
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
			Assert.Equal(1, PlayerPrefs.GetInt("ManaKlasse"));
			game.Click("JOIN GAME");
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
			Assert.Equal("0,0,0,0,3,0,0,0,0,1", assault);
			game.Click("CLASS");
			game.Click("", 1);
			Assert.True(game.Shows("CUSTOMIZATION") && game.Shows("WEAPON: M4"));
			game.Click("M16");
			game.Click("SILENCER 0");
			game.Click("BACK");
			Assert.Equal(assault, PlayerPrefs.GetString("0CustomIndex"));
			game.Click("", 1);
			game.Click("M16");
			game.Click("SILENCER 0");
			game.Click("SECONDARY");
			game.Click("USP");
			game.Click("NADES | SKILLS");
			Assert.True(game.Shows("PRIMARY GRENADE: SMOKE") && game.Shows("SECONDARY GRENADE: FLASH"));
			game.Click("SAVE");
			Assert.Equal("5,1,0,0,4,0,0,0,0,1", PlayerPrefs.GetString("0CustomIndex"));
			game.Click("JOIN GAME");
			game.Frames(60);
			WeaponManager wm = (WeaponManager)gm.netPlayer.GetComponentsInChildren(typeof(WeaponManager)).Single();
			Assert.Equal("M16", wm.myWeapons[0].weapon.weaponName);
			Assert.True(wm.myWeapons[0].weapon.silencerOn);
			Assert.Equal("USP", wm.myWeapons[1].weapon.weaponName);
		}
	}
}
