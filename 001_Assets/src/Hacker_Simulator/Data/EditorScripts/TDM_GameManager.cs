/*
 * Runs the team-deathmatch round cycle for the local client over Photon. It sets up the player's
 * score, kill, death and ping properties and waits until at least two players are in the room. A
 * 15-second countdown, synced through the room's "rt" time, runs before play starts. The local
 * soldier spawns at a point with no nearby "Enemy" collider. At round end controls freeze, the
 * result and scoreboard show, and the master client writes the map name "n" and loads it while
 * other clients wait on the "l" flag before following. State is shared through room and player
 * custom properties and the isStart, readyToFight and isGameOver flags. Ping is sampled about
 * every eight seconds, and high ping, duplicate names, admin actions or bans end in a disconnect
 * that returns to the main menu.
 */
using System;
using System.Collections;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

[Serializable]
public class TDM_GameManager : Photon.MonoBehaviour
{
	/// <summary>
	/// Captured once in Start and used both to name the spawned soldier and in ban requests, so
	/// later renames of the Photon player are not picked up here.
	/// </summary>
	private string _playerNickname;

	public Camera levelCamera;

	public AudioListener audioListener;

	public AudioSource source;

	public PhotonView pv;

	/// <summary>
	/// True while the local soldier is alive. SpawnPlayer sets it, PlayerDead clears it, and
	/// SpawnPlayer skips local setup while it is true.
	/// </summary>
	public bool isSpawn = false;

	/// <summary>
	/// The local player's networked soldier. PlayerDead does not clear it, so the `if (netPlayer)`
	/// checks test whether the object still exists.
	/// </summary>
	public GameObject netPlayer;
    
	public TDM_InGameMenu ingameMenu;

	public AU_PhotonChat chat;

	private string gameType = "TDM";

	/// <summary>
	/// Set by RoundEnds and cleared by ResetRound. While it is true, Tab no longer toggles the
	/// scoreboard, and VaiRaundsbeidzies sends a client to the next map.
	/// </summary>
	public bool isGameOver = false;

	public Texture2D fadeTexture;

	/// <summary>
	/// Starts at 2 so the fade texture covers the screen from the first frame until FadeOut lowers
	/// it.
	/// </summary>
	private float fadeAlpha = 2f;

	private bool showScoreboard = false;

	/// <summary>
	/// Seconds between ping samples taken in Update.
	/// </summary>
	private float pingCheckInterval = 8f;

	private float lastpingcheck;

	private int playerMaxPing = 0;

	/// <summary>
	/// Counts every high-ping sample. Nothing in this class lowers it, so the samples need not be
	/// consecutive.
	/// </summary>
	private int highPingCount = 0;

	private bool showPingWarning = false;

	/// <summary>
	/// Cleared in Start when the room's "p" property is "No Limit"; the fixed 500 ms rule applies
	/// then instead.
	/// </summary>
	private bool hasPingLimit = true;

	/// <summary>
	/// Rebuilt and sorted by score in FixedUpdate only while the scoreboard is shown; OnGUI reads
	/// it.
	/// </summary>
	public UnityScript.Lang.Array allPlayers = new UnityScript.Lang.Array();

	public string currentMap;

	public string nextMap;

	public GUISkin guiTSkin;

	private string chatMessageL = string.Empty;

	/// <summary>
	/// Indexed by GetFreeSpawnBlue and GetFreeSpawnRed, so each array needs at least one entry
	/// before SpawnPlayer runs for that team.
	/// </summary>
	public Transform[] blueSpawnPoints;

	public Transform[] redSpawnPoints;

	/// <summary>
	/// Layers searched by the spawn-point overlap test.
	/// </summary>
	public LayerMask mask;

	/// <summary>
	/// True once the countdown has finished. Together with readyToFight it marks three states:
	/// waiting, counting down and playing.
	/// </summary>
	private bool isStart = false;

	/// <summary>
	/// Photon server time at which the current countdown began. Non-master clients copy it from the
	/// room's "rt" key.
	/// </summary>
	private float timeSinceStart;

	/// <summary>
	/// Seconds left in the pre-round countdown, as last computed in FixedUpdate. OnGUI shows it,
	/// and SpawnPlayer freezes new soldiers while it is positive.
	/// </summary>
	private float timerForReady = 15f;

	public AudioClip goSound;

	public AudioClip getReadySound;

	public AudioClip victorySound;

	public AudioClip gameOver;

	private string victoryStatus;

	public GUIStyle winTeam;

	private int maxPlayers;

	/// <summary>
	/// Set once two or more players are present. Dropping below two sends the manager back to
	/// waiting.
	/// </summary>
	private bool readyToFight = false;

	[SerializeField]
	private string lace;

	/// <summary>
	/// Orders players by "sc" score, highest first. For example, x at 12 and y at 30 give 30 - 12 =
	/// 18, so x sorts after y. When either player lacks "sc" the pair counts as equal.
	/// </summary>
	private int CompareOrder(PhotonPlayer x, PhotonPlayer y)
	{
		if (y.customProperties["sc"] != null && x.customProperties["sc"] != null)
		{
			int firstScore = UnityScript.Lang.UnityBuiltins.parseInt(x.customProperties["sc"].ToString());
			int secondScore = UnityScript.Lang.UnityBuiltins.parseInt(y.customProperties["sc"].ToString());
			return secondScore - firstScore;
		}
		else
		{
			return 0;
		}
	}

	public virtual void Awake()
	{
		// Turns the Photon message queue back on. ChangeMap, LoadNextMapClient and LeftRoom switch
		// it off before loading a scene, so incoming messages wait until this scene's manager
		// exists.
		PhotonNetwork.isMessageQueueRunning = true;
	}

	public virtual void Start()
	{
		_playerNickname = PhotonNetwork.player.name;
		isStart = false;
		readyToFight = false;
		this.StartCoroutine_Auto(FadeOut(2f));
		// Room key "p" holds either "No Limit" or a number parsed as the allowed ping, compared
		// later against PhotonNetwork.GetPing in milliseconds.
		if (Equals(PhotonNetwork.room.customProperties["p"], "No Limit"))
		{
			hasPingLimit = false;
		}
		else
		{
			playerMaxPing = UnityScript.Lang.UnityBuiltins.parseInt(PhotonNetwork.room.customProperties["p"].ToString());
		}
		// Each key is sent with its own SetCustomProperties call; all four start at zero for this
		// player.
		Hashtable scoreTable = new Hashtable();
		scoreTable.Add("sc", 0);
		PhotonNetwork.player.SetCustomProperties(scoreTable);
		Hashtable killsTable = new Hashtable();
		killsTable.Add("ki", 0);
		PhotonNetwork.player.SetCustomProperties(killsTable);
		Hashtable deathsTable = new Hashtable();
		deathsTable.Add("de", 0);
		PhotonNetwork.player.SetCustomProperties(deathsTable);
		Hashtable pingTable = new Hashtable();
		pingTable.Add("pi", 0);
		PhotonNetwork.player.SetCustomProperties(pingTable);
		// Only the master client resets the shared team scores, so a non-master client entering
		// the scene leaves them as they are.
		if (PhotonNetwork.isMasterClient)
		{
			Hashtable blueScoreTable = new Hashtable();
			blueScoreTable.Add("bs", 0);
			PhotonNetwork.room.SetCustomProperties(blueScoreTable);
			Hashtable redScoreTable = new Hashtable();
			redScoreTable.Add("rs", 0);
			PhotonNetwork.room.SetCustomProperties(redScoreTable);
		}
		// The coroutines started here each wait their own delay (1, 0.5, 5 and 2 seconds) before
		// acting.
		this.StartCoroutine_Auto(MastersSpeelee());
		LaaunchChecker();
		this.StartCoroutine_Auto(VaiRaundsbeidzies());
		this.StartCoroutine_Auto(VaiMaapeSakriit());
		this.StartCoroutine_Auto(CheckPlayerNames());
	}

	/// <summary>
	/// One second after the scene starts, the master sets "l" to "true". This releases clients
	/// waiting in LoadNextMapClient to load the map named in "n".
	/// </summary>
	public virtual IEnumerator MastersSpeelee()
	{
		yield return new WaitForSeconds(1f);
		if (PhotonNetwork.isMasterClient)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("l", "true");
			PhotonNetwork.room.SetCustomProperties(hashtable);
		}
	}

	/// <summary>
	/// CheckGameStatus runs every second; non-master clients wait one second before the first call.
	/// </summary>
	public virtual void LaaunchChecker()
	{
		if (PhotonNetwork.isMasterClient)
		{
			InvokeRepeating("CheckGameStatus", 0f, 1f);
		}
		else
		{
			InvokeRepeating("CheckGameStatus", 1f, 1f);
		}
	}

	/// <summary>
	/// For a non-master client, checks once after half a second whether the round is already over,
	/// and if so follows the master to the next map.
	/// </summary>
	public virtual IEnumerator VaiRaundsbeidzies()
	{
		if (!PhotonNetwork.isMasterClient)
		{
			yield return new WaitForSeconds(0.5f);
			if (isGameOver)
			{
				this.StartCoroutine_Auto(LoadNextMapClient());
			}
		}
	}

	/// <summary>
	/// Once, five seconds in, a non-master client compares the room's map name "n" with this
	/// scene's currentMap and moves to the room's map when they differ.
	/// </summary>
	public virtual IEnumerator VaiMaapeSakriit()
	{
		if (!PhotonNetwork.isMasterClient)
		{
			yield return new WaitForSeconds(5f);
			if (PhotonNetwork.room.customProperties["n"].ToString() != currentMap)
			{
				this.StartCoroutine_Auto(LoadNextMapClient());
			}
		}
	}

	/// <summary>
	/// The count includes the local player, so a value above one means another player in the room
	/// has the same name. The local client then disconnects, which leads to the main menu through
	/// OnDisconnectedFromPhoton.
	/// </summary>
	public virtual IEnumerator CheckPlayerNames()
	{
		int maxSameNames = 0;
		yield return new WaitForSeconds(2f);
		maxSameNames = 0;
		PhotonPlayer[] playerList = PhotonNetwork.playerList;
		for (int i = 0; i < playerList.Length; i++)
		{
			if (PhotonNetwork.player.name == playerList[i].name)
			{
				maxSameNames++;
			}
		}
		if (maxSameNames > 1)
		{
			if (PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
		}
	}

	/// <summary>
	/// Switches between waiting and countdown by player count. When waiting with a second player
	/// present, it sets readyToFight and calls ResetRound, which starts a new countdown. Once ready
	/// or started, dropping below two players returns to waiting and re-enables the soldier's
	/// controls.
	/// </summary>
	public virtual void CheckGameStatus()
	{
		maxPlayers = PhotonNetwork.playerList.Length;
		if (!isStart && !readyToFight)
		{
			if (maxPlayers > 1)
			{
				readyToFight = true;
				ResetRound();
				if (netPlayer)
				{
					audio.PlayOneShot(getReadySound, 0.7f);
				}
			}
		}
		else
		{
			if (maxPlayers < 2)
			{
				readyToFight = false;
				isStart = false;
				if (netPlayer)
				{
					((FPScontroller)netPlayer.GetComponent(typeof(FPScontroller))).EnableControls();
				}
			}
		}
	}

	public virtual void Update()
	{
		if (!isGameOver)
		{
			if (Input.GetKey(KeyCode.Tab) || cInput.GetKey("sboard"))
			{
				showScoreboard = true;
			}
			else
			{
				showScoreboard = false;
			}
		}
		// When more than one interval has passed since the scheduled sample, the schedule moves to
		// just before now, so the loop below takes one sample instead of catching up on every
		// missed one.
		if (!(Time.time - pingCheckInterval <= lastpingcheck))
		{
			lastpingcheck = Time.time - Time.deltaTime;
		}
		// For example, with the schedule at 8 and Time.time at 8.02, one sample runs and the next
		// falls due at 16. Each pass publishes the ping as "pi" and tests the limit: the second
		// high sample shows the warning and the fourth leaves the game.
		while (lastpingcheck < Time.time)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("pi", PhotonNetwork.GetPing());
			PhotonNetwork.player.SetCustomProperties(hashtable);
			if (hasPingLimit)
			{
				if (PhotonNetwork.GetPing() > playerMaxPing)
				{
					highPingCount++;
					if (highPingCount > 1)
					{
						showPingWarning = true;
						if (highPingCount > 3)
						{
							CleanAndLeave();
						}
					}
				}
			}
			else if (PhotonNetwork.GetPing() > 500)
			{
				// Without a room limit, pings above 500 count toward the same warning and exit
				// thresholds.
				highPingCount++;
				if (highPingCount > 1)
				{
					showPingWarning = true;
					if (highPingCount > 3)
					{
						CleanAndLeave();
					}
				}
			}
			lastpingcheck += pingCheckInterval;
		}
	}

	public virtual void FixedUpdate()
	{
		if (showScoreboard)
		{
			// The list is rebuilt every physics step while the scoreboard is open, so joins,
			// leaves and score changes appear without extra bookkeeping.
			allPlayers.Clear();
			PhotonPlayer[] players = PhotonNetwork.playerList;
			for (int i = 0; i < players.Length; i++)
			{
				allPlayers.Add(players[i]);
			}
			if (allPlayers != null)
			{
				allPlayers.Sort((a, b) => CompareOrder(a as PhotonPlayer, b as PhotonPlayer));
			}
		}
		// The countdown runs only once "rt" exists in the room, which the master writes in
		// ResetStatsAndTime.
		if (readyToFight && !isStart && PhotonNetwork.room.customProperties.ContainsKey("rt"))
		{
			// Uses Photon server time so clients count from the same start. For example, "rt" 100
			// and server time 106.4 give 8.6, shown as "9". From 115 on the value is 0 and
			// RoundStarts runs once, because isStart then stays true.
			float remaining = (float)(15f - (PhotonNetwork.time - timeSinceStart));
			if (!(remaining <= 0))
			{
				timerForReady = remaining;
			}
			else
			{
				timerForReady = 0;
				if (!isStart)
				{
					RoundStarts();
				}
			}
		}
	}

	public virtual void OnGUI()
	{
		GUI.skin = guiTSkin;
		// Only one bottom message shows at a time: the ping warning first, then the waiting note,
		// then the countdown.
		if (showPingWarning)
		{
			if (hasPingLimit)
			{
				GUI.Label(new Rect(Screen.width / 2 - 362, Screen.height - 61, 724f, 62f), "WARNING: This game has ping limitation and your ping is higher than allowed.\n You can try to find other game (without limitation), or pick another region.", guiTSkin.customStyles[12]);
			}
			else
			{
				GUI.Label(new Rect(Screen.width / 2 - 212, Screen.height - 61, 424f, 62f), "WARNING: Your ping is too high. \n Max allowed ping is set to 500.", guiTSkin.customStyles[12]);
			}
		}
		else if (!readyToFight && !isGameOver)
		{
			GUI.Label(new Rect(Screen.width / 2 - 212, Screen.height - 61, 424f, 62f), "<size=16>Waiting for one more player</size>", guiTSkin.customStyles[12]);
		}
		else if (!(timerForReady <= 0))
		{
			GUI.Label(new Rect(Screen.width / 2 - 212, Screen.height - 61, 424f, 62f), "<size=18>Match starts in:    </size><size=20>" + timerForReady.ToString("F0") + "</size>", guiTSkin.customStyles[12]);
		}
		if (showScoreboard)
		{
			if (isGameOver)
			{
				// The win/loss line is drawn above the two team panels only after the round has
				// ended.
				GUILayout.BeginArea(new Rect(Screen.width / 2 - 440, Screen.height / 2 - 220, 880f, 60f), string.Empty);
				GUILayout.BeginHorizontal();
				Outline.Shadow(new GUIContent(victoryStatus), winTeam, winTeam.normal.textColor, Color.black, new Vector2(2f, 2f), null);
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
			// The blue panel fills the 440 pixels left of screen centre; the red one fills the 440
			// pixels to the right.
			GUILayout.BeginArea(new Rect(Screen.width / 2 - 440, Screen.height / 2 - 150, 440f, 300f), string.Empty, "Box");
			GUI.skin.box.alignment = TextAnchor.MiddleLeft;
			GUI.Box(new Rect(0f, 0f, 440f, 30f), "<size=14>BLUE TEAM</size>                         Rank    Kills    Deaths    Score      Ping", guiTSkin.customStyles[0]);
			GUI.Label(new Rect(0f, 0f, 440f, 300f), string.Empty, guiTSkin.customStyles[2]);
			GUILayout.BeginVertical();
			GUILayout.Space(26f);
			// allPlayers is already sorted by score, so rows appear highest score first. This
			// panel lists "Team" 1 and the red panel lists "Team" 2.
			foreach (object entry in allPlayers)
			{
				PhotonPlayer photonPlayer = entry as PhotonPlayer;
				if (Equals(photonPlayer.customProperties["Team"], 1))
				{
					GUILayout.BeginHorizontal();
					// Rows are matched to the local player by name and drawn in style 10 instead
					// of 7.
					if (PhotonNetwork.player.name == photonPlayer.name)
					{
						GUILayout.Label(" " + photonPlayer.name, guiTSkin.customStyles[10], new GUILayoutOption[]{GUILayout.Width(181f)});
					}
					else
					{
						GUILayout.Label(" " + photonPlayer.name, guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(181f)});
					}
					// Rank, kills, deaths and score appear only when "sc" is set; rank falls back
					// to "0" when "ra" is missing.
					if (photonPlayer.customProperties["sc"] != null)
					{
						if (photonPlayer.customProperties["ra"] != null)
						{
							GUILayout.Label(photonPlayer.customProperties["ra"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(42f)});
						}
						else
						{
							GUILayout.Label("0", guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(42f)});
						}
						GUILayout.Label(photonPlayer.customProperties["ki"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(40f)});
						GUILayout.Label(photonPlayer.customProperties["de"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(54f)});
						GUILayout.Label(photonPlayer.customProperties["sc"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(56f)});
					}
					// The ping cell is skipped when "pi" does not convert to true, such as when it
					// is missing.
					if (Boo.Lang.Runtime.RuntimeServices.ToBool(photonPlayer.customProperties["pi"]))
					{
						GUILayout.Label(photonPlayer.customProperties["pi"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(35f)});
					}
					GUILayout.EndHorizontal();
				}
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
			GUILayout.BeginArea(new Rect(Screen.width / 2, Screen.height / 2 - 150, 440f, 300f), string.Empty, "Box");
			GUI.Box(new Rect(0f, 0f, 440f, 30f), "<size=14>RED TEAM</size>                          Rank    Kills    Deaths    Score      Ping", guiTSkin.customStyles[1]);
			GUI.Label(new Rect(0f, 0f, 440f, 300f), string.Empty, guiTSkin.customStyles[2]);
			GUILayout.BeginVertical();
			GUILayout.Space(26f);
			foreach (object entry in allPlayers)
			{
				PhotonPlayer photonPlayer = entry as PhotonPlayer;
				if (Equals(photonPlayer.customProperties["Team"], 2))
				{
					GUILayout.BeginHorizontal();
					if (PhotonNetwork.player.name == photonPlayer.name)
					{
						GUILayout.Label(string.Empty + photonPlayer.name, guiTSkin.customStyles[10], new GUILayoutOption[]{GUILayout.Width(181f)});
					}
					else
					{
						GUILayout.Label(string.Empty + photonPlayer.name, guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(181f)});
					}
					if (photonPlayer.customProperties["sc"] != null)
					{
						if (photonPlayer.customProperties["ra"] != null)
						{
							GUILayout.Label(photonPlayer.customProperties["ra"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(42f)});
						}
						else
						{
							GUILayout.Label("0", guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(42f)});
						}
						GUILayout.Label(photonPlayer.customProperties["ki"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(40f)});
						GUILayout.Label(photonPlayer.customProperties["de"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(54f)});
						GUILayout.Label(photonPlayer.customProperties["sc"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(56f)});
					}
					if (Boo.Lang.Runtime.RuntimeServices.ToBool(photonPlayer.customProperties["pi"]))
					{
						GUILayout.Label(photonPlayer.customProperties["pi"].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width(35f)});
					}
					GUILayout.EndHorizontal();
				}
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		// Drawn after everything else, so while fadeAlpha is positive the texture lies over the
		// whole GUI.
		if (!(fadeAlpha <= 0))
		{
			GUI.color = new Color(1f, 1f, 1f, fadeAlpha);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), fadeTexture);
		}
	}

	/// <summary>
	/// Team 1 spawns at a blue point and team 2 at a red one; any other team value instantiates
	/// nothing. The soldier is created over the network and turned to the spawn point's yaw. Local
	/// setup then runs only on the first spawn since the last death.
	/// </summary>
	public virtual void SpawnPlayer(int ClassId, int team)
	{
		if (team == 1)
		{
			Transform blueSpawnPoint = blueSpawnPoints[GetFreeSpawnBlue()];
			netPlayer = PhotonNetwork.Instantiate("Soldier", blueSpawnPoint.position, blueSpawnPoint.rotation, 0);
			((MouseLook)netPlayer.GetComponent(typeof(MouseLook))).SetRotation(blueSpawnPoint.localEulerAngles.y);
		}
		else
		{
			if (team == 2)
			{
				Transform redSpawnPoint = redSpawnPoints[GetFreeSpawnRed()];
				netPlayer = PhotonNetwork.Instantiate("Soldier", redSpawnPoint.position, redSpawnPoint.rotation, 0);
				((MouseLook)netPlayer.GetComponent(typeof(MouseLook))).SetRotation(redSpawnPoint.localEulerAngles.y);
			}
		}
		if (isSpawn)
		{
			return;
		}
		// A soldier spawned during the countdown stays frozen until RoundStarts re-enables its
		// controls.
		if (!(timerForReady <= 0) && readyToFight)
		{
			((FPScontroller)netPlayer.GetComponent(typeof(FPScontroller))).DisableControls();
		}
		((PlayerConfig)netPlayer.GetComponent(typeof(PlayerConfig))).LocalPlayer();
		((ClassHandler)netPlayer.GetComponent(typeof(ClassHandler))).SkinConfig(ClassId);
		netPlayer.name = _playerNickname;
		// Switching off the level camera and its listener hands the view to the soldier.
		LevelCamera(false);
		isSpawn = true;
	}

	public virtual int GetFreeSpawnBlue()
	{
		int random = UnityEngine.Random.Range(0, blueSpawnPoints.Length);
		// At most ten draws for each spawn point: when none is free, the last point drawn.
		int tries = 0;
		while (!BlueCheckSpawn(random) && ++tries < blueSpawnPoints.Length * 10)
		{
			random = UnityEngine.Random.Range(0, blueSpawnPoints.Length);
		}
		return random;
	}

	/// <summary>
	/// Same search as GetFreeSpawnBlue, over the red points.
	/// </summary>
	public virtual int GetFreeSpawnRed()
	{
		int random = UnityEngine.Random.Range(0, redSpawnPoints.Length);
		int tries = 0;
		while (!RedCheckSpawn(random) && ++tries < redSpawnPoints.Length * 10)
		{
			random = UnityEngine.Random.Range(0, redSpawnPoints.Length);
		}
		return random;
	}

	/// <summary>
	/// A point counts as free when no collider on the mask layers tagged "Enemy" lies within 3
	/// units of it.
	/// </summary>
	public virtual bool BlueCheckSpawn(int n)
	{
		Collider[] colliders = Physics.OverlapSphere(blueSpawnPoints[n].position, 3f, mask.value);
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].tag == "Enemy")
			{
				return false;
			}
		}
		return true;
	}
    
	/// <summary>
	/// Red counterpart of BlueCheckSpawn.
	/// </summary>
	public virtual bool RedCheckSpawn(int n)
	{
		Collider[] colliders = Physics.OverlapSphere(redSpawnPoints[n].position, 3f, mask.value);
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].tag == "Enemy")
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Gives the view back to the level camera, frees the cursor and lets SpawnPlayer set up the
	/// next soldier.
	/// </summary>
	public virtual void PlayerDead()
	{
		LevelCamera(true);
		isSpawn = false;
		Screen.lockCursor = false;
	}

	/// <summary>
	/// Clears the previous round: the soldier's buffered state, any ragdoll, and the start and
	/// game-over flags. It then zeroes stats, sets up the countdown time and returns to the menu
	/// through ActivateResultCamera(false).
	/// </summary>
	public virtual void ResetRound()
	{
		if (netPlayer)
		{
			((HealthScript)netPlayer.GetComponent(typeof(HealthScript))).BufferRemove();
		}
		if (ingameMenu.localRagdoll)
		{
			ingameMenu.DestroyRagdoll();
		}
		isStart = false;
		isGameOver = false;
		this.StartCoroutine_Auto(ResetStatsAndTime());
		ActivateResultCamera(false);
	}

	/// <summary>
	/// Ends the countdown. Setting isStart also stops FixedUpdate from calling this again.
	/// </summary>
	public virtual void RoundStarts()
	{
		isStart = true;
		if (netPlayer)
		{
			((FPScontroller)netPlayer.GetComponent(typeof(FPScontroller))).EnableControls();
			audio.PlayOneShot(goSound, 0.7f);
		}
	}

	public virtual IEnumerator RoundEnds(int winTeam)
	{
		// Setting "l" to "false" makes clients in LoadNextMapClient wait until the master's new
		// scene sets it back to "true".
		if (PhotonNetwork.isMasterClient)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("l", "false");
			PhotonNetwork.room.SetCustomProperties(hashtable);
		}
		if (netPlayer)
		{
			((FPScontroller)netPlayer.GetComponent(typeof(FPScontroller))).DisableControls();
		}
		audio.PlayOneShot(gameOver, 0.5f);
		yield return new WaitForSeconds(3f);
		// The player's "Team" value is compared with winTeam; a Team value of 0 then clears the
		// message.
		if (UnityScript.Lang.UnityBuiltins.parseInt(PhotonNetwork.player.customProperties["Team"].ToString()) == winTeam)
		{
			victoryStatus = "Your team won this match";
			audio.PlayOneShot(victorySound, 0.7f);
		}
		else
		{
			victoryStatus = "Your team lost this match";
		}
		if (UnityScript.Lang.UnityBuiltins.parseInt(PhotonNetwork.player.customProperties["Team"].ToString()) == 0)
		{
			victoryStatus = string.Empty;
		}
		this.StartCoroutine_Auto(FadeInOut(1f));
		isGameOver = true;
		ActivateResultCamera(true);
		if (netPlayer)
		{
			((HealthScript)netPlayer.GetComponent(typeof(HealthScript))).BufferRemove();
		}
		this.StartCoroutine_Auto(ingameMenu.FinalStats());
		// The master waits two seconds longer than other clients. For rounds ending at the same
		// moment, clients therefore reach ChangeMap first and wait on "l" while the master loads.
		if (PhotonNetwork.isMasterClient)
		{
			yield return new WaitForSeconds(7f);
		}
		else
		{
			yield return new WaitForSeconds(5f);
		}
		// Room key "m" set to "ON" moves to nextMap; any other value replays currentMap.
		if (Equals(PhotonNetwork.room.customProperties["m"], "ON"))
		{
			ChangeMap(1);
		}
		else
		{
			ChangeMap(2);
		}
	}

	/// <summary>
	/// On the master, zeroes team scores and publishes server time as "rt", which starts the
	/// countdown for every client. Other clients poll each frame until "rt" is present, then copy
	/// it.
	/// </summary>
	public virtual IEnumerator ResetStatsAndTime()
	{
		Hashtable scoreTable = new Hashtable();
		scoreTable.Add("sc", 0);
		PhotonNetwork.player.SetCustomProperties(scoreTable);
		Hashtable killsTable = new Hashtable();
		killsTable.Add("ki", 0);
		PhotonNetwork.player.SetCustomProperties(killsTable);
		Hashtable deathsTable = new Hashtable();
		deathsTable.Add("de", 0);
		PhotonNetwork.player.SetCustomProperties(deathsTable);
		Hashtable pingTable = new Hashtable();
		pingTable.Add("pi", 0);
		PhotonNetwork.player.SetCustomProperties(pingTable);
		if (PhotonNetwork.isMasterClient)
		{
			Hashtable blueScoreTable = new Hashtable();
			blueScoreTable.Add("bs", 0);
			PhotonNetwork.room.SetCustomProperties(blueScoreTable);
			Hashtable redScoreTable = new Hashtable();
			redScoreTable.Add("rs", 0);
			PhotonNetwork.room.SetCustomProperties(redScoreTable);
			timeSinceStart = (float)PhotonNetwork.time;
			Hashtable roundTimeTable = new Hashtable();
			roundTimeTable.Add("rt", timeSinceStart);
			PhotonNetwork.room.SetCustomProperties(roundTimeTable);
		}
		else
		{
			while (!PhotonNetwork.room.customProperties.ContainsKey("rt"))
			{
				Debug.Log(PhotonNetwork.room.customProperties["rt"]);
				yield return null;
			}
			timeSinceStart = float.Parse(PhotonNetwork.room.customProperties["rt"].ToString());
		}
	}

	/// <summary>
	/// Mode 1 picks nextMap and any other mode picks currentMap. Only the master writes "n" and
	/// loads it; others follow through LoadNextMapClient. In both cases ForcedExitGame starts as a
	/// seven-second fallback.
	/// </summary>
	public virtual void ChangeMap(int mode)
	{
		if (PhotonNetwork.isMasterClient)
		{
			string mapName = string.Empty;
			if (mode == 1)
			{
				mapName = nextMap;
			}
			else
			{
				mapName = currentMap;
			}
			Hashtable hashtable = new Hashtable();
			hashtable.Add("n", mapName);
			PhotonNetwork.room.SetCustomProperties(hashtable);
			PhotonNetwork.isMessageQueueRunning = false;
			Application.LoadLevel(mapName);
		}
		else
		{
			this.StartCoroutine_Auto(LoadNextMapClient());
		}
		this.StartCoroutine_Auto(ForcedExitGame());
	}

	/// <summary>
	/// Waits while "l" is "false", then removes this player's buffered RPCs. It loads the map named
	/// in "n" only when "l" is then "true"; any other value ends without loading.
	/// </summary>
	public virtual IEnumerator LoadNextMapClient()
	{
		while (Equals(PhotonNetwork.room.customProperties["l"], "false"))
		{
			yield return null;
		}
		PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
		if (Equals(PhotonNetwork.room.customProperties["l"], "true"))
		{
			PhotonNetwork.isMessageQueueRunning = false;
			Application.LoadLevel(PhotonNetwork.room.customProperties["n"].ToString());
		}
	}

	public virtual void LevelCamera(bool enable)
	{
		levelCamera.enabled = enable;
		audioListener.enabled = enable;
	}

	/// <summary>
	/// Always runs PlayerDead first, so the soldier view is dropped either way. With true it only
	/// opens the scoreboard. With false it closes the scoreboard, resets the object named
	/// "ScoreManager" and opens the menu when ingameMenu allows it.
	/// </summary>
	public virtual void ActivateResultCamera(bool resultMode)
	{
		PlayerDead();
		if (resultMode)
		{
			showScoreboard = true;
		}
		else
		{
			showScoreboard = false;
			GameObject scoreManagerObject = GameObject.Find("ScoreManager");
			((ScoreManager)scoreManagerObject.GetComponent(typeof(ScoreManager))).ResetScore();
			isSpawn = false;
			if (ingameMenu.canShowMenu)
			{
				ingameMenu.showMenu = true;
			}
		}
	}

	/// <summary>
	/// Lowers fadeAlpha by half a unit per second, so from 2 it takes four seconds to reach 0.
	/// </summary>
	public virtual IEnumerator FadeOut(float time)
	{
		fadeAlpha = time;
		while (fadeAlpha > 0)
		{
			fadeAlpha = fadeAlpha - Time.deltaTime / 2;
			yield return null;
		}
	}

	/// <summary>
	/// Raises alpha at half a unit per second to 1, then lowers it at a third per second. With the
	/// start value 1 used by RoundEnds, the first loop is skipped and the fade-out lasts three
	/// seconds.
	/// </summary>
	public virtual IEnumerator FadeInOut(float time)
	{
		fadeAlpha = time;
		while (fadeAlpha < 1f)
		{
			fadeAlpha = fadeAlpha + Time.deltaTime / 2;
			yield return null;
		}
		while (fadeAlpha > 0)
		{
			fadeAlpha = fadeAlpha - Time.deltaTime / 3;
			yield return null;
		}
	}

	/// <summary>
	/// Same 1000 damage as Suicide, plus a chat notice through chat.KillPlayer.
	/// </summary>
	public virtual void KillByAdmin()
	{
		if (netPlayer)
		{
			netPlayer.SendMessage("DamageFromAdmin", 1000);
			chat.KillPlayer();
		}
	}

	public virtual void Suicide()
	{
		if (netPlayer)
		{
			netPlayer.SendMessage("DamageFromAdmin", 1000);
		}
	}

	public virtual void LeaveRoom()
	{
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.LeaveRoom();
		}
	}

	public virtual void KickAdmin()
	{
		CleanAndLeave();
	}

	/// <summary>
	/// Reports the ban with the escaped nickname, the reason and the admin name (null is sent as
	/// empty). It waits for the request to finish, whatever its result, then marks the client
	/// banned and disconnects.
	/// </summary>
	public virtual IEnumerator AdminBanPlayer(string adminName, int reason)
	{
		if (PhotonNetwork.connected)
		{
			chat.BanFromPlayer();
			string url = lace + "&hack=" + WWW.EscapeURL(_playerNickname) + "&fir=" + SplashScreen.firstParam + "&sec=" + SplashScreen.secondParam + "&reason=" + reason + "&adm=" + WWW.EscapeURL(adminName ?? string.Empty);
			WWW www = new WWW(url);
			yield return www;
			AU_ConnectionManager.isBANNED = true;
			CleanAndLeave();
		}
	}

	/// <summary>
	/// Same report as AdminBanPlayer, with "AntiCheat" as the admin name.
	/// </summary>
	public virtual IEnumerator BanPlayer(int reason)
	{
		if (PhotonNetwork.connected)
		{
			chat.BanFromServer();
			string url = lace + "&hack=" + WWW.EscapeURL(_playerNickname) + "&fir=" + SplashScreen.firstParam + "&sec=" + SplashScreen.secondParam + "&reason=" + reason + "&adm=" + "AntiCheat";
			WWW www = new WWW(url);
			yield return www;
			AU_ConnectionManager.isBANNED = true;
			CleanAndLeave();
		}
	}

	public virtual void SlapFromAdmin()
	{
		if (netPlayer)
		{
			netPlayer.SendMessage("SlapByAdmin");
			chat.Slap();
		}
	}

	public virtual void AdminMutePlayer()
	{
		chat.MutePlayer();
	}

	/// <summary>
	/// Removes the soldier's buffered data and this player's buffered RPCs before disconnecting, so
	/// they are not replayed to others after the player leaves.
	/// </summary>
	public virtual void CleanAndLeave()
	{
		if (netPlayer)
		{
			((HealthScript)netPlayer.GetComponent(typeof(HealthScript))).BufferRemove();
		}
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
			PhotonNetwork.Disconnect();
		}
	}

	public virtual void OnLeftRoom()
	{
		LeftRoom();
	}

	public virtual void OnDisconnectedFromPhoton()
	{
		LeftRoom();
	}

	/// <summary>
	/// Both leaving the room and losing the connection end here, loading "MainMenu" with the
	/// message queue paused.
	/// </summary>
	public virtual void LeftRoom()
	{
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel("MainMenu");
	}

	/// <summary>
	/// A fallback after map changes: if still connected seven seconds later, it sets codeID to 1
	/// and disconnects. It only fires while this object still exists, since Unity stops the
	/// coroutines of destroyed objects.
	/// </summary>
	public virtual IEnumerator ForcedExitGame()
	{
		yield return new WaitForSeconds(7f);
		if (PhotonNetwork.connected)
		{
			AU_ConnectionManager.codeID = 1;
			PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
			PhotonNetwork.Disconnect();
		}
	}
}
