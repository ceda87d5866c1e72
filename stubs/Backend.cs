// Stand-in for the game's web backend: an HTTP listener on 127.0.0.1 at a free port that answers the GET requests
// of the game's scripts, working on users held in memory. Each endpoint checks the request's MD5 "hash" against its
// own secret (the same strings the host puts in the scripts' secret fields) and answers "Nope" when it does not match.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class BackendUser
{
	public string Name;
	public int Id, Group, Score, Kills, Deaths, Headshots, Rounds, Killstreak, Wins;
	public List<string> Friends = new List<string>();
	public bool Banned;
	// The statistics line: user,score,kills,deaths,headshots,rounds,killstreak,wins, after the id for the in-game menus
	// and after nothing for the main menu.
	public string Stats(bool withId) { return (withId ? Id.ToString() : string.Empty) + "," + string.Join(",", Name, Score, Kills, Deaths, Headshots, Rounds, Killstreak, Wins); }
}

public class Backend : IDisposable
{
	public readonly Dictionary<string, BackendUser> users = new Dictionary<string, BackendUser>();
	public readonly List<string> log = new List<string>();
	public string version;
	// The user whose browser session the game runs in; null for a visitor, who plays as a guest.
	public string signedIn;
	public readonly string url;
	readonly Dictionary<string, string> secrets;
	readonly HttpListener listener = new HttpListener();
	readonly object gate = new object();

	// secrets: endpoint name (check, login, stats, gamestats, basestats, finalstats, friends, savefriends, admin,
	// adminlog, errorlog) to the secret that its hash is made with.
	public Backend(string version, Dictionary<string, string> secrets)
	{
		this.version = version;
		this.secrets = secrets;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	// The address that a script's URL field holds for an endpoint; the scripts append "&name=value" pairs to it.
	public string Endpoint(string name) { return url + name + "?v=1&"; }

	public BackendUser AddUser(string name, int group)
	{
		BackendUser u = new BackendUser { Name = name, Group = group, Id = users.Count + 1 };
		lock (gate) users[name] = u;
		return u;
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext c;
			try { c = listener.GetContext(); } catch (Exception) { return; }
			string answer;
			lock (gate) answer = Answer(c.Request.Url.AbsolutePath.Trim('/'), c.Request.QueryString);
			byte[] body = Encoding.UTF8.GetBytes(answer);
			c.Response.ContentLength64 = body.Length;
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		}
	}

	static string Md5(string s) { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }
	bool Signed(string endpoint, string text, string hash) { return secrets.ContainsKey(endpoint) && Md5(text + secrets[endpoint]) == hash; }
	BackendUser User(string name) { BackendUser u; return name != null && users.TryGetValue(name, out u) ? u : null; }
	static int Int(NameValueCollection q, string key) { int v; int.TryParse(q[key], out v); return v; }

	string Answer(string endpoint, NameValueCollection q)
	{
		log.Add(endpoint + " " + string.Join(" ", q.AllKeys.Where(k => k != null && k != "v").Select(k => k + "=" + q[k])));
		BackendUser u;
		switch (endpoint)
		{
			case "check":
				if (!Signed(endpoint, string.Empty, q["hashs"])) return "Nope";
				u = User(signedIn);
				return u == null ? "Anonymous,0," + version : u.Name + "," + u.Group + "," + version;
			case "login":
			case "friends":
			case "stats":
			case "gamestats":
				u = User(q["names"]);
				if (u == null || !Signed(endpoint, u.Name, q["hashs"])) return "Nope";
				if (endpoint == "login") return "ok";
				if (endpoint == "friends") return string.Join(",", u.Friends);
				return u.Stats(endpoint == "gamestats");
			case "savefriends":
				u = User(q["names"]);
				if (u == null || !Signed(endpoint, u.Name, q["hashs"])) return "Nope";
				u.Friends = (q["draugi"] ?? string.Empty).Split(',').Where(f => f.Length > 0).ToList();
				return "ok";
			case "basestats":
			case "finalstats":
				u = User(q["aa"]);
				string signedText = endpoint == "basestats" ? q["aa"] + q["ee"] : q["ee"] + q["aa"] + q["dd"] + q["hh"];
				if (u == null || q["ee"] != u.Id.ToString() || !Signed(endpoint, signedText, endpoint == "basestats" ? q["ff"] : q["gg"])) return "Nope";
				u.Score = Int(q, "bb"); u.Kills = Int(q, "cc"); u.Deaths = Int(q, "dd");
				if (endpoint == "finalstats")
				{
					u.Headshots = Int(q, "hh"); u.Rounds = Int(q, "kk"); u.Killstreak = Int(q, "ll"); u.Wins = Int(q, "tt");
				}
				return "ok";
			case "admin":
				u = User(q["user"]);
				if (u == null || !Signed(endpoint, u.Name, q["hashs"])) return "Nope";
				return u.Group == 1 || u.Group == 10 || u.Group == 12 ? "atrasts" : "nav";
			case "adminlog":
				return Signed(endpoint, q["adm"], q["hashs"]) ? "ok" : "Nope";
			case "ban":
				u = User(q["hack"]);
				if (u != null) u.Banned = true;
				return "ok";
			case "errorlog":
				return Signed(endpoint, q["user"], q["hashs"]) ? "ok" : "Nope";
		}
		return "Nope";
	}

	public void Dispose() { listener.Close(); }
}
