// Stand-in for Photon PUN's client (PhotonNetwork, PhotonView, PhotonPlayer, Room, RoomInfo, RoomOptions, TypedLobby,
// FriendInfo, PhotonTargets, DisconnectCause, PhotonStream, PhotonMessageInfo, Photon.MonoBehaviour), working against
// PhotonCloud, an in-process stand-in of Photon's cloud. Callbacks reach the scene as messages on the next frame while
// the message queue runs; an RPC runs here, at once, when its target includes this client, and is recorded in
// PhotonCloud.sent otherwise. Ten times a second the observed component of each of the local player's views writes its
// stream (OnPhotonSerializeView), recorded in PhotonCloud.streams; PhotonCloud.Receive hands another player's stream in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }
public enum DisconnectCause { ExceptionOnConnect, MaxCcuReached }

public class TypedLobby { }

public class RoomOptions
{
	public bool isOpen = true, isVisible = true;
	public int maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class RoomInfo
{
	public string name;
	public int maxPlayers;
	public bool open = true, visible = true;
	public Hashtable customProperties = new Hashtable();
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	public int playerCount { get { return players.Count; } }
}

public class Room : RoomInfo
{
	internal string[] lobbyProperties = new string[0];
	// What the lobby's room list shows of the room: its name, size and the properties listed for the lobby.
	internal RoomInfo Listing()
	{
		RoomInfo info = new RoomInfo { name = name, maxPlayers = maxPlayers, open = open, visible = visible };
		info.players.AddRange(players);
		foreach (string key in lobbyProperties) if (customProperties.ContainsKey(key)) info.customProperties[key] = customProperties[key];
		return info;
	}
	public void SetCustomProperties(Hashtable changes) { PhotonPlayer.Merge(customProperties, changes); }
}

public class PhotonPlayer
{
	static int lastId;
	public readonly int ID = ++lastId;
	public string name = string.Empty;
	public Hashtable customProperties = new Hashtable();
	internal Room room;
	public PhotonPlayer(string name) { this.name = name; }
	public bool isLocal { get { return this == PhotonNetwork.player; } }
	public bool isMasterClient { get { return room != null && room.players.Count > 0 && room.players[0] == this; } }
	public void SetCustomProperties(Hashtable changes) { Merge(customProperties, changes); }
	internal static void Merge(Hashtable into, Hashtable changes)
	{
		foreach (KeyValuePair<object, object> p in changes)
			if (p.Value == null) into.Remove(p.Key); else into[p.Key] = p.Value;
	}
	public override string ToString() { return name; }
}

// What an observed component writes for the other players, or reads from the owner's.
public class PhotonStream
{
	readonly List<object> values;
	int read;
	internal PhotonStream(bool writing, List<object> values) { isWriting = writing; this.values = values; }
	public bool isWriting { get; private set; }
	public void SendNext(object value) { values.Add(value); }
	public object ReceiveNext() { return values[read++]; }
}

// Who sent an RPC, for an [RPC] method whose last parameter takes it.
public class PhotonMessageInfo { public PhotonPlayer sender; }

public class FriendInfo
{
	public string Name, Room;
	public bool IsOnline;
	public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return (PhotonView)GetComponent(typeof(PhotonView)); } }
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	static int lastViewId;
	public int viewID = NextId();
	internal static int NextId() { return ++lastViewId; }
	// The player that instantiated it; null for an object of the scene, which belongs to the master client.
	public PhotonPlayer owner;
	// The component whose OnPhotonSerializeView writes or reads the view's stream.
	public Component observed;
	public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient || PhotonNetwork.room == null : owner == PhotonNetwork.player; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
		if (target != PhotonTargets.All && target != PhotonTargets.AllBuffered || PhotonNetwork.room != null && PhotonNetwork.room.playerCount > 1)
			PhotonCloud.Record(this, methodName, target.ToString(), parameters);
		if (here) Execute(methodName, parameters, PhotonNetwork.player);
	}
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == PhotonNetwork.player) Execute(methodName, parameters, PhotonNetwork.player);
		else PhotonCloud.Record(this, methodName, targetPlayer.name, parameters);
	}

	// Runs the [RPC] method of that name on the view's object, as a message from the network would, sent by the given
	// player or else by the view's owner.
	public void Execute(string methodName, object[] parameters, PhotonPlayer sender = null)
	{
		bool found = false;
		object[] withInfo = parameters.Concat(new object[] { new PhotonMessageInfo { sender = sender ?? owner } }).ToArray();
		foreach (Component c in gameObject.GetComponentsInChildren(typeof(UnityEngine.MonoBehaviour)))
		{
			if (c.gameObject != gameObject) continue;
			for (Type t = c.GetType(); t != null && !found; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && m.IsDefined(typeof(RPC), true) && (m.GetParameters().Length == parameters.Length || TakesInfo(m, parameters.Length)))
					{
						found = true;
						object result;
						try { result = m.Invoke(c, TakesInfo(m, parameters.Length) ? withInfo : parameters); }
						catch (Exception e) { Debug.Log("RPC " + methodName + " failed: " + e.GetBaseException().Message); break; }
						if (result is System.Collections.IEnumerator) ((UnityEngine.MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)result);
						break;
					}
		}
		if (!found) Debug.Log("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) attribute!");
	}

	static bool TakesInfo(MethodInfo m, int count) { return m.GetParameters().Length == count + 1 && m.GetParameters()[count].ParameterType == typeof(PhotonMessageInfo); }

	internal void Serialize(PhotonStream stream)
	{
		observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Invoke(observed, new object[] { stream, new PhotonMessageInfo() });
	}
}

public static class PhotonNetwork
{
	public static PhotonPlayer player = new PhotonPlayer(string.Empty);
	public static bool connected;
	public static List<FriendInfo> Friends;
	static float friendsTime = -1, nextSerialize;
	static bool queueRunning = true;
	static readonly List<Action> queue = new List<Action>();

	static PhotonNetwork() { Engine.afterFixedUpdate += Dispatch; }

	internal static void Reset()
	{
		player = new PhotonPlayer(string.Empty);
		connected = false; Friends = null; friendsTime = -1; nextSerialize = 0; queueRunning = true;
		queue.Clear();
	}

	public static bool isMessageQueueRunning { get { return queueRunning; } set { queueRunning = value; } }
	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static Room room { get { return player.room; } }
	public static bool isMasterClient { get { return player.isMasterClient; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }
	public static int countOfPlayers { get { return PhotonCloud.players.Count(p => p == player ? connected : true); } }
	/// <summary>
	/// Unity's game time of this client here. In PUN it is the server's time, the same on every
	/// client.
	/// </summary>
	public static double time { get { return Time.time; } }
	public static int FriendsListAge { get { return friendsTime < 0 ? 0 : (int)((Time.time - friendsTime) * 1000); } }
	/// <summary>
	/// This is a fixed value from PhotonCloud.ping, not a measured round trip as in PUN.
	/// </summary>
	public static int GetPing() { return PhotonCloud.ping; }

	// Callbacks wait for the next frame, and for the queue to run again when the game has paused it.
	internal static void Later(Action a) { queue.Add(a); }
	internal static void Callback(string name, object arg = null)
	{
		Later(() =>
		{
			foreach (GameObject g in Engine.objects.ToArray())
				if (g.activeInHierarchy) g.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		});
	}
	static void Dispatch()
	{
		while (queueRunning && queue.Count > 0)
		{
			Action a = queue[0];
			queue.RemoveAt(0);
			a();
		}
		if (!queueRunning || room == null || Time.time < nextSerialize) return;
		nextSerialize = Time.time + 0.1f;
		foreach (GameObject g in Engine.objects.ToArray())
		{
			PhotonView v = (PhotonView)g.GetComponent(typeof(PhotonView));
			if (v == null || v.observed == null || !v.isMine || !g.activeInHierarchy) continue;
			List<object> values = new List<object>();
			v.Serialize(new PhotonStream(true, values));
			PhotonCloud.streams[v] = values.ToArray();
		}
	}

	/// <summary>
	/// The address and port are fixed here. PUN's ConnectUsingSettings reads them from the
	/// project's server settings.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion) { return ConnectToMaster("default", 5055, string.Empty, gameVersion); }
	public static bool ConnectToMaster(string address, int port, string appID, string gameVersion)
	{
		Later(() =>
		{
			if (!PhotonCloud.online) { Callback("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect); return; }
			if (PhotonCloud.players.Count(p => p != player) >= PhotonCloud.maxCcu) { Callback("OnPhotonMaxCccuReached"); return; }
			connected = true;
			PhotonCloud.region = address;
			if (!PhotonCloud.players.Contains(player)) PhotonCloud.players.Add(player);
			Callback("OnConnectedToPhoton");
		});
		return true;
	}

	// As in PUN, the room stays until the disconnect is processed, then goes.
	public static void Disconnect()
	{
		if (!connected) return;
		Later(() =>
		{
			if (!connected) return;
			if (room != null) PhotonCloud.Leave(player);
			connected = false;
			PhotonCloud.players.Remove(player);
			Callback("OnDisconnectedFromPhoton");
		});
	}

	public static RoomInfo[] GetRoomList()
	{
		return connected && room == null ? PhotonCloud.rooms.Where(r => r.visible).Select(r => r.Listing()).ToArray() : new RoomInfo[0];
	}

	public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
	{
		if (!connected || room != null) return false;
		Later(() =>
		{
			if (PhotonCloud.rooms.Any(r => r.name == roomName)) { Callback("OnPhotonCreateRoomFailed"); return; }
			Room r = new Room { name = roomName, maxPlayers = options.maxPlayers, open = options.isOpen, visible = options.isVisible };
			if (options.customRoomProperties != null) r.SetCustomProperties(options.customRoomProperties);
			if (options.customRoomPropertiesForLobby != null) r.lobbyProperties = options.customRoomPropertiesForLobby;
			PhotonCloud.rooms.Add(r);
			PhotonCloud.Enter(player, r);
			Callback("OnCreatedRoom");
			Callback("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!connected || room != null) return false;
		Later(() =>
		{
			Room r = PhotonCloud.rooms.FirstOrDefault(x => x.name == roomName);
			if (r == null || !r.open || r.maxPlayers > 0 && r.playerCount >= r.maxPlayers) { Callback("OnPhotonJoinRoomFailed"); return; }
			PhotonCloud.Enter(player, r);
			Callback("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (room == null) return false;
		PhotonCloud.Leave(player);
		Callback("OnLeftRoom");
		return true;
	}

	public static bool FindFriends(string[] friendsToFind)
	{
		Later(() =>
		{
			Friends = friendsToFind.Select(n =>
			{
				PhotonPlayer p = PhotonCloud.players.FirstOrDefault(x => x.name == n && (x != player || connected));
				return new FriendInfo { Name = n, IsOnline = p != null, Room = p != null && p.room != null ? p.room.name : string.Empty };
			}).ToList();
			friendsTime = Time.time;
			Callback("OnUpdatedFriendList");
		});
		return true;
	}

	/// <summary>
	/// The group is ignored here, and the prefab comes from Engine.prefabs rather than, as in PUN,
	/// from Resources.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return PhotonCloud.InstantiateFor(player, prefabName, position, rotation);
	}
	/// <summary>
	/// Destroys only this client's copy, unlike PUN, which removes the networked object on every
	/// client.
	/// </summary>
	public static void Destroy(GameObject target) { UnityEngine.Object.Destroy(target); }
	public static void RemoveRPCs(PhotonPlayer target) { PhotonCloud.buffered.RemoveAll(r => r.Key.owner == target); }
	public static void RemoveRPCs(PhotonView target) { PhotonCloud.buffered.RemoveAll(r => r.Key == target); }
}

// The in-process stand-in of Photon's cloud: the players online (the local one while connected, and others that the
// host or a test adds), the rooms with their properties, and the RPCs sent to other clients.
public static class PhotonCloud
{
	public static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	public static readonly List<Room> rooms = new List<Room>();
	public static readonly List<string> sent = new List<string>();
	internal static readonly List<KeyValuePair<PhotonView, string>> buffered = new List<KeyValuePair<PhotonView, string>>();
	// The last stream that each of the local player's observed views sent.
	public static readonly Dictionary<PhotonView, object[]> streams = new Dictionary<PhotonView, object[]>();
	public static bool online = true;
	public static int maxCcu = 100, ping = 40;
	public static string region;

	internal static void Record(PhotonView view, string method, string target, object[] args)
	{
		string line = method + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ") to " + target;
		sent.Add(line);
		if (target.EndsWith("Buffered")) buffered.Add(new KeyValuePair<PhotonView, string>(view, line));
	}

	// A room that another player made, listing all its properties in the lobby.
	public static Room AddRoom(string name, int maxPlayers, Hashtable properties)
	{
		Room r = new Room { name = name, maxPlayers = maxPlayers };
		r.SetCustomProperties(properties);
		r.lobbyProperties = properties.Keys.Select(k => k.ToString()).ToArray();
		rooms.Add(r);
		return r;
	}

	// Back to an empty cloud and a new local player that is not connected, as at the start of the program.
	public static void Reset()
	{
		players.Clear(); rooms.Clear(); sent.Clear(); buffered.Clear(); streams.Clear();
		online = true; maxCcu = 100; ping = 40; region = null;
		PhotonNetwork.Reset();
	}

	// Another player online, in the named room (one that exists) when roomName is given.
	public static PhotonPlayer AddPlayer(string name, Hashtable properties, string roomName)
	{
		PhotonPlayer p = new PhotonPlayer(name);
		if (properties != null) p.SetCustomProperties(properties);
		players.Add(p);
		if (roomName != null) Enter(p, rooms.First(x => x.name == roomName));
		return p;
	}

	public static void RemovePlayer(PhotonPlayer p)
	{
		if (p.room != null) Leave(p);
		players.Remove(p);
	}

	internal static void Enter(PhotonPlayer p, Room r)
	{
		r.players.Add(p);
		p.room = r;
		if (p != PhotonNetwork.player && PhotonNetwork.room == r) PhotonNetwork.Callback("OnPhotonPlayerConnected", p);
	}

	internal static void Leave(PhotonPlayer p)
	{
		Room r = p.room;
		bool wasMaster = p.isMasterClient;
		r.players.Remove(p);
		p.room = null;
		if (r.players.Count == 0) rooms.Remove(r);
		if (p == PhotonNetwork.player || PhotonNetwork.room != r) return;
		foreach (PhotonView v in Engine.objects.Select(g => (PhotonView)g.GetComponent(typeof(PhotonView))).Where(v => v != null && v.owner == p).ToArray())
			UnityEngine.Object.Destroy(v.gameObject);
		PhotonNetwork.Callback("OnPhotonPlayerDisconnected", p);
		if (wasMaster) PhotonNetwork.Callback("OnMasterClientSwitched", r.players[0]);
	}

	// Another player's stream for its copy of a view, as that player's client sends it.
	public static void Receive(PhotonView view, params object[] values) { view.Serialize(new PhotonStream(false, new List<object>(values))); }

	// A networked object of the named prefab, owned by the given player (another one's has isMine false).
	public static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		return (GameObject)UnityEngine.Object.Instantiate(Engine.prefabs[prefabName], position, rotation, g =>
		{
			foreach (Component c in g.GetComponentsInChildren(typeof(PhotonView))) { ((PhotonView)c).owner = owner; ((PhotonView)c).viewID = PhotonView.NextId(); }
		});
	}
}
