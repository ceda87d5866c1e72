/*
 * Runs the pre-game lobby. It identifies the player through a web request, connects to Photon, and
 * lets the player browse, create or join rooms, view statistics and manage a friends list. The
 * integer menu selects which screen OnGUI draws each frame. FadeGUI switches screens and fades
 * them in, while refreshWindow disables input and shows a spinning loading icon. Web calls run as
 * coroutines that build a URL from an inspector-set prefix, the escaped player name and an Md5.Sum
 * value, then pick a screen or status line from the reply. Photon callbacks set or clear inGroup,
 * which hides the menus while a room request is pending, and a successful join loads the scene
 * named by the room's "n" property.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[System.Serializable]
public class AU_ConnectionManager : Photon.MonoBehaviour
{
	/// <summary>
	/// Screen selector read by OnGUI: 0 shows only the status line, 1 is the main menu, 2 the room
	/// list, 3 room creation, 4 region choice, 5 a bug report line, 9 statistics, 10 the friends
	/// list, 11 the banned notice and 12 the player-limit notice.
	/// </summary>
	int menu=0;
	string playerNME = string.Empty;
	string gameNME;

	public GUISkin conGUI;
	public Texture loadingTexture;

	/// <summary>
	/// Spinner settings: the icon is sizeLoading pixels square and turns loadingSpeed degrees per
	/// second while refreshWindow is set. For example, at 60 fps it advances about 16.7 degrees per
	/// frame.
	/// </summary>
	float sizeLoading = 30.0f;
	float loadingTimer;
	float loadingSpeed = 1000f;
	/// <summary>
	/// lerpGUI is the time in seconds for fadeGUI to climb by 1. fadeGUI is used directly as the
	/// GUI alpha, so a screen is fully opaque 0.3 s after FadeGUI starts.
	/// </summary>
	float lerpGUI = 0.3f;
	float fadeGUI = 2f;
	public AudioClip clickSound, clickCreateSound, backSound, warningSound;
	/// <summary>
	/// inGroup is true from the moment a create or join request is sent until a Photon callback
	/// clears it. While it is set, Update keeps the menus invisible and disabled.
	/// </summary>
	private bool inGroup = false;
	private bool inGame = false;
	/// <summary>
	/// While refreshWindow is true, OnGUI disables all controls and draws the loading spinner.
	/// Coroutines and Photon callbacks clear it when their work finishes.
	/// </summary>
	public bool refreshWindow;

	public RoomInfo[] roomList;
	private bool showRoomList=false;
	Vector2 roomScroll = Vector2.zero;

	/// <summary>
	/// Each public array holds the choices for one room setting, and the int beside it is the
	/// selected index. The starting index must exist in the inspector array, so maxPlayers needs at
	/// least 9 entries, durationTime at least 4 and killsToWin at least 2.
	/// </summary>
	public int[] maxPlayers; int maxPlyInt=8;
	public int[] durationTime; int durationTimeInt=3;
	public string[] mapList; int gameMapInt=0;
	public string[] mapListTDM; int gameMapIntTDM=0;
	public string[] gameMode; int gameModeInt = 0;
	public int[] killsToWin; int gameKillsToWinInt=1;
	public string[] maxPing; int gamePingInt = 0;
	string descriptionStr;
	string warningInfo=string.Empty;
	string passwordStr=string.Empty;
	string roomPassword=string.Empty;
	bool enablePass = false;
	bool characterCheck = false;
	bool hidePassword = false;
	/// <summary>
	/// Compared with the version string returned by the startup request, and appended to abols to
	/// form the Photon game version. Clients only see rooms made with the same version string.
	/// </summary>
	string versionNumber="0.94";
	string serverWarn = string.Empty;
	/// <summary>
	/// Filled by GetStatistics from index 1 upward. Slots 1 to 8 are shown as user, score, kills,
	/// deaths, headshots, rounds, killstreak and wins, in the order ShowStatistics reads them.
	/// </summary>
	string[] userInfo = new string[9];

	/// <summary>
	/// These statics are kept across scene loads and read in Start to pick the first screen. bugIS
	/// indexes bugReport for screen 5, and codeID indexes showInfo for the status line.
	/// </summary>
	[NonSerialized]
    public static bool isGuest = false;
    [NonSerialized]
    public static bool isAdmin = false;
    [NonSerialized]
    public static bool isBANNED = false;
    [NonSerialized]
    public static bool isOUT = false;
	[NonSerialized]
    public static int bugIS = 0;
	public string[] bugReport;
	[NonSerialized]
	public static int codeID = 0;
	public string[] showInfo;

	/// <summary>
	/// Two-way toggles stored as room properties. The index into each array is what the create
	/// screen cycles through.
	/// </summary>
	string[] gamePublicIT= new string[]{"ON","OFF"};
	int gamePublicInt = 0;

	string[] gameReconIT= new string[]{"OFF", "ON"};
	int gameReconInt = 0;

	/// <summary>
	/// Friends-list state: FLArray holds the names, capped at FLMax by the ADD button. onlineFL and
	/// showRoom cache the online flag and room name from the most recent Photon friend update,
	/// keyed by name.
	/// </summary>
	int FLMax = 10;
	string friendName = string.Empty;
	Vector2 scrollPos;
	List<string> FLArray = new List<string>();
	Dictionary<string, bool> onlineFL = new Dictionary<string, bool>();
	Dictionary<string,string> showRoom = new Dictionary<string, string>();
	public Texture play;
	Texture refresh;
	/// <summary>
	/// Set when a room join starts from the friends list, so a failed join returns to that screen
	/// instead of the room list.
	/// </summary>
	bool connectFL = false;

	/// <summary>
	/// Inspector strings used in pairs by the web coroutines. In each pair, one string is the URL
	/// prefix and the other is hashed with the player name for the hashs parameter: aaa/aab,
	/// uss/uus, cci/ccb, eeu/eek, ffa/ffk and ffb/ffc. app and abols feed Photon connection calls.
	/// </summary>
	[SerializeField]
	string uss;
	[SerializeField]
	string uus;
	[SerializeField]
	string aaa;
	[SerializeField]
	string aab;
	[SerializeField]
	string cci;
	[SerializeField]
	string ccb;
	[SerializeField]
	string eeu;
	[SerializeField]
	string eek;
	[SerializeField]
	string ffa;
	[SerializeField]
	string ffk;
	[SerializeField]
	string ffb;
	[SerializeField]
	string ffc;
	[SerializeField]
	string app;
	[SerializeField]
	string abols;

	/// <summary>
	/// Holds up to three comma-separated fields of the startup reply: the name, a role code and a
	/// version string.
	/// </summary>
	string[] userGetInfo = new string[3];
	public Texture bg;
	public Material mat;
	public string rezultaats;

	// Use this for initialization
	void Awake () 
	{
		// Keeping the application running while unfocused keeps the Photon connection and web
		// coroutines going when the window loses focus. The cursor is freed so the menu can be
		// clicked.
		Application.runInBackground = true;
		Application.targetFrameRate = 120;
		Screen.lockCursor = false;
		refreshWindow = false;
		connectFL = false;
		menu = 0;
	}

	/// <summary>
	/// The message queue is switched back on here because OnJoinedRoom turns it off before a scene
	/// load. Start then chooses the first screen in priority order: banned notice, bug report, or
	/// normal flow. The normal flow reuses an existing Photon name, or fetches one through Vaards
	/// when the name is empty.
	/// </summary>
	void Start () 
	{
		PhotonNetwork.isMessageQueueRunning = true;
		//if something went wrong with game or server is busy show log
		if (isBANNED) 
			StartCoroutine(FadeGUI(11));
		else if (bugIS > 0) 
		{
			playerNME = PhotonNetwork.playerName;
			StartCoroutine(ErrorLog(bugIS));
			StartCoroutine(FadeGUI(5));
		}
		else 
		{
			// A nonzero codeID shows one showInfo message once, then is reset so a later load of
			// this scene does not repeat it.
			if (codeID > 0) { descriptionStr = showInfo[codeID]; codeID = 0; }
			if (PhotonNetwork.playerName != string.Empty) 
			{
				playerNME = PhotonNetwork.playerName;
				StartCoroutine(FadeGUI(1));
				if (!PhotonNetwork.connected)
					PhotonNetwork.ConnectUsingSettings(abols + versionNumber);
			} 
			else StartCoroutine(Vaards());
		}
	}

	/// <summary>
	/// Reports the error code to the server for the current player. The request result is not
	/// inspected.
	/// </summary>
	IEnumerator ErrorLog(int inputId)
	{
		string hash = Md5.Sum(playerNME + eek);
		string URL = eeu + "&user=" + WWW.EscapeURL(playerNME) + "&error=" + inputId + "&fir=" + SplashScreen.firstParam + "&hashs=" + hash;
		WWW sendlog = new WWW(URL);
		yield return sendlog;
	}

	/// <summary>
	/// Startup identification request. Its trimmed reply must be 5 to 30 characters and is split on
	/// commas into name, role code and version. Any failure leaves the player on screen 0 with a
	/// message. Otherwise guests go to region selection and named players are given a Photon name
	/// and registered through Pievienojam.
	/// </summary>
	IEnumerator Vaards()
	{
		string hash = Md5.Sum(aab);

		string URL = aaa + "&hashs=" + hash;

		WWW startupread = new WWW(URL);
		yield return startupread;

		if (startupread.error == null)
		{
			string response = (startupread.text).Trim();
			// Replies shorter than 5 or longer than 30 characters are treated as invalid without
			// parsing.
			if (response.Length > 30 || response.Length < 5)
			{
				StartCoroutine(FadeGUI(0));
				descriptionStr = "Something went wrong...";
			}
			else
			{
				string[] parts = response.Split(new char[] { ',' });
				for (int i = 0; i < parts.Length; i++)
					userGetInfo[i] = parts[i];

				// A name must be 3 to 16 characters long. The reply "Anonymous" becomes a random
				// guest name; Random.Range with int bounds excludes the upper bound, so the guest
				// number runs from 10 to 998.
				if (userGetInfo[0].Length >= 3 && userGetInfo[0].Length <= 16)
				{
					if (userGetInfo[0] == "Anonymous")
					{
						playerNME = "Guest(" + UnityEngine.Random.Range(10,999) + ")";
						isGuest=true;
					} else playerNME = userGetInfo[0];
				} else 
				{
					StartCoroutine(FadeGUI(0));
					descriptionStr = "Something went wrong...";
					yield break;
				}

				// Only the role codes "1", "10" and "12" grant admin.
				if (userGetInfo[1] == "1" || userGetInfo[1] == "10" || userGetInfo[1] == "12") 
					isAdmin = true;
			    // A version mismatch stops the flow on screen 0 with a new-version message, so an
			    // outdated client never reaches the menus.
			    if (userGetInfo[2] != versionNumber)
			    {
					descriptionStr = "New version available on ellalin.example/game/";
					StartCoroutine(FadeGUI(0));
					yield break;
				}

				// Guests pick a region by hand on screen 4. Named players reconnect with default
				// settings, and reach the main menu after Pievienojam succeeds.
				if (isGuest) StartCoroutine(FadeGUI(4));
				else 
				{
					SetNameForFriends();
					StartCoroutine(Pievienojam());
				}
			}
		}
		else 
		{
			StartCoroutine(FadeGUI(0));
			descriptionStr = "Check your internet connection and reload game";
			yield break;
		}
	}

	/// <summary>
	/// Registers a named player with the server, passing the name and both SplashScreen parameters.
	/// Success opens the main menu; a failed request shows an error on screen 0. Guests skip the
	/// request entirely.
	/// </summary>
	IEnumerator Pievienojam()
	{
		if (!isGuest)
		{
			string hash;

			hash = Md5.Sum(playerNME + uus);
			string URL = uss + "&names=" + WWW.EscapeURL(playerNME) + "&fir=" + SplashScreen.firstParam + "&sec=" + SplashScreen.secondParam + "&hashs=" + hash;
			WWW startupread = new WWW(URL);
			yield return startupread;
		
			if (startupread.error == null)
				StartCoroutine(FadeGUI(1));
			else 
			{
				descriptionStr = "Something went wrong...";
				StartCoroutine(FadeGUI(0));
			}
		}
	}

	/// <summary>
	/// Loads the player's statistics into userInfo. The reply "Nope" switches to bug report screen
	/// 5 with entry 2. A failed request shows an error on screen 0. The WWW object is disposed on
	/// every exit path.
	/// </summary>
	IEnumerator GetStatistics()
	{
		string hash = Md5.Sum(playerNME + ccb);
		string URL = cci + "&names=" + WWW.EscapeURL(playerNME) + "&hashs=" + hash;

		WWW getstats = new WWW(URL);
		yield return getstats;

		if (getstats.error == null)
		{
			string showanswer = (getstats.text).Trim();
			if (showanswer == "Nope")
			{
				bugIS = 2;
				StartCoroutine(FadeGUI(5));
				getstats.Dispose();
				yield break;
			}
			string[] parts = showanswer.Split(new char[] { ',' });
			// Reply field 0 is skipped and fields 1 onward fill the matching userInfo slots.
			// ShowStatistics draws nothing until slots 3 and 4 are filled.
			for (int i = 1; i < parts.Length; i++)
				userInfo[i] = parts[i];
		}
		else
		{
			StartCoroutine(FadeGUI(0));
			descriptionStr = "Failed to retrieve info about statistics.";
			getstats.Dispose();
			yield break;
		}

		refreshWindow = false;
		getstats.Dispose();
	}

	/// <summary>
	/// Photon calls this when the player limit is reached, switching to the try-later notice on
	/// screen 12.
	/// </summary>
	void OnPhotonMaxCccuReached() { menu = 12; }

	/// <summary>
	/// Advances the spinner angle. While a room request is pending, it forces the menus to alpha 0
	/// and disabled every frame, so any fade coroutine cannot make them visible again.
	/// </summary>
	void Update () 
	{
		if (refreshWindow) loadingTimer += loadingSpeed * Time.deltaTime;

		if (inGroup)
		{
			fadeGUI = 0;
			refreshWindow = true;
		}
		
		// On the friends screen, the online status is re-queried once PUN's FriendsListAge,
		// measured in milliseconds, reaches 2500, giving a refresh about every 2.5 seconds.
		if (menu == 10 && FLArray.Count > 0 && !inGroup && PhotonNetwork.FriendsListAge >= 2500)
			PhotonNetwork.FindFriends(FLArray.ToArray());
		
	}

	/// <summary>
	/// Switches to screen inser and fades it in. fadeGUI rises by deltaTime/lerpGUI each frame
	/// until it reaches 2, which takes about 0.6 s. The first 0.3 s brings alpha to 1, and input
	/// stays disabled for the whole loop.
	/// </summary>
	IEnumerator FadeGUI(int inser)
	{
		fadeGUI = 0;
		menu = inser;
		refreshWindow = true;
		while (fadeGUI < 2)
		{
			fadeGUI+= ((Time.deltaTime / lerpGUI) * 1);
			yield return null;
		}

		refreshWindow=false;
	}
	
	/// <summary>
	/// Immediate-mode GUI drawn every GUI event. It paints the background, the online count and the
	/// guest link, then the screen chosen by menu at alpha fadeGUI, and finally the spinner on top
	/// when refreshWindow is set.
	/// </summary>
	void OnGUI()
	{
		GUI.skin = conGUI;
		Graphics.DrawTexture(new Rect (0, 0, Screen.width, Screen.height), bg, mat);
		// The online counter is hidden on the region, banned and player-limit screens and while a
		// room request is pending.
		if (menu != 12 && !inGroup && menu != 11 && menu != 4) GUI.Label(new Rect(8, 6, 240, 30), "Players online: " + PhotonNetwork.countOfPlayers, conGUI.customStyles[9]);
		if (isGuest) if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height - 30, 150, 30), "<color=green><size=18>www.ellalin.example</size></color>", conGUI.customStyles[9])) 
				Application.OpenURL("http://ellalin.example/game/index.php");
		// GUI.enabled applies to everything drawn after it, so the background and online counter
		// above remain unaffected.
		if (refreshWindow) GUI.enabled = false;
		else GUI.enabled = true;

		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, fadeGUI);
		if (menu == 0)
		{
			if (descriptionStr != string.Empty) GUI.Label(new Rect(8, 25, 500, 30), descriptionStr, conGUI.customStyles[9]);
		}
		else if (menu == 1) 
		{
			if (descriptionStr != string.Empty) GUI.Label(new Rect(8, 25, 500, 30), descriptionStr, conGUI.customStyles[9]);
			MainMenu();
		}
		else if(menu == 2) 
		{
			if (descriptionStr != string.Empty) GUI.Label(new Rect(8, 25, 500, 30), descriptionStr, conGUI.customStyles[9]);
			if (!inGroup) ServerList();
		}
		else if (menu == 3) 
		{
			if (!inGroup) CreateServer();
		}
		else if (menu == 4) ChooseRegion();
		else if (menu == 5) GUI.Label(new Rect(8, 25, 500, 30), bugReport[bugIS], conGUI.customStyles[9]);
		else if (menu == 9) ShowStatistics();
		else if (menu == 10) 
		{
			if (descriptionStr != string.Empty) GUI.Label(new Rect(8, 25, 500, 30), descriptionStr, conGUI.customStyles[9]);
			if (!inGroup) FriendListWindow();
		}
		else if (menu == 11)  GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 15, 200, 30), " <b><size=22> You are banned! </size></b>");
		else if (menu == 12)  GUI.Label(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 30, 400, 60), " <b><size=16>Maximum number of players has been reached! \n     You can try again later (after 5-10 minutes). </size></b>");

		if (refreshWindow) LoadingEffect();
	}

	/// <summary>
	/// Region picker shown to guests and after Change Region. Each button connects straight to that
	/// region's Photon master server on port 5055, with app as the application id and the same game
	/// version string, then opens the main menu.
	/// </summary>
	void ChooseRegion()
	{
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 130, Screen.height / 2 - 140, 260, 280), string.Empty, "Window");
		GUILayout.BeginVertical();
		GUILayout.Space(10);
		GUILayout.Label("<b><size=14>       Choose nearest region  </size></b>");
		GUILayout.Space(13);
		if (GUILayout.Button("<b><color=#C8C8C8>EU (Amsterdam)</color></b>", GUILayout.Width(240), GUILayout.Height(40)))
		{
			PhotonNetwork.ConnectToMaster("app-eu.exitgamescloud.com", 5055, app, abols + versionNumber);
			PlayAudioClip(clickSound, transform.position, 1);
			StartCoroutine(FadeGUI(1));
		}
		GUILayout.Space(5);
		if (GUILayout.Button("<b><color=#C8C8C8>US (East Coast)</color></b>", GUILayout.Width(240), GUILayout.Height(40)))
		{
			PhotonNetwork.ConnectToMaster("app-us.exitgamescloud.com", 5055, app, abols + versionNumber);
			PlayAudioClip(clickSound, transform.position, 1);
			StartCoroutine(FadeGUI(1));
		}
		GUILayout.Space(5);
		if (GUILayout.Button("<b><color=#C8C8C8>Asia (Singapore)</color></b>", GUILayout.Width(240), GUILayout.Height(40)))
		{
			PhotonNetwork.ConnectToMaster("app-asia.exitgamescloud.com", 5055, app, abols + versionNumber);	
			PlayAudioClip(clickSound, transform.position, 1);
			StartCoroutine(FadeGUI(1));
		}
		GUILayout.Space(5);
		if (GUILayout.Button("<b><color=#C8C8C8>Japan (Tokyo)</color></b>", GUILayout.Width(240), GUILayout.Height(40)))
		{
			PhotonNetwork.ConnectToMaster("app-jp.exitgamescloud.com", 5055, app, abols + versionNumber);
			PlayAudioClip(clickSound, transform.position, 1);
			StartCoroutine(FadeGUI(1));
		}
		GUILayout.Space(5);
		if (GUILayout.Button("<b><color=#C8C8C8>Australia (Melbourne)</color></b>", GUILayout.Width(240), GUILayout.Height(40)))
		{
			PhotonNetwork.ConnectToMaster("app-au.exitgamescloud.com", 5055, app, abols + versionNumber);
			PlayAudioClip(clickSound, transform.position, 1);
			StartCoroutine(FadeGUI(1));
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Reconnects so the new name is used from the start of the session: an open connection is
	/// dropped, both name properties are set, and the default settings connection is opened again.
	/// Clearing isGuest here means only named players reach this path.
	/// </summary>
	void SetNameForFriends()
	{
		if (PhotonNetwork.connected) PhotonNetwork.Disconnect();

		PhotonNetwork.playerName = playerNME;
		PhotonNetwork.player.name = playerNME;
		isGuest = false;
		PhotonNetwork.ConnectUsingSettings(abols + versionNumber);
	}

	/// <summary>
	/// Waits one second with the spinner shown before reading Photon's cached room list, giving the
	/// lobby time to deliver it. showRoomList stays false until then, so ServerList draws no rows
	/// during the wait.
	/// </summary>
	IEnumerator RefreshingList()
	{
		descriptionStr = string.Empty;
		refreshWindow = true;
		yield return new WaitForSeconds(1);

		roomList = PhotonNetwork.GetRoomList();
		refreshWindow = false;
		showRoomList = true;
	}

	/// <summary>
	/// Main menu buttons anchored to the lower-left corner. Each one plays a click and fades to its
	/// screen. Statistics and Friend List are hidden from guests, and Change Region disconnects
	/// first so ChooseRegion can connect elsewhere.
	/// </summary>
	void MainMenu()
	{
		GUILayout.BeginArea(new Rect(10, Screen.height - 286, 210, 275));
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("<b>Find Game</b>", conGUI.customStyles[1], GUILayout.Width(200), GUILayout.Height(40)))
		{
			roomScroll.y = 0; 
			StartCoroutine(FadeGUI(2));
			PlayAudioClip(clickSound, transform.position, 1);
			StartCoroutine(RefreshingList());
		}
		GUILayout.Space(5);
		if (GUILayout.Button("<b>Create Game</b>", conGUI.customStyles[1], GUILayout.Width(200), GUILayout.Height(40)))
		{
			// A fresh default room name with a random number from 10 to 998 is made each time the
			// create screen opens.
			gameNME = "ellalin (" + UnityEngine.Random.Range(10,999) + ")"; 
			StartCoroutine(FadeGUI(3));
			PlayAudioClip(clickSound, transform.position, 1);
			descriptionStr = string.Empty;
		}
		GUILayout.Space(5);
		if (GUILayout.Button("<b>Change Region</b>", conGUI.customStyles[1], GUILayout.Width(200), GUILayout.Height(40)))
		{
			StartCoroutine(FadeGUI(4));
			PlayAudioClip(clickSound, transform.position, 1);
			descriptionStr = string.Empty;
			if (PhotonNetwork.connected) PhotonNetwork.Disconnect();
		}
		if (!isGuest)
		{
			GUILayout.Space(5);
			if (GUILayout.Button("<b>Statistics</b>", conGUI.customStyles[1], GUILayout.Width(200), GUILayout.Height(40)))
			{
				StartCoroutine(FadeGUI(9));
				PlayAudioClip(clickSound, transform.position, 1);
				descriptionStr = string.Empty;
				StartCoroutine(GetStatistics());
				refreshWindow = true;
			}
		
			GUILayout.Space(5);
			if (GUILayout.Button("<b>Friend List</b>", conGUI.customStyles[1], GUILayout.Width(200), GUILayout.Height(40)))
			{
				friendName = string.Empty;
				scrollPos.y = 0;
				// Friends are fetched from the server only while the local list is empty;
				// otherwise the cached names are reused and Update refreshes their status.
				if (FLArray.Count <= 0) StartCoroutine(GetFriends());
				refreshWindow = true;
				StartCoroutine(FadeGUI(10));
				PlayAudioClip(clickSound, transform.position, 1);
				descriptionStr = string.Empty;
			}
		}
		GUILayout.EndArea();
	}

	/// <summary>
	/// Room creation form. These edits change the shared skin's label, text field and box styles,
	/// so they stay in effect for later screens drawn with the same skin. Each setting is a row
	/// with &lt;&lt; and &gt;&gt; buttons that step an index and wrap around. For example, with 3
	/// game modes, &gt;&gt; from index 2 returns to 0 and &lt;&lt; from 0 goes to 2.
	/// </summary>
	void CreateServer()
	{
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.skin.label.fontStyle = FontStyle.Bold;
		GUI.skin.label.contentOffset = new Vector2(10, GUI.skin.label.contentOffset.y);
		GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		GUI.skin.textField.fontStyle = FontStyle.Bold;
		GUI.skin.textField.contentOffset = new Vector2(5, GUI.skin.textField.contentOffset.y);
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 210, Screen.height / 2 - 204, 420, 408), string.Empty, "Window");
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.skin.box.fontStyle = FontStyle.Bold;
		GUILayout.Space(5);
		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Game Name  ", GUILayout.Width(130), GUILayout.Height(30));
		GUILayout.Space(5);
		// The name field accepts at most 17 characters, and Create Game below requires at least 3.
		gameNME = GUILayout.TextField(gameNME, 17, GUILayout.Height(30));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Game Mode  ", GUILayout.Width(130), GUILayout.Height(30));
		GUILayout.Space(9);
		if (GUILayout.Button("<b><<</b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (gameModeInt < gameMode.Length)
			{
				gameModeInt--;
				if (gameModeInt < 0) gameModeInt=(gameMode.Length-1);
			}
		}
		GUILayout.Space(5);
		GUILayout.Box(gameMode[gameModeInt], conGUI.customStyles[7], GUILayout.Width(155), GUILayout.Height(30));
		GUILayout.Space(5);
		if (GUILayout.Button("<b>>></b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (gameModeInt < gameMode.Length)
			{
				gameModeInt++;
				if (gameModeInt > gameMode.Length-1) gameModeInt = 0;
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Choose Map  ", GUILayout.Width(130), GUILayout.Height(30));
		GUILayout.Space(9);
		// Mode index 0 uses mapList with a round duration. Every other mode uses mapListTDM with a
		// kill target, each with its own saved index.
		if (gameModeInt == 0)
		{
			if (GUILayout.Button("<b><<</b>", GUILayout.Width(40), GUILayout.Height(30)))
			{
				PlayAudioClip(clickCreateSound, transform.position, 0.1f);
				if (gameMapInt < mapList.Length)
				{
					gameMapInt--;
					if (gameMapInt < 0) gameMapInt=(mapList.Length-1);
				}
			}
			GUILayout.Space(5);
			GUILayout.Box(mapList[gameMapInt], conGUI.customStyles[7], GUILayout.Width(155), GUILayout.Height(30));
			GUILayout.Space(5);
			if (GUILayout.Button("<b>>></b>", GUILayout.Width(40), GUILayout.Height(30)))
			{
				PlayAudioClip(clickCreateSound, transform.position, 0.1f);
				if (gameMapInt < mapList.Length)
				{
					gameMapInt++;
					if (gameMapInt > mapList.Length-1) gameMapInt = 0;
				}
			}
		}
		else
		{
			if (GUILayout.Button("<b><<</b>", GUILayout.Width(40), GUILayout.Height(30)))
			{
				PlayAudioClip(clickCreateSound, transform.position, 0.1f);
				if (gameMapIntTDM < mapListTDM.Length)
				{
					gameMapIntTDM--;
					if (gameMapIntTDM < 0) gameMapIntTDM=(mapListTDM.Length-1);
				}
			}
			GUILayout.Space(5);
			GUILayout.Box(mapListTDM[gameMapIntTDM], conGUI.customStyles[7], GUILayout.Width(155), GUILayout.Height(30));
			GUILayout.Space(5);
			if (GUILayout.Button("<b>>></b>", GUILayout.Width(40), GUILayout.Height(30)))
			{
				PlayAudioClip(clickCreateSound, transform.position, 0.1f);
				if (gameMapIntTDM < mapListTDM.Length)
				{
					gameMapIntTDM++;
					if (gameMapIntTDM > mapListTDM.Length-1) gameMapIntTDM = 0;
				}
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		if (gameModeInt == 0)
		{
			GUILayout.Label("Round Duration  ", GUILayout.Width(130), GUILayout.Height(30));
			GUILayout.Space(9);
			if (GUILayout.Button("<b><<</b>", GUILayout.Width(40), GUILayout.Height(30)))
			{
				PlayAudioClip(clickCreateSound, transform.position, 0.1f);
				if (durationTimeInt <durationTime.Length)
				{
					durationTimeInt--;
					if (durationTimeInt < 0) durationTimeInt=(durationTime.Length-1);
				}
			}
			GUILayout.Space(5);
			GUILayout.Box(durationTime[durationTimeInt]+" min", conGUI.customStyles[7], GUILayout.Width(155), GUILayout.Height(30));
			GUILayout.Space(5);
			if (GUILayout.Button("<b>>></b>", GUILayout.Width(40), GUILayout.Height(30)))
			{
				PlayAudioClip(clickCreateSound, transform.position, 0.1f);
				if (durationTimeInt < durationTime.Length)
				{
					durationTimeInt++;
					if (durationTimeInt > durationTime.Length-1) durationTimeInt = 0;
				}
			}
		}
		else
		{
			GUILayout.Label("Kills To Win  ", GUILayout.Width(130), GUILayout.Height(30));
			GUILayout.Space(9);
			if (GUILayout.Button("<b><<</b>", GUILayout.Width(40), GUILayout.Height(30)))
			{
				PlayAudioClip(clickCreateSound, transform.position, 0.1f);
				if (gameKillsToWinInt <killsToWin.Length)
				{
					gameKillsToWinInt--;
					if (gameKillsToWinInt < 0) gameKillsToWinInt=(killsToWin.Length-1);
				}
			}
			GUILayout.Space(5);
			GUILayout.Box(killsToWin[gameKillsToWinInt]+" Kills", conGUI.customStyles[7], GUILayout.Width(155), GUILayout.Height(30));
			GUILayout.Space(5);
			if (GUILayout.Button("<b>>></b>", GUILayout.Width(40), GUILayout.Height(30)))
			{
				PlayAudioClip(clickCreateSound, transform.position, 0.1f);
				if (gameKillsToWinInt < killsToWin.Length)
				{
					gameKillsToWinInt++;
					if (gameKillsToWinInt > killsToWin.Length-1) gameKillsToWinInt = 0;
				}
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Max Players  ", GUILayout.Width(130), GUILayout.Height(30));
		GUILayout.Space(9);
		if (GUILayout.Button("<b><<</b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (maxPlyInt < maxPlayers.Length)
			{
				maxPlyInt--;
				if (maxPlyInt < 0) maxPlyInt=(maxPlayers.Length-1);
			}
		}
		GUILayout.Space(5);
		GUILayout.Box(maxPlayers[maxPlyInt].ToString(), conGUI.customStyles[7], GUILayout.Width(155), GUILayout.Height(30));
		GUILayout.Space(5);
		if (GUILayout.Button("<b>>></b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (maxPlyInt < maxPlayers.Length)
			{
				maxPlyInt++;
				if (maxPlyInt > maxPlayers.Length-1) maxPlyInt = 0;
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Map Rotation  ", GUILayout.Width(130), GUILayout.Height(30));
		GUILayout.Space(9);
		if (GUILayout.Button("<b><<</b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (gamePublicInt <gamePublicIT.Length)
			{
				gamePublicInt--;
				if (gamePublicInt < 0) gamePublicInt=(gamePublicIT.Length-1);
			}
		}
		GUILayout.Space(5);
		GUILayout.Box(gamePublicIT[gamePublicInt], conGUI.customStyles[7], GUILayout.Width(155), GUILayout.Height(30));
		GUILayout.Space(5);
		if (GUILayout.Button("<b>>></b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (gamePublicInt < gamePublicIT.Length)
			{
				gamePublicInt++;
				if (gamePublicInt > gamePublicIT.Length-1) gamePublicInt = 0;
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Recon Only ", GUILayout.Width(130), GUILayout.Height(30));
		GUILayout.Space(9);
		if (GUILayout.Button("<b><<</b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (gameReconInt <gameReconIT.Length)
			{
				gameReconInt--;
				if (gameReconInt < 0) gameReconInt=(gameReconIT.Length-1);
			}
		}
		GUILayout.Space(5);
		GUILayout.Box(gameReconIT[gameReconInt], conGUI.customStyles[7], GUILayout.Width(155), GUILayout.Height(30));
		GUILayout.Space(5);
		if (GUILayout.Button("<b>>></b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (gameReconInt < gameReconIT.Length)
			{
				gameReconInt++;
				if (gameReconInt > gameReconIT.Length-1) gameReconInt = 0;
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Max Latency  ", GUILayout.Width(130), GUILayout.Height(30));
		GUILayout.Space(9);
		if (GUILayout.Button("<b><<</b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (gamePingInt < maxPing.Length)
			{
				gamePingInt--;
				if (gamePingInt < 0) gamePingInt=(maxPing.Length-1);
			}
		}
		GUILayout.Space(5);
		GUILayout.Box(maxPing[gamePingInt], conGUI.customStyles[7], GUILayout.Width(155), GUILayout.Height(30));
		GUILayout.Space(5);
		if (GUILayout.Button("<b>>></b>", GUILayout.Width(40), GUILayout.Height(30)))
		{
			PlayAudioClip(clickCreateSound, transform.position, 0.1f);
			if (gamePingInt < maxPing.Length)
			{
				gamePingInt++;
				if (gamePingInt > maxPing.Length-1) gamePingInt = 0;
			}
		}
		GUILayout.EndHorizontal();

		GUI.backgroundColor = Color.white;
		GUILayout.Space(1);
		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		if (GUILayout.Button("<b>Back</b>", GUILayout.Width(135), GUILayout.Height(40)))
		{
			PlayAudioClip(backSound, transform.position, 1);
			showRoomList = false;
			StartCoroutine(FadeGUI(1));
		}
		GUILayout.Space(4);
		if (GUILayout.Button("<b><size=14>Create Game</size></b>", GUILayout.Width(253), GUILayout.Height(40)))
		{
			PlayAudioClip(clickSound, transform.position, 1);
			// The room is published with the chosen settings as custom properties. "r" is the
			// duration in seconds, for example 3 minutes gives 180, and is set only for mode 0;
			// "k", the kill target, is set only for other modes. Only "n", "p" and "g" are exposed
			// to the lobby, which are exactly the keys ServerList reads from each listed room.
			if (gameNME != string.Empty && gameNME.Length >= 3)
			{
				PhotonNetwork.playerName = playerNME;
				RoomOptions rOptions = new RoomOptions();
				rOptions.isOpen = true;
				rOptions.isVisible = true;
				rOptions.maxPlayers = maxPlayers[maxPlyInt];
				rOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
				if (gameModeInt == 0)
				{
					rOptions.customRoomProperties.Add("r", durationTime[durationTimeInt]*60);
					rOptions.customRoomProperties.Add("n", mapList[gameMapInt]);
				}
				else 
				{
					rOptions.customRoomProperties.Add("k", killsToWin[gameKillsToWinInt]);
					rOptions.customRoomProperties.Add("n", mapListTDM[gameMapIntTDM]);
				}
				rOptions.customRoomProperties.Add("p", maxPing[gamePingInt]);
				rOptions.customRoomProperties.Add("m", gamePublicIT[gamePublicInt]);
				rOptions.customRoomProperties.Add("l", "false");
				rOptions.customRoomProperties.Add("g", gameMode[gameModeInt]);
				rOptions.customRoomProperties.Add("ro",gameReconIT[gameReconInt]); // recon mode
				
				rOptions.customRoomPropertiesForLobby = new String[] {"n","p","g"};
				PhotonNetwork.CreateRoom(gameNME, rOptions, null);
				// Marks a request as pending so Update hides the form. OnJoinedRoom moves on to
				// the map, and OnPhotonCreateRoomFailed brings the form back.
				inGroup = true;
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Room browser. Refresh re-runs RefreshingList, and each room row has a Join button plus its
	/// name, map, mode, player count and ping limit. The scroll content is 1000 pixels plus 30 per
	/// room, so 5 rooms give 1150.
	/// </summary>
	void ServerList()
	{
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 400, Screen.height / 2 - 187, 800, 375), string.Empty, "Window");
		GUILayout.BeginArea(new Rect(0, 0, 800, 45), string.Empty, "Box");
		if (GUI.Button(new Rect(5, 5, 130, 35), "Refresh", conGUI.customStyles[5]))
		{
			PlayAudioClip(clickSound, transform.position, 1);
			StartCoroutine(RefreshingList());
		}
		GUI.skin.label.fontStyle = FontStyle.Bold;
		GUI.color = new Color(1, 1, 1, 0.7f);
		GUI.Label(new Rect(140, 10, 660, 30), "Host Name                         Map Name                      Game Mode                Players             Max Ping");
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(10, 55, 780, 310), string.Empty, conGUI.customStyles[7]);
		int listHeight = 0;
		if (roomList != null) listHeight = roomList.Length * 30;
		roomScroll = GUI.BeginScrollView(new Rect(0, 0, 780, 310), roomScroll, new Rect(0, 0, 220, 1000 + listHeight), false, true);
		GUI.skin.box.alignment = TextAnchor.MiddleLeft;
		GUI.color = Color.white;
		if (showRoomList && !refreshWindow)
		{
			foreach (RoomInfo room in roomList)
			{
				GUILayout.BeginHorizontal(conGUI.customStyles[8], GUILayout.Width(760));
				if (GUILayout.Button("<b>Join Game</b>", GUILayout.Width(125), GUILayout.Height(29)))
				{
					// A full room only plays the warning sound. Any other room is joined, and the
					// menu hides until a join callback arrives.
					if (room.playerCount != room.maxPlayers)
					{
						PhotonNetwork.playerName = playerNME;
						PhotonNetwork.JoinRoom(room.name);
						inGroup = true;
						PlayAudioClip(clickSound, transform.position, 1);
					}
					else PlayAudioClip(warningSound, transform.position, 1);
				}
				GUILayout.Space(5);
				GUILayout.Box("  " + room.name, conGUI.customStyles[6], GUILayout.Width(172), GUILayout.Height(30));
				GUILayout.Box(room.customProperties["n"].ToString(), conGUI.customStyles[6], GUILayout.Width(155), GUILayout.Height(30));
				GUILayout.Box(room.customProperties["g"].ToString(), conGUI.customStyles[6], GUILayout.Width(137), GUILayout.Height(30));
				GUILayout.Box(room.playerCount + "/" + room.maxPlayers, conGUI.customStyles[6], GUILayout.Width(97), GUILayout.Height(30));
				GUILayout.Box(room.customProperties["p"].ToString(), conGUI.customStyles[6], GUILayout.Width(70), GUILayout.Height(30));
				GUILayout.EndHorizontal();
			}
			// The empty-list notice appears only after a refresh has finished and returned zero
			// rooms.
			if (roomList.Length == 0 && !refreshWindow) GUI.Label(new Rect(320, 140, 150, 30), "<b><color=#C0C0C0>No games found...</color></b>");
		}
		GUI.EndScrollView();
		GUILayout.EndArea();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(10, Screen.height - 45, 130, 35));
		if (GUILayout.Button("<b>Back</b>", conGUI.customStyles[1], GUILayout.Width(130), GUILayout.Height(35)))
		{
			PlayAudioClip(backSound, transform.position, 1);
			showRoomList = false;
			descriptionStr = string.Empty;
			StartCoroutine(FadeGUI(1));
		}
		GUILayout.EndArea();
	}

	/// <summary>
	/// Statistics screen. It draws nothing until GetStatistics has filled kills and deaths, then
	/// shows each userInfo field in its own row.
	/// </summary>
	void ShowStatistics()
	{
		if (userInfo[3] == null || userInfo[4] == null)
			return;

		GUILayout.BeginArea(new Rect(Screen.width / 2 - 210, Screen.height / 2 - 200, 420, 397), string.Empty, "Window");
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.skin.box.fontStyle = FontStyle.Bold;
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.skin.label.fontStyle = FontStyle.Bold;
		GUI.skin.label.contentOffset = new Vector2(10, GUI.skin.label.contentOffset.y);
		GUI.color = new Color(1, 1, 1, 0.7f);
		GUI.backgroundColor = new Color(0.5f, 0.5f, 0.5f, 1);

		GUILayout.Space(5);
		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("User:  ", GUILayout.Width(150), GUILayout.Height(30));
		GUILayout.Space(5);
		GUILayout.Box(userInfo[1], conGUI.customStyles[7], GUILayout.Height(30));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Score:  ", GUILayout.Width(150), GUILayout.Height(30));
		GUILayout.Space(5);
		GUILayout.Box(userInfo[2], conGUI.customStyles[7], GUILayout.Height(30));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Kills:  ", GUILayout.Width(150), GUILayout.Height(30));
		GUILayout.Space(5);
		GUILayout.Box(userInfo[3], conGUI.customStyles[7], GUILayout.Height(30));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Deaths:  ", GUILayout.Width(150), GUILayout.Height(30));
		GUILayout.Space(5);
		GUILayout.Box(userInfo[4], conGUI.customStyles[7], GUILayout.Height(30));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("KD Ratio:  ", GUILayout.Width(150), GUILayout.Height(30));
		GUILayout.Space(5);
		// The KD ratio is kills divided by deaths, with deaths raised to at least 1 so zero deaths
		// gives no division by zero. For example, 10 kills and 4 deaths show 2.50, and 7 kills and
		// 0 deaths show 7.00. Zero kills shows "0", and an empty kills field leaves the box blank.
		if (userInfo[3] != string.Empty)
		if (userInfo[3] != "0")
		{
			float KillsCount = float.Parse(userInfo[3]);
			float DeathsCount = System.Math.Max(1f, float.Parse(userInfo[4]));
			float resultCount = KillsCount/DeathsCount;
			GUILayout.Box(resultCount.ToString("F2"), conGUI.customStyles[7], GUILayout.Height(30));
		}
		else
		GUILayout.Box("0", conGUI.customStyles[7], GUILayout.Height(30));
		else GUILayout.Box(string.Empty, conGUI.customStyles[7], GUILayout.Height(30));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Headshots:  ", GUILayout.Width(150), GUILayout.Height(30));
		GUILayout.Space(5);
		GUILayout.Box(userInfo[5], conGUI.customStyles[7], GUILayout.Height(30));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Killstreak:  ", GUILayout.Width(150), GUILayout.Height(30));
		GUILayout.Space(5);
		GUILayout.Box(userInfo[7], conGUI.customStyles[7], GUILayout.Height(30));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Rounds:  ", GUILayout.Width(150), GUILayout.Height(30));
		GUILayout.Space(5);
		GUILayout.Box(userInfo[6], conGUI.customStyles[7], GUILayout.Height(30));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("Box", GUILayout.Width(400));
		GUILayout.Label("Wins:  ", GUILayout.Width(150), GUILayout.Height(30));
		GUILayout.Space(5);
		GUILayout.Box(userInfo[8], conGUI.customStyles[7], GUILayout.Height(30));
		GUILayout.EndHorizontal();

		GUILayout.EndArea();
		GUI.backgroundColor = Color.white;

		GUILayout.BeginArea(new Rect(10, Screen.height - 45, 130, 35));
		if (GUILayout.Button("<b>Back</b>", conGUI.customStyles[1], GUILayout.Width(130), GUILayout.Height(35)))
		{
			PlayAudioClip(backSound, transform.position, 1);
			StartCoroutine(FadeGUI(1));
		}
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Draws the loading icon at full alpha whatever the fade, turned by loadingTimer degrees
	/// modulo 360 around the point 45 px from the right and 35 px from the bottom. The rotation
	/// stays on the GUI matrix, so OnGUI draws it last.
	/// </summary>
	void LoadingEffect()
	{
		Vector2 loadingP = new Vector2(Screen.width - 45, Screen.height - 35);
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
		GUIUtility.RotateAroundPivot(loadingTimer % 360, loadingP);
		
		GUI.DrawTexture(new Rect(Screen.width - 45 - (sizeLoading/2), Screen.height - 35 - (sizeLoading/2), sizeLoading, sizeLoading), loadingTexture);
	}

	/// <summary>
	/// A fresh Photon connection clears any pending room request flag.
	/// </summary>
	void OnConnectedToPhoton() 
	{ 
		inGroup = false;
	}

	/// <summary>
	/// Pauses Photon's message queue before loading the map scene named by the room's "n" property,
	/// so no room messages are dispatched during the load. Start in this class turns the queue back
	/// on.
	/// </summary>
	void OnJoinedRoom() 
	{ 
		inGroup = true;
		refreshWindow = true;
		isOUT = false;
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel(PhotonNetwork.room.customProperties["n"].ToString());
	}

	/// <summary>
	/// A failed join returns to whichever screen started it, either the friends list or a refreshed
	/// room list, and shows a status note. connectFL is reset so the next join starts from the room
	/// list by default.
	/// </summary>
	void OnPhotonJoinRoomFailed()
	{ 
		inGroup = false;
		refreshWindow = false;
		PlayAudioClip(warningSound, transform.position, 1);
		if (connectFL) { StartCoroutine(FadeGUI(10)); }
		else 
		{
			roomList = PhotonNetwork.GetRoomList();
		   	StartCoroutine(FadeGUI(2));
		}
		connectFL = false;
		descriptionStr = "Note: Can't connect to this room. Room is full, or closed.";
	}

	/// <summary>
	/// Both failure callbacks only clear the pending and loading flags, so the screen that was open
	/// shows again and can be used.
	/// </summary>
	void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		inGroup = false;
		refreshWindow = false;
	}

	void OnPhotonCreateRoomFailed()
	{
		inGroup = false;
		refreshWindow = false;
    }

	IEnumerator SaveFriends() // save my friends
	{
		// The names are sent as one comma-separated parameter. After the reply, the spinner stays
		// for 1 s plus 0.1 s per friend, so 5 friends keep it for 1.5 s.
		string FLString = string.Join(",", FLArray.ToArray());
		string hash = Md5.Sum(playerNME + ffk);
		string URL = ffa + "&names=" + WWW.EscapeURL(playerNME) +"&hashs=" + hash + "&draugi=" + FLString;

		WWW savefriends = new WWW(URL);
		yield return savefriends;

		if (savefriends.error == null)
			descriptionStr = "Note: Friend list was successfully saved.";
		else descriptionStr = "Note: Something went wrong...";

		yield return new WaitForSeconds(1 + FLArray.Count * 0.1f);
		refreshWindow = false;
	}

	IEnumerator GetFriends() // retrieve my friends
	{
		// Replies of 3 to 599 characters are split on commas and appended to FLArray. Any other
		// reply, or a failed request, leaves the list unchanged before the status query.
		descriptionStr = "Note: Connecting...";
		string hash = Md5.Sum(playerNME + ffc);
		string URL = (ffb + "&names=" + WWW.EscapeURL(playerNME) +"&hashs=" + hash);
		
		WWW getfriends = new WWW(URL);
		yield return getfriends;

		if (getfriends.error == null)
		{
			string showanswer = (getfriends.text).Trim();
			if (showanswer.Length > 2 && showanswer.Length < 600 && !String.IsNullOrEmpty(showanswer))
				FLArray.AddRange((showanswer).Split(new char[] { ',' }));
			
		}
		GetFriendsList();
	}

	/// <summary>
	/// Asks Photon for the online status of every stored name; the answer arrives in
	/// OnUpdatedFriendList, which clears the spinner. With no names there is nothing to query, so
	/// the spinner is cleared here.
	/// </summary>
	void GetFriendsList()
	{
		if (FLArray.Count > 0)
			PhotonNetwork.FindFriends(FLArray.ToArray()); // find my friends online status
		else refreshWindow = false;
		descriptionStr = string.Empty;
	}

	/// <summary>
	/// Copies each friend's online flag and current room name, or an empty string when not in a
	/// room, into the caches the list window reads. Entries for names no longer reported are kept.
	/// </summary>
	void OnUpdatedFriendList()
	{       
		if (PhotonNetwork.Friends != null)
		{
			foreach (FriendInfo friend in PhotonNetwork.Friends)
			{
				onlineFL[friend.Name] = friend.IsOnline;
				showRoom[friend.Name] = friend.IsInRoom ? friend.Room : string.Empty;
			}
		}

		refreshWindow = false;
	}

	/// <summary>
	/// These lookups answer from the cached dictionaries and return false or an empty string for
	/// names not yet reported.
	/// </summary>
	bool IsOnline(FriendInfo friend) { return onlineFL.ContainsKey(friend.Name) && onlineFL[friend.Name]; }
	bool IsInRoom(FriendInfo friend)
	{
		return showRoom.ContainsKey(friend.Name) && !string.IsNullOrEmpty(showRoom[friend.Name]);
	}

	string GetRoom(FriendInfo friend)
	{
		return showRoom.ContainsKey(friend.Name) ? showRoom[friend.Name] : string.Empty;
	}
	/// <summary>
	/// Appends without checking the limit or duplicates, since FriendListWindow checks those before
	/// calling. It then re-queries status for the whole list.
	/// </summary>
	public void AddFriend(string data)
	{
		FLArray.Add(data);
		PhotonNetwork.FindFriends(FLArray.ToArray());
	}

	/// <summary>
	/// After removing the last name no query is sent. FriendListWindow then draws no rows, because
	/// it requires a non-empty FLArray.
	/// </summary>
	public void RemoveFriend(string inputval)
	{
		FLArray.Remove(inputval);
		if (FLArray.Count > 0) PhotonNetwork.FindFriends(FLArray.ToArray());
	}

	/// <summary>
	/// Filters typed input before the next TextField sees the event. Any character other than an
	/// ASCII letter, a digit or one of the listed symbols is replaced with the null character,
	/// which the text field ignores. For example, '#' is dropped and '_' is kept.
	/// </summary>
	void CheckCharacters()
	{
		char validate = Event.current.character;
		char[] allowedCharUsernames = new[] { '@', '-', '_', '[', ']', '.', '(', ')' };

		string validateString = validate.ToString();
		if (validate < 'a' || validate > 'z') if (validate < 'A' || validate > 'Z')
			if (validate < '0' || validate > '9') if (validateString.IndexOfAny(allowedCharUsernames) < 0)
					Event.current.character = '\0';
	}

	/// <summary>
	/// Friends screen with a list of names, each coloured green when online and grey otherwise. A
	/// play button appears for friends in a room, and an X removes the friend. Below are an input
	/// row with ADD and SAVE and a Back button. The list scroll area has a fixed 830-pixel content
	/// height.
	/// </summary>
	void FriendListWindow()
	{
		
		bool isOL = true;
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 235, Screen.height / 2 - 170, 470, 340), string.Empty, "Window");

		GUILayout.BeginArea(new Rect(0, 0, 470, 40), string.Empty, "Box");
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.skin.label.fontStyle = FontStyle.Bold;
		GUI.color = new Color(1, 1, 1, 0.7f);
		GUI.Label(new Rect(3, 6, 250, 30), "<size=14>MY FRIENDS LIST </size>");
		// The count is padded to two digits, so 3 friends show "[ 03 / 10 ]" with the default cap.
		GUI.Label(new Rect(386, 4, 80, 32), "<size=16>[ " + FLArray.Count.ToString("00") + " / " + FLMax + " ]</size>");
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(10, 50, 450, 235), string.Empty, conGUI.customStyles[7]);
		scrollPos = GUI.BeginScrollView(new Rect(0, 0, 450, 235), scrollPos, new Rect(0, 0, 220, 830), false, true);
		if (PhotonNetwork.Friends != null && FLArray.Count > 0)
		{
			foreach (FriendInfo friend in PhotonNetwork.Friends)
			{
				// The player's own name is skipped if Photon reports it.
				if (friend.Name != playerNME)
				{
					GUILayout.BeginHorizontal(conGUI.customStyles[8], GUILayout.Width(428));
					
					if (IsOnline(friend) == isOL)
					{
						GUI.color = Color.green;
						GUILayout.Label(friend.Name, GUILayout.Height(25));
					}
					else 
					{
						GUI.color = Color.grey;
						GUILayout.Label(friend.Name, GUILayout.Height(25));
					}

					GUI.color = Color.white;
					if (IsInRoom(friend))
					{
						if (GUILayout.Button(play, GUILayout.Width(29), GUILayout.Height(29)))
						{
							// Joining from here marks connectFL so a failed join returns to this
							// screen.
							PhotonNetwork.JoinRoom(friend.Room);
							connectFL = true; inGroup = true;
							refreshWindow = true;
						}
					}
					GUILayout.Space(1);
					if (GUILayout.Button("X", GUILayout.Width(29), GUILayout.Height(29)))
					{
						RemoveFriend(friend.Name);
						PlayAudioClip(backSound, transform.position, 1);
					}
					GUILayout.EndHorizontal();
				}
			}
		}

		GUILayout.FlexibleSpace();
		GUI.EndScrollView();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(0, 294, 470, 46), string.Empty, "window");
		GUILayout.BeginHorizontal(GUILayout.Width(450));
		// CheckCharacters must run before TextField in the same event so the filtered character is
		// never inserted. Line breaks are stripped, and the field holds at most 20 characters.
		CheckCharacters();
		friendName = friendName.Replace("\n", string.Empty);
		friendName = GUILayout.TextField(friendName, 20, GUILayout.Width(240), GUILayout.Height(29));

		// The whole entry is cleared whenever Control or Command is held in the current event.
		if (Event.current.command || Event.current.control)
			friendName = String.Empty;
		
		GUILayout.Space(6);
		if (GUILayout.Button("<size=13><b>ADD</b></size>", GUILayout.Width(100), GUILayout.Height(30)))
		{
			// A name is added only if there is room under FLMax, it has at least 3 characters, it
			// is not already listed and it is not the player's own name. Otherwise the warning
			// sound plays.
			if (FLArray.Count < FLMax && friendName.Length >= 3 && !FLArray.Contains(friendName) && friendName != playerNME)
			{
				PlayAudioClip(clickSound, transform.position, 1);
				AddFriend(friendName); friendName = string.Empty;
				descriptionStr = string.Empty;
			}
			else PlayAudioClip(warningSound, transform.position, 1);
		}
		GUILayout.Space(5);
		if (GUILayout.Button("<size=13><b>SAVE</b></size>", GUILayout.Width(100), GUILayout.Height(30)))
		{
			PlayAudioClip(clickSound, transform.position, 1);
			friendName = string.Empty;
			refreshWindow = true;
			StartCoroutine(SaveFriends());
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect(10, Screen.height - 45, 130, 35));
		if (GUILayout.Button("<b>Back</b>", conGUI.customStyles[1], GUILayout.Width(130), GUILayout.Height(35)))
		{
			friendName = string.Empty;
			descriptionStr = string.Empty;
			PlayAudioClip(backSound, transform.position, 1);
			StartCoroutine(FadeGUI(1));
		}
		GUILayout.EndArea();
	}

	/// <summary>
	/// Plays a clip at keyPos through a temporary GameObject that is destroyed after the clip's
	/// length. The clip must be non-null because its length sets the object's lifetime. The
	/// returned source lets a caller change playback before it ends.
	/// </summary>
	public AudioSource PlayAudioClip(AudioClip audioClipSound, Vector3 keyPos, float audioVolume)
	{
		GameObject audioSourceIT = new GameObject("One shot audio");
		audioSourceIT.transform.position = keyPos;
		AudioSource audioSource = (AudioSource)audioSourceIT.AddComponent(typeof(AudioSource));
		audioSource.clip = audioClipSound;
		audioSource.volume = audioVolume;
		audioSource.Play();
		Destroy(audioSourceIT, audioClipSound.length);
		return audioSource;
	}
}
