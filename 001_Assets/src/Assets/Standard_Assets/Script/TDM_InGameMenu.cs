/*
 * Draws the in-match menu for a two-team kill-limit mode with Unity's immediate-mode GUI: team
 * choice, match info, class choice, settings, an admin panel and weapon customization, plus a team
 * score banner and an FPS readout. Start resets the menu state, loads saved preferences, publishes
 * the player as team 0, reads the kill limit from the room, starts the statistics fetch for
 * non-guests and unlocks the menu after four seconds. Update polls the room scores every frame,
 * and UpdateTeamScore starts the round end once per map. The integer menuIndex picks the page that
 * InGameMenu draws on each GUI event: 0 team, 1 info, 2 class, 3 settings, 4 admin, 5
 * customization. Statistics flow from GetStatistics into currentInfo and a published rank, then
 * back to the backend after each death (BaseStats) and at match end (FinalStats). Admin buttons
 * send RPCs to the target client, which asks the backend about the sender through FromAdmin before
 * acting.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

[System.Serializable]
public class TDM_InGameMenu : Photon.MonoBehaviour
{
	/// <summary>
	/// Audio volume in the 0..1 slider range; the slider applies it to AudioListener live, but it
	/// reaches PlayerPrefs "AudioVolume" only on SAVE or RESET.
	/// </summary>
	private float volume = 1f;
	/// <summary>
	/// Index into QualitySettings.names, stepped with wraparound on the settings page; 3 is the
	/// default and the RESET value.
	/// </summary>
	private int qualityLvl = 3;
	public GUISkin guiSKin;
	public TDM_GameManager GM;
	private Vector2 scroll = Vector2.zero;
	/// <summary>
	/// The player's request to see the menu; OnGUI draws it only while canShowMenu is also true and
	/// the scoreboard key is not held.
	/// </summary>
	public bool showMenu;
	/// <summary>
	/// Stays false until Start's four-second delay ends, so the backquote or "menu" key cannot open
	/// the menu before then.
	/// </summary>
	public bool canShowMenu;
	/// <summary>
	/// Mouse sensitivity from the 0..10 slider; copied to MouseLook.Sensitivity on SAVE or RESET
	/// only when GM.netPlayer exists.
	/// </summary>
	private float sensitivity = 2f;
	/// <summary>
	/// Body object handed in by PlayerDead; it is destroyed on spectate, on JOIN GAME, when the
	/// game is already over at death, in FinalStats and in DestroyRagdoll.
	/// </summary>
	public GameObject localRagdoll;
	/// <summary>
	/// True from the moment PlayerDead starts until Timer finishes; while set, the menu shows WAIT
	/// labels and ignores SUICIDE and TEAM clicks.
	/// </summary>
	public bool waiting;
	/// <summary>
	/// Seconds left in the respawn countdown, decremented by Timer each frame and shown with two
	/// decimals.
	/// </summary>
	private float spawnWait;
	/// <summary>
	/// Camera field of view from the 70..110 slider; saved values above 85 also send OverFovLimit
	/// to the player object.
	/// </summary>
	private float fieldOfView = 80f;
	/// <summary>
	/// Index into screenRes; opening SETTINGS sets it to the last resolution whose height equals
	/// the current screen height.
	/// </summary>
	private int screens;
	/// <summary>
	/// Index into windows: 0 means windowed and 1 fullscreen when SAVE applies the resolution.
	/// </summary>
	private int windowModes;
	private string[] windows = new string[]{"OFF", "ON"};
	/// <summary>
	/// Selected class: 0 assault, 1 recon, 2 support, passed to GM.SpawnPlayer; forced to 1 in
	/// recon-only rooms.
	/// </summary>
	private int classNumber;
	public ScoreManager scoreManager;
	/// <summary>
	/// Single-request latch for admin traffic: set while Paarbaudam or an AdminLog request is in
	/// flight and cleared when it returns, so further guarded clicks are ignored meanwhile.
	/// </summary>
	private bool alreadySent;
	/// <summary>
	/// 0/1 toggle saved under "LocalLegs" and shown through noYes.
	/// </summary>
	private int localLegs;
	private string[] noYes = new string[]{"OFF", "ON"};
	/// <summary>
	/// 0/1 toggle saved under "Inverted" and shown through invertOptions.
	/// </summary>
	private int inverted;
	private string[] invertOptions = new string[]{"OFF", "ON"};
	private int vsync;
	private string[] adminOptions = new string[]{"OFF", "ON"};
	private string[] arOffOn = new string[]{" OFF ", "AA x2", "AA x4", "AA x8"};
	private int antiAliasing;
	private string[] shadowsCast = new string[]{"OFF", "ON"};
	/// <summary>
	/// 0/1 toggle saved under "fps"; showFPS is kept equal to fpsMode == 1.
	/// </summary>
	private int fpsMode;
	private bool showFPS;
	/// <summary>
	/// Seconds between refreshes of the FPS label.
	/// </summary>
	private float updateInterval = 1f;
	/// <summary>
	/// Sum of per-frame FPS samples since the last refresh; divided by frames to get the shown
	/// average.
	/// </summary>
	private float accum;
	private int frames;
	/// <summary>
	/// Starts at zero, so the label is first filled on the first frame with showFPS set.
	/// </summary>
	private float timeLeft;
	private string fPs;
	public GUIStyle fpsSkin;
	/// <summary>
	/// Blue and red kill totals, re-read from room properties "bs" and "rs" on every Update.
	/// </summary>
	private int blueScore;
	private int redScore;
	/// <summary>
	/// Kills needed to win, parsed once in Start from room property "k".
	/// </summary>
	private int killsLimit;
	/// <summary>
	/// Current page: 0 team, 1 info, 2 class, 3 settings, 4 admin, 5 customization.
	/// </summary>
	private int menuIndex;
	/// <summary>
	/// True once a team is picked; enables the score banner and the spawn, class and settings
	/// buttons.
	/// </summary>
	private bool inTeam;
	public GUISkin TDMSkin;
	/// <summary>
	/// Player counts per team, refreshed by CheckTeams right before a team switch is allowed.
	/// </summary>
	private int blueTeam;
	private int redTeam;
	/// <summary>
	/// Local team: 0 none or spectating, 1 blue, 2 red; FinalStats compares it with winningTeam.
	/// </summary>
	public int playerTeam;
	public GUISkin teamSkin;
	public SectatorCamera specCam;
	/// <summary>
	/// Latch so UpdateTeamScore starts GM.RoundEnds only once even though the limit stays reached
	/// on later frames.
	/// </summary>
	private bool restartMap;
	private int winningTeam;
	/// <summary>
	/// Set when room property "ro" equals "ON"; hides the assault and support rows and fixes the
	/// class to 1.
	/// </summary>
	private bool reconOnly;
	private Vector2 optionScroll;
	/// <summary>
	/// Settings sub-page: 0 general, 1 additional, 2 controls; SAVE exists only on page 0 and RESET
	/// acts per page.
	/// </summary>
	private int optionPage;
	/// <summary>
	/// Resolutions cached in Start; the settings page cycles through them and SAVE applies the
	/// chosen one.
	/// </summary>
	private Resolution[] screenRes;
	private string[] toggleAdsOptions = new string[]{"OFF", "ON"};
	/// <summary>
	/// 0/1 toggle saved under "ToggleAim"; changes are pushed to the player with the SetAIM
	/// message.
	/// </summary>
	private int toggleADS;
	/// <summary>
	/// Rank inputs: totalScore is the stored score, rankSum the running threshold and currentRank
	/// the result published as "ra".
	/// </summary>
	private int totalScore;
	private int currentRank;
	private int rankSum;
	/// <summary>
	/// Holds the 101 cumulative rank thresholds built in GetCurrentRank, which replaces it with an
	/// empty array afterwards.
	/// </summary>
	private int[] rankScores = new int[101];
	public Customization customization;
	/// <summary>
	/// True for guests; guests skip all statistics requests and the admin button.
	/// </summary>
	private bool skipStats;
	/// <summary>
	/// Copied from AU_ConnectionManager; it only decides whether the ADMIN MENU button shows, while
	/// the backend reply in Paarbaudam decides whether page 4 opens.
	/// </summary>
	private bool isAdmin;
	/// <summary>
	/// Inspector-set strings used below as URL bases and MD5 suffixes: ssa/ssb for GetStatistics,
	/// adl/adml for AdminLog, parb/parc for admin checks, sato/sati for FinalStats, baso/basi for
	/// BaseStats.
	/// </summary>
	[SerializeField]
	private string ssa;
	[SerializeField]
	private string ssb;
	[SerializeField]
	private string adl;
	[SerializeField]
	private string adml;
	[SerializeField]
	private string parb;
	[SerializeField]
	private string parc;
	[SerializeField]
	private string sato;
	[SerializeField]
	private string sati;
	[SerializeField]
	private string baso;
	[SerializeField]
	private string basi;
	/// <summary>
	/// Up to nine comma-separated fields from the statistics reply; BaseStats and FinalStats read
	/// them as 0 id, 1 name, 2 score, 3 kills, 4 deaths, 5 headshots, 6 matches, 7 best streak, 8
	/// wins.
	/// </summary>
	private string[] currentInfo = new string[9];
	private string userId;
	private string userName;
	/// <summary>
	/// Stored totals plus this match's numbers, computed just before an upload and zeroed by
	/// ResetStats after FinalStats.
	/// </summary>
	private int scoreNow;
	private int killsNow;
	private int deathsNow;
	private int headshotsNow;
	private int matchesNow;
	private int bestKillStreak;
	private int matchesWon;
	/// <summary>
	/// Non-empty after the statistics request failed; it shows the error banner and blocks
	/// BaseStats and FinalStats uploads.
	/// </summary>
	private string errorMessage;
	/// <summary>
	/// Sets the same defaults as the field initializers, with errorMessage starting empty so the
	/// error banner stays hidden.
	/// </summary>
	public TDM_InGameMenu()
	{
		this.volume = 1f;
		this.qualityLvl = 3;
		this.sensitivity = 2f;
		this.fieldOfView = 80f;
		this.windows = new string[]{"OFF", "ON"};
		this.noYes = new string[]{"OFF", "ON"};
		this.invertOptions = new string[]{"OFF", "ON"};
		this.adminOptions = new string[]{"OFF", "ON"};
		this.arOffOn = new string[]{" OFF ", "AA x2", "AA x4", "AA x8"};
		this.shadowsCast = new string[]{"OFF", "ON"};
		this.updateInterval = 1f;
		this.toggleAdsOptions = new string[]{"OFF", "ON"};
		this.rankScores = new int[101];
		this.currentInfo = new string[9];
		this.errorMessage = string.Empty;
	}
	public virtual System.Collections.IEnumerator Start()
	{
		// Clears the round latch, team flag and admin latch so a reloaded scene starts on the team
		// page with the menu locked.
		this.restartMap = false;
		this.inTeam = false;
		this.menuIndex = 0;
		this.alreadySent = false;
		this.showMenu = false;
		this.canShowMenu = false;
		// Publishing Team 0 lets other clients count this player as unassigned until a team is
		// picked.
		Hashtable hashtable = new Hashtable();
		hashtable.Add("Team", 0);
		PhotonNetwork.player.SetCustomProperties(hashtable);
		// Room property "k" must exist and hold an integer string; Int32.Parse throws otherwise
		// and the rest of Start does not run.
		this.killsLimit = System.Int32.Parse(PhotonNetwork.room.customProperties["k"].ToString());
		// The room property is compared as an object with the string "ON", so any other value or a
		// missing key leaves all classes open.
		if (object.Equals(PhotonNetwork.room.customProperties["ro"], "ON"))
		{
			this.reconOnly = true;
			this.classNumber = 1;
		}
		else
		{
			if (PlayerPrefs.HasKey("ManaKlasse"))
			{
				this.classNumber = PlayerPrefs.GetInt("ManaKlasse");
			}
			// A saved class outside 0..2 falls back to assault (0).
			if (this.classNumber > 2 || this.classNumber < 0)
			{
				this.classNumber = 0;
			}
		}
		this.screenRes = Screen.resolutions;
		if (PlayerPrefs.HasKey("fps"))
		{
			this.fpsMode = PlayerPrefs.GetInt("fps");
		}
		// Only fpsMode 1 turns the counter on; showFPS starts false otherwise.
		if (this.fpsMode == 1)
		{
			this.showFPS = true;
		}
		if (PlayerPrefs.HasKey("Sensitivity"))
		{
			this.sensitivity = PlayerPrefs.GetFloat("Sensitivity");
		}
		if (PlayerPrefs.HasKey("AudioVolume"))
		{
			this.volume = PlayerPrefs.GetFloat("AudioVolume");
			// A saved volume is applied at once; without a saved key the listener keeps its
			// current volume while the slider shows 1.
			AudioListener.volume = this.volume;
		}
		if (PlayerPrefs.HasKey("ToggleAim"))
		{
			this.toggleADS = PlayerPrefs.GetInt("ToggleAim");
		}
		if (PlayerPrefs.HasKey("QualityLevel"))
		{
			this.qualityLvl = PlayerPrefs.GetInt("QualityLevel");
		}
		if (PlayerPrefs.HasKey("FOV"))
		{
			this.fieldOfView = PlayerPrefs.GetFloat("FOV");
		}
		if (PlayerPrefs.HasKey("LocalLegs"))
		{
			this.localLegs = PlayerPrefs.GetInt("LocalLegs");
		}
		if (PlayerPrefs.HasKey("Inverted"))
		{
			this.inverted = PlayerPrefs.GetInt("Inverted");
		}
		// Applies the saved or default quality level; the false argument asks Unity not to apply
		// the expensive changes such as anti-aliasing right away.
		QualitySettings.SetQualityLevel(this.qualityLvl, false);
		this.isAdmin = AU_ConnectionManager.isAdmin;
		this.skipStats = AU_ConnectionManager.isGuest;
		this.errorMessage = string.Empty;
		// Non-guests get their rank from GetStatistics; guests publish rank 0 directly so "ra" is
		// always set.
		if (!this.skipStats)
		{
			this.StartCoroutine(this.GetStatistics());
		}
		else
		{
			Hashtable tmpStart = new Hashtable();
			tmpStart.Add("ra", 0);
			PhotonNetwork.player.SetCustomProperties(tmpStart);
		}
		// The menu stays locked for four seconds after start, then opens on its own.
		yield return new WaitForSeconds(4f);
		this.showMenu = true;
		this.canShowMenu = true;
		yield break;
	}
	public virtual void Update()
	{
		// The backquote key is hard-wired alongside the rebindable "menu" action; opening the menu
		// also frees the cursor.
		if (Input.GetKeyDown(KeyCode.BackQuote) || cInput.GetKeyDown("menu"))
		{
			if (this.canShowMenu)
			{
				this.showMenu = true;
				Screen.lockCursor = false;
			}
		}
		if (this.showFPS)
		{
			// Each frame adds timeScale/deltaTime as one sample; at 0.02 s frames and timeScale 1
			// each sample is 50, so after one second the label reads "50".
			this.timeLeft -= Time.deltaTime;
			this.accum += Time.timeScale / Time.deltaTime;
			this.frames++;
			// Refresh once the interval runs out, then restart averaging from zero.
			if (!(this.timeLeft > 0f))
			{
				this.fPs = string.Empty + (this.accum / this.frames).ToString("F0");
				this.timeLeft = this.updateInterval;
				this.accum = 0f;
				this.frames = 0;
			}
		}
		// Runs every frame, so room score changes are picked up right away.
		this.UpdateTeamScore();
	}
	public virtual void OnGUI()
	{
		// Holding the scoreboard key hides the menu for as long as it is held.
		if (this.showMenu && this.canShowMenu && !cInput.GetKey("sboard"))
		{
			this.InGameMenu();
		}
		// Score banner for team members, hidden once GM reports game over.
		if (this.inTeam && !this.GM.isGameOver)
		{
			GUILayout.BeginArea(new Rect(Screen.width / 2 - 108, -12, 217, 58), string.Empty, this.teamSkin.customStyles[0]);
			GUI.Label(new Rect(35, 7, 60, 40), this.blueScore.ToString(), this.teamSkin.customStyles[1]);
			GUI.Label(new Rect(120, 7, 60, 40), this.redScore.ToString(), this.teamSkin.customStyles[1]);
			GUILayout.EndArea();
		}
		if (this.showFPS)
		{
			Outline.DrawShadow(new Rect(0, 0, 100, 80), new GUIContent(this.fPs), this.fpsSkin, Color.green, Color.black, new Vector2(0.5f, 0.5f));
		}
	}
	public virtual void InGameMenu()
	{
		// The skin is set before the game-over check, so later GUI drawing in this frame keeps the
		// menu skin either way.
		GUI.skin = this.TDMSkin;
		if (this.GM.isGameOver)
		{
			return;
		}
		// Alpha pulses between 0.4 and 1.2 on a 1.6-second cycle, which makes every label in this
		// skin fade in and out.
		this.TDMSkin.label.normal.textColor = new Color(0.5f, 0.7f, 1f, 0.4f + Mathf.PingPong(Time.time, 0.8f));
		// Shown while errorMessage is set, that is after GetStatistics failed at the network
		// level.
		if (this.errorMessage != string.Empty)
		{
			GUILayout.BeginArea(new Rect(Screen.width / 2 - 200, 15, 400, 30), string.Empty, "Box");
			GUILayout.Label("<size=16>ERROR: Can't connect to database... </size>", new GUILayoutOption[]
			{
				GUILayout.Width((float)400),
				GUILayout.Height((float)30)
			});
			GUILayout.EndArea();
		}
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 350, Screen.height / 2 - 170, 698, 45), string.Empty, "Box");
		// The close button returns to the team page when no team is set, else to the info page,
		// and relocks the cursor.
		if (GUI.Button(new Rect(660, 10, 27, 25), "<size=14>X</size>"))
		{
			if (this.playerTeam == 0)
			{
				this.menuIndex = 0;
			}
			else
			{
				this.menuIndex = 1;
			}
			Screen.lockCursor = true;
			this.showMenu = false;
		}
		if (this.menuIndex == 0)
		{
			GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> TEAM SELECTION</size></b>");
		}
		else if (this.menuIndex == 1)
		{
			GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> INGAME MENU</size></b>");
		}
		else if (this.menuIndex == 2)
		{
			GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> CLASS SELECTION</size></b>");
		}
		else if (this.menuIndex == 3)
		{
			GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> GAME SETTINGS</size></b>");
		}
		else if (this.menuIndex == 4)
		{
			GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> ADMINISTRATION</size></b>");
		}
		else if (this.menuIndex == 5)
		{
			GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> CUSTOMIZATION</size></b>");
		}
		GUILayout.EndArea();
		// Left column of navigation buttons; its contents depend on menuIndex.
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 350, Screen.height / 2 - 125, 158, 300), string.Empty, this.TDMSkin.customStyles[8]);
		GUILayout.BeginVertical();
		if (this.menuIndex == 0)
		{
			if (GUILayout.Button("BLUE TEAM", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				// Balance checks run only when actually switching; re-clicking the current team
				// just re-enters it.
				if (!object.Equals(PhotonNetwork.player.customProperties["Team"], 1))
				{
					this.CheckTeams();
					// Blue is refused when it already has more players than red or six players;
					// with blue 3 and red 2 the click fails, with 2 and 2 it succeeds.
					if (this.blueTeam > this.redTeam || this.blueTeam >= 6)
					{
						// The early return still closes the open vertical group and area so
						// GUILayout begin/end calls stay paired, but nothing else is drawn this
						// frame.
						GUILayout.EndVertical();
						GUILayout.EndArea();
						return;
					}
					Hashtable hashtable = new Hashtable();
					hashtable.Add("Team", 1);
					PhotonNetwork.player.SetCustomProperties(hashtable);
				}
				// The tag switches between "GameManager" when in a team and "MainCamera" when
				// spectating.
				base.gameObject.tag = "GameManager";
				this.playerTeam = 1;
				this.inTeam = true;
				this.menuIndex = 1;
				this.specCam.CamFollowsMy();
			}
			if (GUILayout.Button("RED TEAM", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				if (!object.Equals(PhotonNetwork.player.customProperties["Team"], 2))
				{
					this.CheckTeams();
					// Same rule for red: refused when red already has more players than blue or
					// six players.
					if (this.redTeam > this.blueTeam || this.redTeam >= 6)
					{
						GUILayout.EndVertical();
						GUILayout.EndArea();
						return;
					}
					Hashtable hashtable2 = new Hashtable();
					hashtable2.Add("Team", 2);
					PhotonNetwork.player.SetCustomProperties(hashtable2);
				}
				this.playerTeam = 2;
				this.inTeam = true;
				this.menuIndex = 1;
				this.specCam.CamFollowsMy();
				base.gameObject.tag = "GameManager";
			}
			if (GUILayout.Button("SPECTATE", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				// Spectating clears the team property, removes the body, restores the level camera
				// and hides the menu.
				Hashtable hashtable3 = new Hashtable();
				hashtable3.Add("Team", 0);
				PhotonNetwork.player.SetCustomProperties(hashtable3);
				if (this.localRagdoll)
				{
					Object.Destroy(this.localRagdoll);
				}
				this.GM.LevelCamera(true);
				this.inTeam = false;
				this.playerTeam = 0;
				this.showMenu = false;
				this.GM.isSpawn = false;
				this.specCam.enabled = true;
				Screen.lockCursor = true;
				base.gameObject.tag = "MainCamera";
			}
		}
		else if (this.menuIndex == 3)
		{
			// Sub-page buttons only change optionPage; the right panel draws the chosen page.
			if (GUILayout.Button("GENERAL", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				this.optionPage = 0;
			}
			if (GUILayout.Button("ADDITIONAL", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				this.optionPage = 1;
			}
			if (GUILayout.Button("CONTROLS", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				this.optionPage = 2;
			}
			GUILayout.FlexibleSpace();
			// SAVE exists only on the general page and persists quality, FOV, sensitivity and
			// volume, then applies the chosen resolution.
			if (this.optionPage == 0 && GUILayout.Button("SAVE", this.TDMSkin.customStyles[17], new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				QualitySettings.SetQualityLevel(this.qualityLvl, false);
				PlayerPrefs.SetInt("QualityLevel", this.qualityLvl);
				PlayerPrefs.SetFloat("FOV", this.fieldOfView);
				// The FOV and sensitivity are pushed to the player only when a player object
				// exists; otherwise they take effect from PlayerPrefs later.
				if (this.GM.netPlayer)
				{
					this.GM.netPlayer.BroadcastMessage("SetFOV");
					if (this.fieldOfView > 85f)
					{
						this.GM.netPlayer.BroadcastMessage("OverFovLimit", SendMessageOptions.DontRequireReceiver);
					}
				}
				PlayerPrefs.SetFloat("Sensitivity", this.sensitivity);
				if (this.GM.netPlayer)
				{
					MouseLook.Sensitivity = this.sensitivity;
				}
				PlayerPrefs.SetFloat("AudioVolume", this.volume);
				// windowModes 1 applies the resolution fullscreen, 0 windowed.
				if (this.windowModes == 1)
				{
					Screen.SetResolution(this.screenRes[this.screens].width, this.screenRes[this.screens].height, true);
				}
				if (this.windowModes == 0)
				{
					Screen.SetResolution(this.screenRes[this.screens].width, this.screenRes[this.screens].height, false);
				}
			}
			if (GUILayout.Button("RESET", this.TDMSkin.customStyles[19], new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				// RESET restores defaults only for the visible sub-page and writes them straight
				// to PlayerPrefs, without needing SAVE.
				if (this.optionPage == 0)
				{
					this.fieldOfView = 80f;
					this.sensitivity = 2f;
					this.volume = 1f;
					this.qualityLvl = 3;
					// The resolution index returns to the first entry, but the screen is not
					// resized until SAVE.
					this.screens = 0;
					QualitySettings.SetQualityLevel(this.qualityLvl, false);
					PlayerPrefs.SetFloat("FOV", this.fieldOfView);
					PlayerPrefs.SetFloat("Sensitivity", this.sensitivity);
					PlayerPrefs.SetFloat("AudioVolume", this.volume);
					PlayerPrefs.SetInt("QualityLevel", this.qualityLvl);
					if (this.GM.netPlayer)
					{
						this.GM.netPlayer.BroadcastMessage("SetFOV");
					}
					if (this.GM.netPlayer)
					{
						MouseLook.Sensitivity = this.sensitivity;
					}
				}
				else if (this.optionPage == 1)
				{
					// vsync and antiAliasing are zeroed but not written to PlayerPrefs.
					this.vsync = 0;
					this.antiAliasing = 0;
					this.fpsMode = 0;
					PlayerPrefs.SetInt("fps", 0);
					this.showFPS = false;
					this.inverted = 0;
					PlayerPrefs.SetInt("Inverted", 0);
					this.localLegs = 0;
					this.toggleADS = 0;
					PlayerPrefs.SetInt("ToggleAim", this.toggleADS);
					if (this.GM.netPlayer)
					{
						this.GM.netPlayer.BroadcastMessage("SetAIM");
					}
					PlayerPrefs.SetInt("LocalLegs", 0);
				}
				else if (this.optionPage == 2)
				{
					// The controls page resets every binding through cInput.
					cInput.ResetInputs();
				}
			}
			if (GUILayout.Button("BACK", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				this.menuIndex = 1;
			}
		}
		else if (this.menuIndex == 5)
		{
			if (GUILayout.Button("PRIMARY", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				this.customization.selected = 0;
			}
			if (GUILayout.Button("SECONDARY", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				this.customization.selected = 1;
			}
			if (GUILayout.Button("NADES | SKILLS", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				this.customization.selected = 2;
			}
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("SAVE", this.TDMSkin.customStyles[17], new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				this.customization.SaveCurrentWeapons();
				this.menuIndex = 2;
			}
			if (GUILayout.Button("BACK", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}))
			{
				this.customization.show = false;
				this.menuIndex = 2;
			}
		}
		// The shared buttons appear on every page except settings and customization, which have
		// their own BACK buttons.
		if (this.menuIndex != 5 && this.menuIndex != 3)
		{
			if (this.inTeam)
			{
				if (this.GM.isSpawn)
				{
					// While waiting the button is still drawn but its result is ignored, so clicks
					// do nothing.
					if (this.waiting)
					{
						GUILayout.Button("  WAIT...", this.TDMSkin.customStyles[9], new GUILayoutOption[]
						{
							GUILayout.Width((float)150),
							GUILayout.Height((float)35)
						});
					}
					else if (GUILayout.Button("RESUME", this.TDMSkin.customStyles[17], new GUILayoutOption[]
					{
						GUILayout.Width((float)150),
						GUILayout.Height((float)35)
					}))
					{
						this.menuIndex = 1;
						Screen.lockCursor = true;
						this.showMenu = false;
					}
				}
				else if (this.waiting)
				{
					// Before respawn the countdown from Timer is shown in place of JOIN GAME.
					GUILayout.Button("WAIT " + this.spawnWait.ToString("F2"), this.TDMSkin.customStyles[9], new GUILayoutOption[]
					{
						GUILayout.Width((float)150),
						GUILayout.Height((float)35)
					});
				}
				else if (GUILayout.Button("JOIN GAME", this.TDMSkin.customStyles[17], new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)35)
				}))
				{
					// Joining removes the old body, closes the menu and spawns with the current
					// class and team.
					if (this.localRagdoll)
					{
						Object.Destroy(this.localRagdoll);
					}
					this.menuIndex = 1;
					Screen.lockCursor = true;
					this.showMenu = false;
					this.GM.SpawnPlayer(this.classNumber, this.playerTeam);
					this.GM.isSpawn = true;
				}
				if (this.GM.isSpawn)
				{
					// Suicide is offered only while spawned and is ignored during the respawn
					// wait.
					if (GUILayout.Button("SUICIDE", new GUILayoutOption[]
					{
						GUILayout.Width((float)150),
						GUILayout.Height((float)35)
					}))
					{
						if (!this.waiting)
						{
							this.GM.Suicide();
						}
					}
				}
				else if (GUILayout.Button("TEAM", new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)35)
				}))
				{
					// TEAM is offered only while not spawned; it clears the team property only
					// when it is not already 0.
					if (!this.waiting)
					{
						if (!object.Equals(PhotonNetwork.player.customProperties["Team"], 0))
						{
							Hashtable hashtable4 = new Hashtable();
							hashtable4.Add("Team", 0);
							PhotonNetwork.player.SetCustomProperties(hashtable4);
						}
						this.menuIndex = 0;
						this.inTeam = false;
						this.playerTeam = 0;
					}
				}
				if (GUILayout.Button("CLASS", new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)35)
				}))
				{
					// Opens the class page; the class takes effect on the next spawn.
					this.menuIndex = 2;
				}
				if (GUILayout.Button("SETTINGS", new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)35)
				}))
				{
					// Preselects the resolution matching the current screen height; with several
					// matches the last one wins.
					for (int i = 0; i < (this.screenRes).Length; i++)
					{
						if (this.screenRes[i].height == Screen.height)
						{
							this.screens = i;
						}
					}
					// Reflects the present window state so SAVE does not toggle fullscreen by
					// accident.
					this.windowModes = Screen.fullScreen ? 1 : 0;
					this.menuIndex = 3;
				}
				// The button appears only for non-guest admins; clicks while alreadySent is set
				// are ignored, and Paarbaudam checks the latch again.
				if (!this.skipStats && this.isAdmin && GUILayout.Button("ADMIN MENU", new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)35)
				}) && !this.alreadySent)
				{
					this.StartCoroutine(this.Paarbaudam());
				}
			}
			GUILayout.FlexibleSpace();
			// Disconnect first removes this player's buffered RPCs, and only while connected.
			if (GUILayout.Button("DISCONNECT", new GUILayoutOption[]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)35)
			}) && PhotonNetwork.connected)
			{
				PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
				PhotonNetwork.Disconnect();
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		// Right panel, whose contents also depend on menuIndex.
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 192, Screen.height / 2 - 125, 540, 300), string.Empty, this.TDMSkin.customStyles[8]);
		if (this.menuIndex == 0)
		{
			GUILayout.BeginArea(new Rect(0, 0, 269, 300), string.Empty);
			GUI.Label(new Rect(0, 0, 269, 30), "<b> BLUE TEAM</b>", this.TDMSkin.customStyles[0]);
			GUI.Label(new Rect(0, 0, 269, 300), string.Empty, this.TDMSkin.customStyles[2]);
			GUILayout.BeginVertical();
			GUILayout.Space(30);
			// Blue roster; the local player is found by name match and drawn in a highlight style.
			PhotonPlayer[] pl = PhotonNetwork.playerList;
			for (int i = 0; i < pl.Length; i++)
			{
				if (object.Equals(pl[i].customProperties["Team"], 1))
				{
					if (PhotonNetwork.player.name == pl[i].name)
					{
						GUILayout.Label(string.Empty + pl[i].name, this.TDMSkin.customStyles[11]);
					}
					else
					{
						GUILayout.Label(string.Empty + pl[i].name, this.TDMSkin.customStyles[6]);
					}
				}
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
			GUILayout.BeginArea(new Rect(270, 0, 270, 300), string.Empty);
			GUI.Label(new Rect(0, 0, 270, 30), "<b> RED TEAM</b>", this.TDMSkin.customStyles[1]);
			GUI.Label(new Rect(0, 0, 270, 300), string.Empty, this.TDMSkin.customStyles[2]);
			GUILayout.BeginVertical();
			GUILayout.Space(30);
			// Red roster, built the same way with Team 2.
			PhotonPlayer[] pl2 = PhotonNetwork.playerList;
			for (int i = 0; i < pl2.Length; i++)
			{
				if (object.Equals(pl2[i].customProperties["Team"], 2))
				{
					if (PhotonNetwork.player.name == pl2[i].name)
					{
						GUILayout.Label(string.Empty + pl2[i].name, this.TDMSkin.customStyles[11]);
					}
					else
					{
						GUILayout.Label(string.Empty + pl2[i].name, this.TDMSkin.customStyles[6]);
					}
				}
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		else if (this.menuIndex == 1)
		{
			// Info page built from room properties: "g" for mode, "k" for kill limit and "m"
			// compared with "ON" for map rotation.
			if (PhotonNetwork.connected)
			{
				GUILayout.BeginHorizontal(this.TDMSkin.customStyles[8], new GUILayoutOption[]
				{
					GUILayout.Width((float)533)
				});
				GUILayout.Label(" <size=13>Game Name  </size>", this.TDMSkin.customStyles[7], new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)25)
				});
				GUILayout.Space(5);
				GUILayout.Box(PhotonNetwork.room.name, this.TDMSkin.customStyles[13], new GUILayoutOption[]
				{
					GUILayout.Width((float)365),
					GUILayout.Height((float)25)
				});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal(this.TDMSkin.customStyles[8], new GUILayoutOption[]
				{
					GUILayout.Width((float)533)
				});
				GUILayout.Label(" <size=13>Game Mode  </size>", this.TDMSkin.customStyles[7], new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)25)
				});
				GUILayout.Space(5);
				GUILayout.Box(PhotonNetwork.room.customProperties["g"].ToString(), this.TDMSkin.customStyles[13], new GUILayoutOption[]
				{
					GUILayout.Width((float)365),
					GUILayout.Height((float)25)
				});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal(this.TDMSkin.customStyles[8], new GUILayoutOption[]
				{
					GUILayout.Width((float)533)
				});
				GUILayout.Label(" <size=13>Kills To Win  </size>", this.TDMSkin.customStyles[7], new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)25)
				});
				GUILayout.Space(5);
				GUILayout.Box(PhotonNetwork.room.customProperties["k"].ToString(), this.TDMSkin.customStyles[13], new GUILayoutOption[]
				{
					GUILayout.Width((float)365),
					GUILayout.Height((float)25)
				});
				GUILayout.EndHorizontal();
				if (PhotonNetwork.room.customProperties["m"].ToString() == "ON")
				{
					GUILayout.BeginHorizontal(this.TDMSkin.customStyles[8], new GUILayoutOption[]
					{
						GUILayout.Width((float)533)
					});
					GUILayout.Label(" <size=13>Map Rotation  </size>", this.TDMSkin.customStyles[7], new GUILayoutOption[]
					{
						GUILayout.Width((float)150),
						GUILayout.Height((float)25)
					});
					GUILayout.Space(5);
					GUILayout.Box("Enabled", this.TDMSkin.customStyles[13], new GUILayoutOption[]
					{
						GUILayout.Width((float)365),
						GUILayout.Height((float)25)
					});
					GUILayout.EndHorizontal();
				}
				else
				{
					GUILayout.BeginHorizontal(this.TDMSkin.customStyles[8], new GUILayoutOption[]
					{
						GUILayout.Width((float)533)
					});
					GUILayout.Label(" <size=13>Map Rotation  </size>", this.TDMSkin.customStyles[7], new GUILayoutOption[]
					{
						GUILayout.Width((float)150),
						GUILayout.Height((float)25)
					});
					GUILayout.Space(5);
					GUILayout.Box("Disabled", this.TDMSkin.customStyles[13], new GUILayoutOption[]
					{
						GUILayout.Width((float)365),
						GUILayout.Height((float)25)
					});
					GUILayout.EndHorizontal();
				}
				GUILayout.BeginHorizontal(this.TDMSkin.customStyles[8], new GUILayoutOption[]
				{
					GUILayout.Width((float)533)
				});
				GUILayout.Label(" <size=13>Friendly Fire  </size>", this.TDMSkin.customStyles[7], new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)25)
				});
				GUILayout.Space(5);
				// Friendly fire and headshots-only are shown as fixed "Disabled" text, not read
				// from the room.
				GUILayout.Box("Disabled", this.TDMSkin.customStyles[13], new GUILayoutOption[]
				{
					GUILayout.Width((float)365),
					GUILayout.Height((float)25)
				});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal(this.TDMSkin.customStyles[8], new GUILayoutOption[]
				{
					GUILayout.Width((float)533)
				});
				GUILayout.Label(" <size=13>Only Headshots  </size>", this.TDMSkin.customStyles[7], new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)25)
				});
				GUILayout.Space(5);
				GUILayout.Box("Disabled", this.TDMSkin.customStyles[13], new GUILayoutOption[]
				{
					GUILayout.Width((float)365),
					GUILayout.Height((float)25)
				});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal(this.TDMSkin.customStyles[8], new GUILayoutOption[]
				{
					GUILayout.Width((float)533)
				});
				GUILayout.Label(" <size=13>Only Recon Class </size>", this.TDMSkin.customStyles[7], new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)25)
				});
				GUILayout.Space(5);
				if (this.reconOnly)
				{
					GUILayout.Box("Enabled", this.TDMSkin.customStyles[13], new GUILayoutOption[]
					{
						GUILayout.Width((float)365),
						GUILayout.Height((float)25)
					});
				}
				else
				{
					GUILayout.Box("Disabled", this.TDMSkin.customStyles[13], new GUILayoutOption[]
					{
						GUILayout.Width((float)365),
						GUILayout.Height((float)25)
					});
				}
				GUILayout.EndHorizontal();
			}
		}
		else if (this.menuIndex == 2)
		{
			// Assault and support rows are hidden in recon-only rooms.
			if (!this.reconOnly)
			{
				GUILayout.BeginHorizontal("Box");
				if (this.classNumber == 0)
				{
					// The selected class is drawn highlighted; clicking a different class saves it
					// under "ManaKlasse" at once.
					if (GUILayout.Button("ASSAULT", this.TDMSkin.customStyles[5], new GUILayoutOption[]
					{
						GUILayout.Width((float)484),
						GUILayout.Height((float)35)
					}))
					{
						this.classNumber = 0;
					}
				}
				else if (GUILayout.Button("ASSAULT", new GUILayoutOption[]
				{
					GUILayout.Width((float)484),
					GUILayout.Height((float)35)
				}))
				{
					this.classNumber = 0;
					PlayerPrefs.SetInt("ManaKlasse", this.classNumber);
				}
				// The icon button loads that class's loadout into Customization and switches to
				// page 5.
				if (GUILayout.Button(string.Empty, this.guiSKin.customStyles[2], new GUILayoutOption[]
				{
					GUILayout.Width((float)35),
					GUILayout.Height((float)35)
				}))
				{
					this.menuIndex = 5;
					this.customization.LoadCurrentWeapons(0);
					this.customization.show = true;
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.BeginHorizontal("Box");
			if (this.classNumber == 1)
			{
				if (GUILayout.Button("RECON", this.TDMSkin.customStyles[5], new GUILayoutOption[]
				{
					GUILayout.Width((float)484),
					GUILayout.Height((float)35)
				}))
				{
					this.classNumber = 1;
				}
			}
			else if (GUILayout.Button("RECON", new GUILayoutOption[]
			{
				GUILayout.Width((float)484),
				GUILayout.Height((float)35)
			}))
			{
				this.classNumber = 1;
				PlayerPrefs.SetInt("ManaKlasse", this.classNumber);
			}
			if (GUILayout.Button(string.Empty, this.guiSKin.customStyles[2], new GUILayoutOption[]
			{
				GUILayout.Width((float)35),
				GUILayout.Height((float)35)
			}))
			{
				this.menuIndex = 5;
				this.customization.LoadCurrentWeapons(1);
				this.customization.show = true;
			}
			GUILayout.EndHorizontal();
			if (!this.reconOnly)
			{
				GUILayout.BeginHorizontal("Box");
				if (this.classNumber == 2)
				{
					if (GUILayout.Button("SUPPORT", this.TDMSkin.customStyles[5], new GUILayoutOption[]
					{
						GUILayout.Width((float)484),
						GUILayout.Height((float)35)
					}))
					{
						this.classNumber = 2;
					}
				}
				else if (GUILayout.Button("SUPPORT", new GUILayoutOption[]
				{
					GUILayout.Width((float)484),
					GUILayout.Height((float)35)
				}))
				{
					this.classNumber = 2;
					PlayerPrefs.SetInt("ManaKlasse", this.classNumber);
				}
				if (GUILayout.Button(string.Empty, this.guiSKin.customStyles[2], new GUILayoutOption[]
				{
					GUILayout.Width((float)35),
					GUILayout.Height((float)35)
				}))
				{
					this.menuIndex = 5;
					this.customization.LoadCurrentWeapons(2);
					this.customization.show = true;
				}
				GUILayout.EndHorizontal();
			}
		}
		else if (this.menuIndex == 3)
		{
			if (this.optionPage == 0)
			{
				GUI.Label(new Rect(10, 20, 100, 20), "FIELD OF VIEW ", this.TDMSkin.customStyles[15]);
				// Sliders write straight back into the fields each GUI event; only volume takes
				// effect before SAVE.
				this.fieldOfView = GUI.HorizontalSlider(new Rect(120, 25, 320, 30), this.fieldOfView, 70f, 110f);
				GUI.Box(new Rect(450, 20, 80, 20), this.fieldOfView.ToString("F1"), this.TDMSkin.customStyles[3]);
				GUI.Label(new Rect(10, 100, 100, 20), "SENSITIVITY ", this.TDMSkin.customStyles[15]);
				this.sensitivity = GUI.HorizontalSlider(new Rect(120, 105, 320, 30), this.sensitivity, 0f, 10f);
				GUI.Box(new Rect(450, 100, 80, 20), this.sensitivity.ToString("F2"), this.TDMSkin.customStyles[3]);
				GUI.Label(new Rect(10, 60, 100, 20), "AUDIO VOLUME ", this.TDMSkin.customStyles[15]);
				this.volume = GUI.HorizontalSlider(new Rect(120, 65, 320, 30), this.volume, 0f, 1f);
				GUI.Box(new Rect(450, 60, 80, 20), this.volume.ToString("F1"), this.TDMSkin.customStyles[3]);
				// Volume is applied live on every GUI event while this page is open.
				AudioListener.volume = this.volume;
				GUILayout.BeginVertical("Label");
				GUILayout.Space(160);
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)520)
				});
				GUILayout.Box("SCREEN RESOLUTION", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)290),
					GUILayout.Height((float)30)
				});
				// Steps back with wraparound; with 3 resolutions, index 0 goes to 2.
				if (GUILayout.Button("<<", new GUILayoutOption[]
				{
					GUILayout.Width((float)30),
					GUILayout.Height((float)30)
				}) && this.screens < (this.screenRes).Length)
				{
					this.screens--;
					if (this.screens < 0)
					{
						this.screens = (this.screenRes).Length - 1;
					}
				}
				GUILayout.Box(this.screenRes[this.screens].width + "x" + this.screenRes[this.screens].height, "Button", new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				});
				// Steps forward with wraparound; with 3 resolutions, index 2 goes to 0.
				if (GUILayout.Button(">>", new GUILayoutOption[]
				{
					GUILayout.Width((float)30),
					GUILayout.Height((float)30)
				}) && this.screens < (this.screenRes).Length)
				{
					this.screens++;
					if (this.screens > (this.screenRes).Length - 1)
					{
						this.screens = 0;
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)520)
				});
				GUILayout.Box("FULLSCREEN", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)290),
					GUILayout.Height((float)30)
				});
				// Same wraparound stepping over the two window modes.
				if (GUILayout.Button("<<", new GUILayoutOption[]
				{
					GUILayout.Width((float)30),
					GUILayout.Height((float)30)
				}) && this.windowModes < (this.windows).Length)
				{
					this.windowModes--;
					if (this.windowModes < 0)
					{
						this.windowModes = (this.windows).Length - 1;
					}
				}
				GUILayout.Box(this.windows[this.windowModes], "Button", new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(">>", new GUILayoutOption[]
				{
					GUILayout.Width((float)30),
					GUILayout.Height((float)30)
				}) && this.windowModes < (this.windows).Length)
				{
					this.windowModes++;
					if (this.windowModes > (this.windows).Length - 1)
					{
						this.windowModes = 0;
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)520)
				});
				GUILayout.Label("GRAPHICS QUALITY", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)290),
					GUILayout.Height((float)30)
				});
				// Quality names come from the project's quality settings; qualityLvl indexes them.
				string[] qualityLevels = QualitySettings.names;
				if (GUILayout.Button("<<", new GUILayoutOption[]
				{
					GUILayout.Width((float)30),
					GUILayout.Height((float)30)
				}) && this.qualityLvl < (qualityLevels).Length)
				{
					this.qualityLvl--;
					if (this.qualityLvl < 0)
					{
						this.qualityLvl = (qualityLevels).Length - 1;
					}
				}
				// The label reads qualityLevels at qualityLvl, so the index has to stay inside
				// that array.
				GUILayout.Box(qualityLevels[this.qualityLvl], "Button", new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(">>", new GUILayoutOption[]
				{
					GUILayout.Width((float)30),
					GUILayout.Height((float)30)
				}) && this.qualityLvl < (qualityLevels).Length)
				{
					this.qualityLvl++;
					if (this.qualityLvl > (qualityLevels).Length - 1)
					{
						this.qualityLvl = 0;
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.EndVertical();
			}
			else if (this.optionPage == 1)
			{
				GUILayout.BeginVertical("Label");
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)520)
				});
				GUILayout.Box("SHOW FPS", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)290),
					GUILayout.Height((float)30)
				});
				// The FPS toggle borrows shadowsCast for its OFF/ON text and saves immediately.
				if (GUILayout.Button(this.shadowsCast[this.fpsMode], new GUILayoutOption[]
				{
					GUILayout.Width((float)217),
					GUILayout.Height((float)30)
				}))
				{
					this.fpsMode = ((this.fpsMode != 0) ? 0 : 1);
					PlayerPrefs.SetInt("fps", this.fpsMode);
					if (this.fpsMode == 1)
					{
						this.showFPS = true;
					}
					else
					{
						this.showFPS = false;
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)520)
				});
				GUILayout.Box("INVERT MOUSE", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)290),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(this.invertOptions[this.inverted], new GUILayoutOption[]
				{
					GUILayout.Width((float)217),
					GUILayout.Height((float)30)
				}))
				{
					// The additional toggles flip between 0 and 1 and save at once, not through
					// SAVE.
					this.inverted = ((this.inverted != 0) ? 0 : 1);
					PlayerPrefs.SetInt("Inverted", this.inverted);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)520)
				});
				GUILayout.Box("TOGGLE ADS", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)290),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(this.toggleAdsOptions[this.toggleADS], new GUILayoutOption[]
				{
					GUILayout.Width((float)217),
					GUILayout.Height((float)30)
				}))
				{
					// ADS mode is saved and pushed to the player with SetAIM if one exists.
					this.toggleADS = ((this.toggleADS != 0) ? 0 : 1);
					PlayerPrefs.SetInt("ToggleAim", this.toggleADS);
					if (this.GM.netPlayer)
					{
						this.GM.netPlayer.BroadcastMessage("SetAIM");
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)520)
				});
				GUILayout.Box("SHOW BODY", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)290),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(this.noYes[this.localLegs], new GUILayoutOption[]
				{
					GUILayout.Width((float)217),
					GUILayout.Height((float)30)
				}))
				{
					this.localLegs = ((this.localLegs != 0) ? 0 : 1);
					PlayerPrefs.SetInt("LocalLegs", this.localLegs);
				}
				GUILayout.EndHorizontal();
				GUILayout.EndVertical();
			}
			else if (this.optionPage == 2)
			{
				// The scroll view content is 1170 pixels tall so all binding rows fit;
				// GUI.EndScrollView closes it at the end of the page.
				this.optionScroll = GUI.BeginScrollView(new Rect(0, 5, 535, 290), this.optionScroll, new Rect(0, 5, 290, 1170), false, true);
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("PLAYER MOVEMENT", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)507),
					GUILayout.Height((float)30)
				});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Move Forward", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				// Each action row has two bindings, slot 1 and slot 2; clicking a slot's button
				// passes that action and slot to cInput.ChangeKey.
				if (GUILayout.Button(cInput.GetText("up", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("up", 1);
				}
				if (GUILayout.Button(cInput.GetText("up", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("up", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Move Back", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("down", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("down", 1);
				}
				if (GUILayout.Button(cInput.GetText("down", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("down", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Move Left", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("left", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("left", 1);
				}
				if (GUILayout.Button(cInput.GetText("left", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("left", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Move Right", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("right", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("right", 1);
				}
				if (GUILayout.Button(cInput.GetText("right", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("right", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Sprint", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("run", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("run", 1);
				}
				if (GUILayout.Button(cInput.GetText("run", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("run", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Crouch", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("crouch", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("crouch", 1);
				}
				if (GUILayout.Button(cInput.GetText("crouch", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("crouch", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Jump", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("jump", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("jump", 1);
				}
				if (GUILayout.Button(cInput.GetText("jump", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("jump", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("COMBAT", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)507),
					GUILayout.Height((float)30)
				});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Fire weapon", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("fire", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("fire", 1);
				}
				if (GUILayout.Button(cInput.GetText("fire", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("fire", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Aim Down The Sights", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("aim", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("aim", 1);
				}
				if (GUILayout.Button(cInput.GetText("aim", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("aim", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Reload Weapon", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("reload", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("reload", 1);
				}
				if (GUILayout.Button(cInput.GetText("reload", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("reload", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Select Primary Weapon", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("primaryw", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("primaryw", 1);
				}
				if (GUILayout.Button(cInput.GetText("primaryw", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("primaryw", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Select Secondary Weapon", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("secondaryw", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("secondaryw", 1);
				}
				if (GUILayout.Button(cInput.GetText("secondaryw", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("secondaryw", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Melee Attack", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("melee", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("melee", 1);
				}
				if (GUILayout.Button(cInput.GetText("melee", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("melee", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Primary Grenade", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("primaryg", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("primaryg", 1);
				}
				if (GUILayout.Button(cInput.GetText("primaryg", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("primaryg", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Secondary Grenade", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("secondaryg", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("secondaryg", 1);
				}
				if (GUILayout.Button(cInput.GetText("secondaryg", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("secondaryg", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("INTERACT", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)507),
					GUILayout.Height((float)30)
				});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Scoreboard", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("sboard", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("sboard", 1);
				}
				if (GUILayout.Button(cInput.GetText("sboard", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("sboard", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Menu", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("menu", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("menu", 1);
				}
				if (GUILayout.Button(cInput.GetText("menu", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("menu", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("SCOPE", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)507),
					GUILayout.Height((float)30)
				});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Change reticle", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("reticle", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("reticle", 1);
				}
				if (GUILayout.Button(cInput.GetText("reticle", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("reticle", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Change reticle color", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("color", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("color", 1);
				}
				if (GUILayout.Button(cInput.GetText("color", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("color", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("LOOK", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)507),
					GUILayout.Height((float)30)
				});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Look Up", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("RotateUp", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("RotateUp", 1);
				}
				if (GUILayout.Button(cInput.GetText("RotateUp", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("RotateUp", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Look Down", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("RotateDown", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("RotateDown", 1);
				}
				if (GUILayout.Button(cInput.GetText("RotateDown", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("RotateDown", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Turn Left", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("RotateLeft", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("RotateLeft", 1);
				}
				if (GUILayout.Button(cInput.GetText("RotateLeft", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("RotateLeft", 2);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal("Box", new GUILayoutOption[]
				{
					GUILayout.Width((float)515)
				});
				GUILayout.Box("Turn Right", this.TDMSkin.customStyles[14], new GUILayoutOption[]
				{
					GUILayout.Width((float)200),
					GUILayout.Height((float)30)
				});
				if (GUILayout.Button(cInput.GetText("RotateRight", 1), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("RotateRight", 1);
				}
				if (GUILayout.Button(cInput.GetText("RotateRight", 2), new GUILayoutOption[]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)30)
				}))
				{
					cInput.ChangeKey("RotateRight", 2);
				}
				GUILayout.EndHorizontal();
				GUI.EndScrollView();
			}
		}
		else if (this.menuIndex == 4)
		{
			// The admin page lists every player in the room, including the local one.
			if (this.isAdmin && PhotonNetwork.countOfPlayers > 0)
			{
				GUILayout.BeginVertical("box");
				PhotonPlayer[] plist = PhotonNetwork.playerList;
				for (int i = 0; i < (plist).Length; i++)
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label("<size=12>" + plist[i].name + "</size>", this.TDMSkin.customStyles[3]);
					// Mute, kill, kick and ban each log through AdminLog and set alreadySent, so
					// only one of them goes out until the log request returns.
					if (GUILayout.Button("Mute", new GUILayoutOption[]
					{
						GUILayout.Width((float)50)
					}) && !this.alreadySent)
					{
						this.alreadySent = true;
						this.StartCoroutine(this.AdminLog("mute"));
						this.photonView.RPC("MutePlayer", plist[i]);
					}
					if (GUILayout.Button("Slap", new GUILayoutOption[]
					{
						GUILayout.Width((float)50)
					}))
					{
						// Slap goes out without the alreadySent check and without a log entry.
						this.photonView.RPC("SlapPlayer", plist[i]);
					}
					if (GUILayout.Button("Kill", new GUILayoutOption[]
					{
						GUILayout.Width((float)50)
					}) && !this.alreadySent)
					{
						this.alreadySent = true;
						this.StartCoroutine(this.AdminLog("kill"));
						this.photonView.RPC("KillPlayer", plist[i]);
					}
					if (GUILayout.Button("Kick", new GUILayoutOption[]
					{
						GUILayout.Width((float)50)
					}) && !this.alreadySent)
					{
						this.alreadySent = true;
						this.StartCoroutine(this.AdminLog("kick"));
						this.photonView.RPC("KickPlayer", plist[i]);
					}
					if (GUILayout.Button("Ban", new GUILayoutOption[]
					{
						GUILayout.Width((float)50)
					}) && !this.alreadySent)
					{
						this.alreadySent = true;
						this.StartCoroutine(this.AdminLog("ban"));
						// Ban sends the caller's name and the flag 1 to the target, which passes
						// both to GM.AdminBanPlayer after its own check.
						string myName = PhotonNetwork.player.name;
						int banned = 1;
						this.photonView.RPC("ABP", plist[i], new object[]
						{
							myName,
							banned
						});
					}
					GUILayout.EndHorizontal();
				}
				GUILayout.EndVertical();
			}
		}
		else if (this.menuIndex == 5)
		{
			this.customization.CustomMenuSelection();
		}
		GUILayout.EndArea();
	}
	/// <summary>
	/// Counts players by their "Team" property: 1 blue, 2 red; any other value is ignored.
	/// </summary>
	public virtual void CheckTeams()
	{
		this.blueTeam = 0;
		this.redTeam = 0;
		for (int i = 0; i < (PhotonNetwork.playerList).Length; i++)
		{
			PhotonPlayer pl = PhotonNetwork.playerList[i];
			if (object.Equals(pl.customProperties["Team"], 1))
			{
				this.blueTeam++;
			}
			if (object.Equals(pl.customProperties["Team"], 2))
			{
				this.redTeam++;
			}
		}
	}
	/// <summary>
	/// Runs every frame; once either team reaches killsLimit it picks the winner and starts the
	/// round end.
	/// </summary>
	public virtual void UpdateTeamScore()
	{
		if (PhotonNetwork.connected)
		{
			this.blueScore = System.Int32.Parse(PhotonNetwork.room.customProperties["bs"].ToString());
			this.redScore = System.Int32.Parse(PhotonNetwork.room.customProperties["rs"].ToString());
			// With killsLimit 50, blue 50 and red 48 give winningTeam 1; if both reach it, red is
			// chosen because its check runs second.
			if (this.blueScore >= this.killsLimit || this.redScore >= this.killsLimit)
			{
				if (this.restartMap)
				{
					return;
				}
				if (this.blueScore >= this.killsLimit)
				{
					this.winningTeam = 1;
				}
				if (this.redScore >= this.killsLimit)
				{
					this.winningTeam = 2;
				}
				this.StartCoroutine(this.GM.RoundEnds(this.winningTeam));
				// Set after starting the coroutine so later frames return early until a new map
				// resets it in Start.
				this.restartMap = true;
			}
		}
	}
	/// <summary>
	/// Death sequence: store the body, wait three seconds, mark unspawned, start a three-second
	/// countdown and open the menu, so JOIN GAME shows after six seconds.
	/// </summary>
	public virtual System.Collections.IEnumerator PlayerDead(GameObject ragdoll)
	{
		this.localRagdoll = ragdoll;
		// If the game is already over the body is removed at once.
		if (this.GM.isGameOver)
		{
			Object.Destroy(this.localRagdoll);
		}
		this.waiting = true;
		yield return new WaitForSeconds(3f);
		this.GM.isSpawn = false;
		this.StartCoroutine(this.Timer(3f));
		Screen.lockCursor = false;
		this.showMenu = true;
		// Per-death upload runs only for non-guests whose statistics loaded.
		if (!this.skipStats && this.errorMessage == string.Empty)
		{
			this.StartCoroutine(this.BaseStats());
		}
		// The kill streak resets on each death; the best streak is kept in ScoreManager.
		this.scoreManager.killStreak = 0;
		yield break;
	}
	public virtual void DestroyRagdoll()
	{
		Object.Destroy(this.localRagdoll);
	}
	/// <summary>
	/// Requests the stored statistics, signing the escaped name with an MD5 of the name plus ssb;
	/// the reply fills currentInfo and sets the rank.
	/// </summary>
	public virtual System.Collections.IEnumerator GetStatistics()
	{
		string myName = PhotonNetwork.player.name;
		string crypt = Md5.Sum(myName + this.ssb);
		string url = this.ssa + "&names=" + WWW.EscapeURL(myName) + "&hashs=" + crypt;
		WWW request = new WWW(url);
		yield return request;
		if (request.error == null)
		{
			string response = request.text.Trim();
			// A reply of "Nope", an empty one, or one longer than 300 characters sets bugIS 1 and
			// disconnects.
			if (response == "Nope" || response.Length > 300 || response == string.Empty)
			{
				if (PhotonNetwork.connected)
				{
					AU_ConnectionManager.bugIS = 1;
					PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
					PhotonNetwork.Disconnect();
					request.Dispose();
					yield break;
				}
			}
			else
			{
				string[] currentStats = response.Split(new char[]
				{
					","[0]
				});
				// Copies the fields in order; currentInfo holds nine entries.
				for (int i = 0; i < (currentStats).Length; i++)
				{
					this.currentInfo[i] = currentStats[i];
				}
			}
		}
		else
		{
			// A network error shows the error banner, sets bugIS 4 and disconnects.
			this.errorMessage = "Error:  ";
			AU_ConnectionManager.bugIS = 4;
			if (PhotonNetwork.connected)
			{
				PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
				PhotonNetwork.Disconnect();
			}
		}
		request.Dispose();
		// An empty first field means no user id came back, which also leads to a disconnect.
		if (string.IsNullOrEmpty(this.currentInfo[0]) && PhotonNetwork.connected)
		{
			PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
			PhotonNetwork.Disconnect();
		}
		if (!string.IsNullOrEmpty(this.currentInfo[0]))
		{
			this.GetCurrentRank();
		}
		yield break;
	}
	/// <summary>
	/// Thresholds grow as 1000 times the triangular numbers: 0, 1000, 3000, 6000, 10000, and so on.
	/// </summary>
	public virtual void GetCurrentRank()
	{
		this.totalScore = System.Int32.Parse(this.currentInfo[2]);
		this.rankSum = 0;
		this.currentRank = -1;
		// The rank is the count of thresholds at or below the score, minus one; a score of 3500
		// passes 0, 1000 and 3000, so the rank is 2.
		for (int i = 0; i < 101; i++)
		{
			int x = i * 1000 + this.rankSum;
			this.rankSum = x;
			this.rankScores[i] = x;
			if (x <= this.totalScore)
			{
				this.currentRank++;
			}
		}
		// The rank is published as "ra" so other clients can read it.
		Hashtable hashtable = new Hashtable();
		hashtable.Add("ra", this.currentRank);
		PhotonNetwork.player.SetCustomProperties(hashtable);
		this.rankScores = new int[0];
	}
	/// <summary>
	/// Per-death upload: stored totals plus this match's "sc", "ki" and "de" properties, signed
	/// with an MD5 of name, id and basi.
	/// </summary>
	public virtual System.Collections.IEnumerator BaseStats()
	{
		if (!this.skipStats && this.errorMessage == string.Empty)
		{
			this.userId = this.currentInfo[0];
			this.userName = this.currentInfo[1];
			// The "sc", "ki" and "de" properties must hold integer strings, or Int32.Parse throws
			// and the upload stops.
			this.scoreNow = System.Int32.Parse(this.currentInfo[2]) + System.Int32.Parse(PhotonNetwork.player.customProperties["sc"].ToString());
			this.killsNow = System.Int32.Parse(this.currentInfo[3]) + System.Int32.Parse(PhotonNetwork.player.customProperties["ki"].ToString());
			this.deathsNow = System.Int32.Parse(this.currentInfo[4]) + System.Int32.Parse(PhotonNetwork.player.customProperties["de"].ToString());
			string crypt = Md5.Sum(this.userName + this.userId + this.basi);
			string fullLink = this.baso + "&aa=" + WWW.EscapeURL(this.userName) + "&bb=" + this.scoreNow + "&cc=" + this.killsNow + "&dd=" + this.deathsNow + "&ee=" + this.userId + "&ff=" + crypt;
			WWW request = new WWW(fullLink);
			yield return request;
			request.Dispose();
		}
		yield break;
	}
	/// <summary>
	/// End-of-match upload: adds headshots, one match, the higher best streak and a win if
	/// playerTeam equals winningTeam, then zeroes the local totals.
	/// </summary>
	public virtual System.Collections.IEnumerator FinalStats()
	{
		if (this.localRagdoll)
		{
			Object.Destroy(this.localRagdoll);
		}
		if (!this.skipStats && this.errorMessage == string.Empty)
		{
			this.userId = this.currentInfo[0];
			this.userName = this.currentInfo[1];
			this.scoreNow = System.Int32.Parse(this.currentInfo[2]) + System.Int32.Parse(PhotonNetwork.player.customProperties["sc"].ToString());
			this.killsNow = System.Int32.Parse(this.currentInfo[3]) + System.Int32.Parse(PhotonNetwork.player.customProperties["ki"].ToString());
			this.deathsNow = System.Int32.Parse(this.currentInfo[4]) + System.Int32.Parse(PhotonNetwork.player.customProperties["de"].ToString());
			this.headshotsNow = System.Int32.Parse(this.currentInfo[5]) + this.scoreManager.headshots;
			this.matchesNow = System.Int32.Parse(this.currentInfo[6]) + 1;
			// The best streak sent is the larger of the stored value and this match's value.
			if (this.scoreManager.bestKillStreak > System.Int32.Parse(this.currentInfo[7]))
			{
				this.bestKillStreak = this.scoreManager.bestKillStreak;
			}
			else
			{
				this.bestKillStreak = System.Int32.Parse(this.currentInfo[7]);
			}
			if (this.playerTeam == this.winningTeam)
			{
				this.matchesWon = System.Int32.Parse(this.currentInfo[8]) + 1;
			}
			else
			{
				this.matchesWon = System.Int32.Parse(this.currentInfo[8]);
			}
			// This signature uses id, name, deaths, headshots and sati, a different field order
			// from BaseStats.
			string crypt = Md5.Sum(this.userId + this.userName + this.deathsNow + this.headshotsNow + this.sati);
			string fullLink = this.sato + "&aa=" + WWW.EscapeURL(this.userName) + "&bb=" + this.scoreNow + "&cc=" + this.killsNow + "&dd=" + this.deathsNow + "&ee=" + this.userId + "&hh=" + this.headshotsNow + "&kk=" + this.matchesNow + "&ll=" + this.bestKillStreak + "&tt=" + this.matchesWon + "&gg=" + crypt;
			WWW request = new WWW(fullLink);
			yield return request;
			request.Dispose();
			this.ResetStats();
		}
		yield break;
	}
	/// <summary>
	/// Clears the computed totals; currentInfo keeps the values fetched at start.
	/// </summary>
	public virtual void ResetStats()
	{
		this.scoreNow = 0;
		this.killsNow = 0;
		this.deathsNow = 0;
		this.headshotsNow = 0;
		this.matchesNow = 0;
		this.bestKillStreak = 0;
		this.matchesWon = 0;
	}
	/// <summary>
	/// Counts down once per frame; with value 3 and 60 fps it ends after about 180 frames and then
	/// clears waiting.
	/// </summary>
	public virtual System.Collections.IEnumerator Timer(float value)
	{
		this.spawnWait = value;
		while (this.spawnWait > 0)
		{
			this.spawnWait -= Time.deltaTime;
			yield return null;
		}
		this.waiting = false;
		yield break;
	}
	/// <summary>
	/// Asks the backend whether the local player is an admin, signed with an MD5 of the name plus
	/// parc.
	/// </summary>
	public virtual System.Collections.IEnumerator Paarbaudam()
	{
		if (!this.alreadySent)
		{
			this.alreadySent = true;
			string myName = PhotonNetwork.player.name;
			string crypt = Md5.Sum(myName + this.parc);
			string prList = this.parb + "&user=" + WWW.EscapeURL(myName) + "&fir=" + SplashScreen.firstParam + "&sec=" + SplashScreen.secondParam + "&hashs=" + crypt;
			WWW wp = new WWW(prList);
			yield return wp;
			if (wp.error == null)
			{
				// The reply "atrasts" opens the admin page; any other successful reply sets bugIS
				// 3 and disconnects.
				if (wp.text == "atrasts")
				{
					this.menuIndex = 4;
				}
				else if (PhotonNetwork.connected)
				{
					AU_ConnectionManager.bugIS = 3;
					PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
					PhotonNetwork.Disconnect();
				}
			}
			// A network error leaves the page unchanged; either way the latch is released
			// afterwards.
			wp.Dispose();
			this.alreadySent = false;
		}
		yield break;
	}
	/// <summary>
	/// Records an admin action with the admin's name, signed with an MD5 of the name plus adml,
	/// then releases the alreadySent latch.
	/// </summary>
	public virtual System.Collections.IEnumerator AdminLog(string lastAction)
	{
		string myName = PhotonNetwork.player.name;
		string crypt = Md5.Sum(myName + this.adml);
		string url = this.adl + "&adm=" + WWW.EscapeURL(myName) + "&action=" + lastAction + "&hashs=" + crypt;
		WWW request = new WWW(url);
		yield return request;
		request.Dispose();
		this.alreadySent = false;
		yield break;
	}
	// Runs an admin's remote call only when the backend knows its sender as an admin.
	private System.Collections.IEnumerator FromAdmin(PhotonPlayer sender, System.Action action)
	{
		// Uses the same request as Paarbaudam but with the sender's name; an error or any other
		// reply drops the action silently.
		string crypt = Md5.Sum(sender.name + this.parc);
		WWW wp = new WWW(this.parb + "&user=" + WWW.EscapeURL(sender.name) + "&fir=" + SplashScreen.firstParam + "&sec=" + SplashScreen.secondParam + "&hashs=" + crypt);
		yield return wp;
		if (wp.error == null && wp.text == "atrasts")
		{
			action();
		}
		wp.Dispose();
		yield break;
	}
	/// <summary>
	/// Runs on the target client; PhotonMessageInfo supplies the sender whose admin status
	/// FromAdmin checks.
	/// </summary>
	[RPC]
	public virtual void KillPlayer(PhotonMessageInfo info)
	{
		this.StartCoroutine(this.FromAdmin(info.sender, this.GM.KillByAdmin));
	}
	/// <summary>
	/// Kick request, run only after the sender passes the admin check.
	/// </summary>
	[RPC]
	public virtual void KickPlayer(PhotonMessageInfo info)
	{
		this.StartCoroutine(this.FromAdmin(info.sender, this.GM.KickAdmin));
	}
	/// <summary>
	/// Slap request, checked like the others even though the sender's button is unguarded.
	/// </summary>
	[RPC]
	public virtual void SlapPlayer(PhotonMessageInfo info)
	{
		this.StartCoroutine(this.FromAdmin(info.sender, this.GM.SlapFromAdmin));
	}
	/// <summary>
	/// The lambda defers starting GM.AdminBanPlayer until the check passes, then passes it the
	/// caller's name and ban flag.
	/// </summary>
	[RPC]
	public virtual void ABP(string callBy, int instaBan, PhotonMessageInfo info)
	{
		this.StartCoroutine(this.FromAdmin(info.sender, () => this.StartCoroutine(this.GM.AdminBanPlayer(callBy, instaBan))));
	}
	/// <summary>
	/// Mute request, run only after the sender passes the admin check.
	/// </summary>
	[RPC]
	public virtual void MutePlayer(PhotonMessageInfo info)
	{
		this.StartCoroutine(this.FromAdmin(info.sender, this.GM.AdminMutePlayer));
	}
}
