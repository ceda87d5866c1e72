// Runs the game as the host does: the backend stand-in, the host's scenes, the frame loop, and input by button text.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One per test, disposed at its end. Every test shares the engine, the cloud and the game's
/// statics, so the assembly runs tests one at a time.
/// </summary>
public sealed class Game : IDisposable
{
	public readonly Backend Web;

	// A new program: nothing left of an earlier test in the engine, the cloud or the game's statics. The backend
	// answers with its current version, or is down.
	public Game(string signedIn = "ellalin", int group = 2, string version = Scenes.Version, bool backendUp = true)
	{
		Web = new Backend(version, Scenes.Secrets);
		Engine.Reset();
		PhotonCloud.Reset();
		AU_ConnectionManager.isGuest = AU_ConnectionManager.isAdmin = AU_ConnectionManager.isBANNED = AU_ConnectionManager.isOUT = false;
		AU_ConnectionManager.bugIS = AU_ConnectionManager.codeID = 0;
		MouseLook.Sensitivity = 2;
		// A fixed seed makes every random draw repeat from run to run.
		UnityEngine.Random.source = new System.Random(7);
		cInput.ResetInputs();
		// The user must exist in the backend before the scenes are registered and the splash
		// screen starts signing in.
		if (signedIn != null) { Web.AddUser(signedIn, group); Web.signedIn = signedIn; }
		Scenes.Register(Web);
		// The backend is taken down only after Register, so the scenes still get this backend and
		// the splash screen finds it down.
		if (!backendUp) Web.Dispose();
		Engine.LoadScene("SplashScreen");
		// 90 frames is three seconds at the helpers' 1/30 s step.
		Frames(90);
	}

	public void Frames(int n) { Engine.Run(n); }
	public string Screen { get { return string.Join(" | ", GUI.lastFrame); } }
	public bool Shows(string text) { return GUI.lastFrame.Any(t => t.Contains(text)); }

	// Clicks the n-th button showing the text, then lets a second of game time pass.
	public void Click(string text, int occurrence = 1)
	{
		GUI.Click(text, occurrence);
		Engine.Step(1f / 30);
		// Checked after one step, because the click is only taken when the GUI is next drawn.
		Assert.True(GUI.clickTaken, "no button '" + text + "' in: " + string.Join(" | ", GUI.lastFrame));
		Frames(30);
	}

	public void Slide(int n, float value)
	{
		// n counts from 1 and the GUI counts sliders from 0.
		GUI.Slide(n - 1, value);
		Engine.Step(1f / 30);
		Frames(5);
	}

	public void Type(string text)
	{
		GUI.Type(text);
		Engine.Step(1f / 30);
		// After this, steps go one at a time until the field has taken all of the text.
		Assert.True(GUI.typeTaken, "no text field");
		while (!GUI.typingDone) Engine.Step(1f / 30);
	}

	/// <summary>
	/// The action goes through cInput to its first bound key. One step lets the game read the key.
	/// </summary>
	public void Press(string action) { Input.SetKey(cInput.GetText(action, 1), true); Engine.Step(1f / 30); }
	public void Release(string action) { Input.SetKey(cInput.GetText(action, 1), false); Engine.Step(1f / 30); }

	// From the main menu: Create Game with this name, mode and map index, then the map loads.
	public void Create(string name, string mode = "DM")
	{
		Click("Create Game");
		Type(name);
		// Only "TDM" moves the mode on. Any other value leaves the room a deathmatch.
		if (mode == "TDM") Click(">>");
		Click("Create Game");
		Frames(60);
	}

	// Into a deathmatch room of this name from the main menu, with the in-game menu open.
	public AU_GameManager EnterDM(string name = "Arena")
	{
		Create(name);
		Frames(120);
		return Find<AU_GameManager>("GameManager");
	}

	// Into a team deathmatch room of this name from the main menu, with the team selection open.
	public TDM_GameManager EnterTDM(string name = "Teams")
	{
		Create(name, "TDM");
		Frames(120);
		return Find<TDM_GameManager>("GameManager");
	}

	// A deathmatch with the local Soldier spawned, its first weapon drawn; returns the Soldier.
	public GameObject Play()
	{
		AU_GameManager gm = EnterDM();
		Click("JOIN GAME");
		Frames(60);
		return gm.netPlayer;
	}

	public static T On<T>(GameObject g) where T : Component { return (T)g.GetComponent(typeof(T)); }
	public static T Below<T>(GameObject g) where T : Component { return (T)g.GetComponentsInChildren(typeof(T)).First(); }

	// Opens the in-game menu with its key.
	public void Menu() { Hold("menu", 1); }

	// Keeps a key or action down for some frames.
	public void Hold(string action, int frames)
	{
		Press(action);
		Frames(frames);
		Release(action);
	}

	// Another player in the current room, with the properties that the map's scripts set on joining.
	public PhotonPlayer Other(string name, int score = 0, int team = 0)
	{
		// Score and team are the only values the caller picks. The rest start as the map's scripts
		// set them.
		ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable { { "sc", score }, { "ki", 0 }, { "de", 0 }, { "pi", 50 }, { "Team", team } };
		return PhotonCloud.AddPlayer(name, props, PhotonNetwork.room.name);
	}

	// That player's Soldier, standing at a place.
	public GameObject SoldierOf(PhotonPlayer owner, Vector3 at)
	{
		GameObject s = PhotonCloud.InstantiateFor(owner, "Soldier", at, Quaternion.identity);
		s.name = owner.name;
		return s;
	}

	// Another player's Soldier, at an offset from the local one, after its first seconds of protection.
	public GameObject Target(GameObject me, string name, Vector3 offset)
	{
		// A player already in the cloud under that name is reused, so a second Soldier gets no
		// duplicate player.
		PhotonPlayer owner = PhotonCloud.players.FirstOrDefault(p => p.name == name) ?? Other(name);
		GameObject target = SoldierOf(owner, me.transform.position + offset);
		// 100 frames is about 3.3 s, long enough for the new Soldier's protection to pass.
		Frames(100);
		return target;
	}

	// That player's client sends each of the admin's actions to this client, and a second passes.
	public void AdminActionsFrom(PhotonPlayer sender)
	{
		PhotonView view = Find<PhotonView>("GameManager");
		// Each action arrives as if sent by sender, and ABP also carries the sender's name and 1.
		foreach (string action in new[] { "MutePlayer", "SlapPlayer", "KillPlayer", "KickPlayer" }) view.Execute(action, new object[0], sender);
		view.Execute("ABP", new object[] { sender.name, 1 }, sender);
		Frames(30);
	}

	public T Find<T>(string objectName) where T : Component { return (T)GameObject.Find(objectName).GetComponent(typeof(T)); }

	public void Dispose() { Web.Dispose(); }
}
