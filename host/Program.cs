// The host example: starts the backend stand-in, registers the scenes, loads the first one and runs the frame loop,
// reading one command a line from standard input. What it prints is what the game drew, logged and played.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		using (Backend web = new Backend(Scenes.Version, Scenes.Secrets))
		{
			web.AddUser("ellalin", 1);
			web.AddUser("mara", 2);
			// A visitor ('guest') is signed in to nobody and plays as a guest.
			if (!args.Contains("guest")) web.signedIn = "ellalin";
			Scenes.Register(web);
			Debug.onLog = text => Console.WriteLine("log: " + text);
			Engine.LoadScene("SplashScreen");
			Engine.Run(90);
			Console.WriteLine("ready: " + Application.loadedLevelName + " (type 'help')");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				string rest = words.Length > 1 ? words[1] : string.Empty;
				if (words[0] == "quit") break;
				Console.WriteLine(Command(web, words[0], rest));
			}
		}
	}

	static string Command(Backend web, string verb, string rest)
	{
		string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (verb)
		{
			case "click":
			{
				int n = 1, nth;
				string text = rest;
				int hash = rest.LastIndexOf('#');
				if (hash >= 0 && int.TryParse(rest.Substring(hash + 1), out nth)) { n = nth; text = rest.Substring(0, hash).Trim(); }
				GUI.Click(text, n);
				Engine.Step(1f / 30);
				return GUI.clickTaken ? Settle() : "no button '" + text + "'";
			}
			case "type":
				GUI.Type(rest);
				Engine.Step(1f / 30);
				if (!GUI.typeTaken) { GUI.Type(string.Empty); return "no text field"; }
				while (!GUI.typingDone) Engine.Step(1f / 30);
				return Settle();
			case "slide":
				GUI.Slide(int.Parse(parts[0]) - 1, Number(parts[1]));
				Engine.Step(1f / 30);
				return Show();
			case "press":
			case "release":
				Input.SetKey(Key(rest), verb == "press");
				return Settle();
			case "axis":
			{
				int cut = rest.LastIndexOf(' ');
				Input.SetAxis(rest.Substring(0, cut), Number(rest.Substring(cut + 1)));
				return "ok";
			}
			case "frames":
				Engine.Run(int.Parse(rest));
				return Show();
			case "show":
				return Show();
			case "player":
			{
				Hashtable props = Properties(parts.Skip(1));
				string room = parts.Skip(1).Where(p => p.StartsWith("room:")).Select(p => p.Substring(5)).FirstOrDefault();
				if (room != null && !PhotonCloud.rooms.Any(r => r.name == room)) return "no room '" + room + "' (make it with 'room')";
				PhotonCloud.AddPlayer(parts[0], props, room);
				return "ok";
			}
			case "room":
				PhotonCloud.AddRoom(parts[0], int.Parse(parts[1]), Properties(parts.Skip(2)));
				return "ok";
			case "leave":
				PhotonCloud.RemovePlayer(PhotonCloud.players.First(p => p.name == rest));
				return "ok";
			case "soldier":
			{
				PhotonPlayer owner = PhotonCloud.players.First(p => p.name == parts[0]);
				PhotonCloud.InstantiateFor(owner, "Soldier", new Vector3(Number(parts[1]), Number(parts[2]), Number(parts[3])), Quaternion.identity).name = owner.name;
				return "ok";
			}
			case "move":
			{
				// That player's client walks its Soldier there at 3 m/s, sending its stream ten times a second.
				GameObject soldier = GameObject.Find(parts[0]);
				PhotonView view = (PhotonView)soldier.GetComponent(typeof(PhotonView));
				Vector3 from = soldier.transform.position, to = new Vector3(Number(parts[1]), Number(parts[2]), Number(parts[3]));
				int crouch = parts.Length > 4 && parts[4] == "crouch" ? 1 : 0;
				int frames = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(from, to) / 0.1f));
				for (int i = 1; i <= frames; i++)
				{
					if (i % 3 == 0 || i == frames)
						PhotonCloud.Receive(view, Vector3.Lerp(from, to, (float)i / frames), soldier.transform.rotation, crouch);
					Engine.Step(1f / 30);
				}
				return Settle();
			}
			case "rpc":
			{
				// That player's client calls an RPC of its Soldier, or else of the map's GameManager (the in-game menu's
				// admin actions, the chat): numbers, true/false, and x,y,z for a vector or, for a rotation, its Euler angles.
				PhotonPlayer sender = PhotonCloud.players.First(p => p.name == parts[0]);
				PhotonView view = new[] { GameObject.Find(parts[0]), GameObject.FindWithTag("GameManager") }.Where(g => g != null)
					.Select(g => (PhotonView)g.GetComponent(typeof(PhotonView))).First(v => Method(v, parts[1]) != null);
				view.Execute(parts[1], parts.Skip(2).Zip(Method(view, parts[1]).GetParameters(), (word, p) => Argument(word, p.ParameterType)).ToArray(), sender);
				return Settle();
			}
			case "help":
				return "click <text> [#n] | type <text> | slide <n> <value> | press/release <key or action> | axis <name> <value> | frames <n> | show | room <name> <max players> [key=value ...] | player <name> [key=value ...] [room:<room>] | leave <name> | soldier <name> <x> <y> <z> | move <name> <x> <y> <z> [crouch] | rpc <name> <method> [argument ...] | quit";
		}
		return "unknown command '" + verb + "'";
	}

	// The key=value words as properties, numbers as numbers.
	static Hashtable Properties(System.Collections.Generic.IEnumerable<string> words)
	{
		Hashtable props = new Hashtable();
		foreach (string p in words.Where(p => p.Contains('=')))
		{
			string[] kv = p.Split('=', 2);
			int number;
			props[kv[0]] = int.TryParse(kv[1], out number) ? (object)number : kv[1];
		}
		return props;
	}

	// The method of that name on the view's own object.
	static MethodInfo Method(PhotonView view, string name)
	{
		return view.gameObject.GetComponentsInChildren(typeof(MonoBehaviour)).Where(c => c.gameObject == view.gameObject)
			.Select(c => c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)).FirstOrDefault(m => m != null);
	}

	static object Argument(string word, Type type)
	{
		if (type != typeof(Vector3) && type != typeof(Quaternion)) return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
		float[] v = word.Split(',').Select(Number).ToArray();
		Vector3 vector = new Vector3(v[0], v[1], v[2]);
		return type == typeof(Vector3) ? (object)vector : Quaternion.Euler(vector);
	}

	// A number as the commands write it, with a point, whatever the machine's culture.
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	// A cInput action stands for its first key.
	static string Key(string name)
	{
		try { return cInput.GetText(name, 1); } catch (Exception) { return name; }
	}

	// One second of the game after an input, then what the last frame drew.
	static string Settle()
	{
		Engine.Run(30);
		return Show();
	}

	// What the last frame drew, and what was heard since the last command.
	static string Show()
	{
		string shown = "[" + Application.loadedLevelName + "] " + string.Join(" | ", GUI.lastFrame);
		if (AudioSource.heard.Count > 0) shown += " | heard: " + string.Join(", ", AudioSource.heard);
		AudioSource.heard.Clear();
		return shown;
	}
}
