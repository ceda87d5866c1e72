/*
 * Runs the in-match overlay menu and an optional frame-rate readout. The menu is an immediate-mode
 * OnGUI screen whose pages (status, class choice, settings, admin tools, weapon customization) are
 * picked by menuIndex. Start loads saved preferences and the room's recon-only flag, fetches the
 * player's stored statistics from a web endpoint and publishes a rank as a player property, then
 * opens the menu four seconds later. PlayerDead, FinalStats and the [RPC] handlers are entry
 * points for other code. A death reopens the menu behind a countdown and posts running totals,
 * while admin RPCs act only after the receiving client confirms the sender through the same web
 * check that opens the admin page. The drawing code and these coroutines share state such as
 * currentInfo, canAdmin and waiting.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Inheriting Photon.MonoBehaviour provides the photonView through which InGameMenu sends admin
/// RPCs; the [RPC] methods below are what the target client runs when one arrives.
/// </summary>
[System.Serializable]
public class AU_InGameMenu : Photon.MonoBehaviour
{
    /// <summary>
    /// Range 0 to 1 from its slider. It is applied to AudioListener.volume while the GENERAL tab is
    /// drawn, and SAVE or RESET writes it as "AudioVolume".
    /// </summary>
    private float volume = 1f;
    /// <summary>
    /// Used as an index into QualitySettings.names, so the default of 3 needs at least four
    /// configured quality levels.
    /// </summary>
    private int qualityLevel = 3;
    public GUISkin guiSKin;
    public AU_GameManager GM;
    /// <summary>
    /// When true, OnGUI draws the menu unless the scoreboard key is held. The X, RESUME and JOIN
    /// GAME buttons clear it.
    /// </summary>
    public bool Menu;
    /// <summary>
    /// Stays false until Start's four-second delay ends, so the menu key does nothing right after
    /// joining.
    /// </summary>
    public bool canUse;
    /// <summary>
    /// Copied to MouseLook.Sensitivity on SAVE or RESET, but only while a local player object
    /// exists.
    /// </summary>
    private float sensitivity = 2f;
    public GameObject localRagdoll;
    /// <summary>
    /// True from PlayerDead until Timer finishes. While true, RESUME or JOIN GAME is replaced by a
    /// WAIT button whose click is ignored.
    /// </summary>
    public bool waiting;
    /// <summary>
    /// Seconds left on the respawn countdown, shown on the WAIT button with two decimals.
    /// </summary>
    private float deadWait;
    private float viewFOV = 80f;
    /// <summary>
    /// Index into resolution. Start points it at the entry matching the current window size, or
    /// leaves it at 0 when none matches.
    /// </summary>
    private int resSelected;
    /// <summary>
    /// Class passed to GM.SpawnPlayer: 0 for ASSAULT, 1 for RECON and 2 for SUPPORT, matching the
    /// class page rows. It is persisted under "ManaKlasse".
    /// </summary>
    private int localClass;
    public ScoreManager scoreManager;
    /// <summary>
    /// Guard shared by Paarbaudam, AdminLog and the gated admin buttons. While a check or log
    /// request is in flight, it blocks another gated action.
    /// </summary>
    private bool canAdmin;
    private int showlegs;
    /// <summary>
    /// This and the other OFF/ON arrays are indexed directly by 0/1 ints, so those ints must stay 0
    /// or 1 for the button labels to be looked up.
    /// </summary>
    private string[] _showLegs = new string[] { "OFF", "ON" };
    private int inverted;
    private string[] _isInverted = new string[] { "OFF", "ON" };
    private int vsyncSelected;
    private string[] _vsync = new string[] { "OFF", "ON" };
    private string[] _antiAliasing = new string[] { " OFF ", "AA x2", "AA x4", "AA x8" };
    private int antiAliasingSelected = 3;
    private int fullscreenSelected;
    private string[] _fullscreen = new string[] { "OFF", "ON" };
    public GUISkin TDMSkin;
    /// <summary>
    /// Page shown: 1 status, 2 class, 3 settings, 4 admin, 5 customization. Only the menu buttons
    /// and a successful Paarbaudam change it.
    /// </summary>
    private int menuIndex;
    private string[] _fps = new string[] { "OFF", "ON" };
    private int fpsSelected;
    private bool showfps;
    /// <summary>
    /// Seconds between FPS readout refreshes.
    /// </summary>
    private float updateRate = 1f;
    /// <summary>
    /// Sum of the per-frame rates since the last refresh; dividing it by frames gives the displayed
    /// average.
    /// </summary>
    private float accum;
    private int frames;
    private float fpsTimeleft;
    private string fpsText;
    public GUIStyle fpsSkin;
    private Vector2 SettingsScrollViewVector;
    /// <summary>
    /// Settings tab: 0 GENERAL, 1 ADDITIONAL, 2 CONTROLS. It also decides which group RESET clears.
    /// </summary>
    private int settingsIndex;
    /// <summary>
    /// Filled from Screen.resolutions in Start; resSelected indexes it.
    /// </summary>
    private Resolution[] resolution;
    private string[] _toggleAds = new string[] { "OFF", "ON" };
    private int toggleADS;
    /// <summary>
    /// Set from the room property "ro". It hides the ASSAULT and SUPPORT rows and forces class 1.
    /// </summary>
    private bool reconOnly;
    private string statusText;
    /// <summary>
    /// These serialized strings are set in the inspector and only serve to build request URLs and
    /// the extra text hashed with them. ssa/ssb belong to the statistics read, adl/adml to admin
    /// logging, parb/parc to the admin check, sato/sati to the end-of-match post and baso/basi to
    /// the post after a death.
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
    /// totalScore is the stored score parsed by GetCurrentRank, and currentRank is the level it
    /// derives and publishes as "ra".
    /// </summary>
    private int totalScore;
    private int currentRank;
    private int rankSum;
    /// <summary>
    /// Cumulative score thresholds filled by GetCurrentRank, with 101 entries for levels 0 to 100.
    /// </summary>
    private int[] rankScores = new int[101];
    public Customization customization;
    private bool skipStats;
    private bool admin;
    /// <summary>
    /// Comma-separated fields from the statistics reply. As BaseStats and FinalStats read them: 0
    /// id, 1 name, 2 score, 3 kills, 4 deaths, 5 headshots, 6 matches, 7 best kill streak, 8
    /// matches won.
    /// </summary>
    private string[] currentInfo = new string[9];
    private string userId;
    private string userName;
    /// <summary>
    /// Totals built for the next stats post; ResetStats zeroes them after FinalStats posts.
    /// </summary>
    private int scoreNow;
    private int killsNow;
    private int deathsNow;
    private int headshotsNow;
    private int matchesNow;
    private int bestKillStreak;
    private int matchesWon;
    /// <summary>
    /// Becomes non-empty once the statistics request fails. That shows the error banner and stops
    /// BaseStats and FinalStats from posting.
    /// </summary>
    private string ErrorMessage = string.Empty;

    /// <summary>
    /// Runs once as a coroutine. The room flag decides whether a saved class is read at all, and
    /// preferences are loaded before the quality level is applied.
    /// </summary>
    public IEnumerator Start()
    {
        menuIndex = 1;
        canAdmin = false;
        Menu = false;
        canUse = false;

        // Publishes Team 0 for this player as a custom property.
        ExitGames.Client.Photon.Hashtable playerProps = new ExitGames.Client.Photon.Hashtable();
        playerProps.Add("Team", 0);
        PhotonNetwork.player.SetCustomProperties(playerProps);

        // object.Equals compares the stored value with "ON" by value, so any other value leaves
        // class selection open.
        if (object.Equals(PhotonNetwork.room.customProperties["ro"], "ON"))
        {
            reconOnly = true;
            localClass = 1;
        }
        else
        {
            if (PlayerPrefs.HasKey("ManaKlasse"))
            {
                localClass = PlayerPrefs.GetInt("ManaKlasse");
            }
            // Out-of-range saved values fall back to 0 (ASSAULT); for example, a stored 5 becomes
            // 0.
            if (localClass > 2 || localClass < 0)
                { localClass = 0; };
        }

        resolution = Screen.resolutions;
        // When no listed resolution matches the window size, resSelected stays 0, and SAVE would
        // then apply the first listed mode.
        for (int i = 0; i < resolution.Length; i++) if (resolution[i].width == Screen.width && resolution[i].height == Screen.height) resSelected = i;
        fullscreenSelected = Screen.fullScreen ? 1 : 0;


        // Get player preferences
        if (PlayerPrefs.HasKey("fps")) fpsSelected = PlayerPrefs.GetInt("fps");
        // Only the value 1 turns the counter on.
        if (fpsSelected == 1) showfps = true;
        if (PlayerPrefs.HasKey("Sensitivity")) sensitivity = PlayerPrefs.GetFloat("Sensitivity");
        // The saved volume is applied at once instead of waiting for the settings page to be
        // opened.
        if (PlayerPrefs.HasKey("AudioVolume")) { volume = PlayerPrefs.GetFloat("AudioVolume"); AudioListener.volume = volume; }
        if (PlayerPrefs.HasKey("ToggleAim")) toggleADS = PlayerPrefs.GetInt("ToggleAim");
        if (PlayerPrefs.HasKey("QualityLevel")) qualityLevel = PlayerPrefs.GetInt("QualityLevel");
        if (PlayerPrefs.HasKey("FOV")) viewFOV = PlayerPrefs.GetFloat("FOV");
        if (PlayerPrefs.HasKey("LocalLegs")) showlegs = PlayerPrefs.GetInt("LocalLegs");
        if (PlayerPrefs.HasKey("Inverted")) inverted = PlayerPrefs.GetInt("Inverted");

        // The false argument tells Unity not to apply the expensive quality changes right away.
        QualitySettings.SetQualityLevel(qualityLevel, false);
        // Admin and guest flags come from the connection manager; guests skip all statistics
        // requests.
        admin = AU_ConnectionManager.isAdmin;
        skipStats = AU_ConnectionManager.isGuest;
        ErrorMessage = string.Empty;


        // For registered players, GetStatistics publishes the rank property "ra" when the fetch
        // succeeds.
        if (!skipStats)
        {
            StartCoroutine(GetStatistics());
        }
        else
        {
            // Guests fetch no statistics, so they publish rank 0 directly.
            ExitGames.Client.Photon.Hashtable resetKillstreak = new ExitGames.Client.Photon.Hashtable();
            resetKillstreak.Add("ra", 0);
            PhotonNetwork.player.SetCustomProperties(resetKillstreak);
        }

        // Four-second delay before the menu first appears and the menu key starts working.
        yield return new WaitForSeconds(4);
        Menu = true;
        canUse = true;
    }


    /// <summary>
    /// Opens the menu on the "menu" key and keeps the rolling FPS average.
    /// </summary>
    public void Update()
    {
        // Inputmanager open menu
        if (cInput.GetKeyDown("menu") && canUse)
        {
            Menu = true;
            // Unlocks the cursor so the menu can be clicked; every closing path locks it again.
            Screen.lockCursor = false;
        }

        // FPS Counter
        if (showfps)
        {
            fpsTimeleft = fpsTimeleft - Time.deltaTime;
            // Time.timeScale / Time.deltaTime is this frame's rate; at timeScale 1 and a deltaTime
            // of 0.02 it adds 50.
            accum = accum + Time.timeScale / Time.deltaTime;
            ++frames;

            // fpsTimeleft starts at 0, so the first counted frame gives a one-frame reading. After
            // that each readout averages updateRate (1 s) of frames: 60 frames each adding about
            // 60 shows "60".
            if (fpsTimeleft <= 0)
            {
                fpsText = "" + (accum / frames).ToString("F0");
                fpsTimeleft = updateRate;
                accum = 0;
                frames = 0;
            }
        }
    }


    /// <summary>
    /// Unity calls this for each GUI event, so everything here is rebuilt several times per frame.
    /// </summary>
    public void OnGUI()
    {
        // Holding the scoreboard key hides the menu so it does not cover the scoreboard.
        if ((Menu) && (!cInput.GetKey("sboard"))) InGameMenu();

        if (showfps)
        {
            // Drawn independently of the menu, in the top-left corner.
            Outline.DrawShadow(new Rect(0, 0, 100, 80), new GUIContent(fpsText), fpsSkin, Color.green, Color.black, new Vector2(0.5f, 0.5f));
        }
    }
    /// <summary>
    /// Draws the menu as three GUILayout areas: a title bar, a left button column that depends on
    /// menuIndex, and a right content panel. Each Begin call needs its matching End on every
    /// branch, or Unity reports layout errors.
    /// </summary>
    public void InGameMenu()
    {
        // The skin is set before the roundEnded check, so it is in place even when nothing else is
        // drawn.
        GUI.skin = TDMSkin;
        if (GM.roundEnded)
            return;

        // PingPong sweeps the label alpha between 0.4 and 1.2 over time. This edits TDMSkin's
        // label style itself, so every label using that skin pulses.
        TDMSkin.label.normal.textColor = new Color(0.5f, 0.7f, 1f, 0.4f + Mathf.PingPong(Time.time, 0.8f));

        if (ErrorMessage != string.Empty)
        {
            // Centred 400-pixel banner at the top while ErrorMessage is set.
            GUILayout.BeginArea(new Rect((Screen.width / 2) - 200, 15, 400, 30), string.Empty, "Box");
            GUILayout.Label("<size=16>ERROR: Can't connect to database... </size>", GUILayout.Width(400), GUILayout.Height(30));
            GUILayout.EndArea();
        }

        // Title bar, 698 pixels wide, starting 350 pixels left of the screen centre.
        GUILayout.BeginArea(new Rect((Screen.width / 2) - 350, (Screen.height / 2) - (340 / 2), 698, 45), string.Empty, "Box");
        // Close button with the same effect as RESUME, shown on every page.
        if (GUI.Button(new Rect(660, 10, 27, 25), "<size=14>X</size>"))
        {
            menuIndex = 1;
            Screen.lockCursor = true;
            Menu = false;
        }
        if (menuIndex == 1)
            GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> INGAME MENU</size></b>");
        else if (menuIndex == 2)
            GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> CLASS SELECTION</size></b>");
        else if (menuIndex == 3)
            GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> SETTINGS</size></b>");
        else if (menuIndex == 4)
            GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> ADMINISTRATION</size></b>");
        else if (menuIndex == 5)
            GUI.Label(new Rect(10, 12, 269, 50), "<b><size=18> CUSTOMIZATION</size></b>");
        GUILayout.EndArea();


        // Left column, 158 pixels wide, starting at the same x as the title bar.
        GUILayout.BeginArea(new Rect((Screen.width / 2) - 350, (Screen.height / 2) - (250 / 2), 158, 300), string.Empty, TDMSkin.customStyles[8]);
        GUILayout.BeginVertical();

        // The settings page replaces the normal left buttons with tab selectors, SAVE, RESET and
        // BACK.
        if (menuIndex == 3)
        {
            if (GUILayout.Button("GENERAL", GUILayout.Width(150), GUILayout.Height(35))) settingsIndex = 0;
            if (GUILayout.Button("ADDITIONAL", GUILayout.Width(150), GUILayout.Height(35))) settingsIndex = 1;
            if (GUILayout.Button("CONTROLS", GUILayout.Width(150), GUILayout.Height(35))) settingsIndex = 2;
            
            GUILayout.FlexibleSpace();
            
            // SAVE appears only on the GENERAL tab; the ADDITIONAL toggles write their preferences
            // as soon as each is pressed.
            if (settingsIndex == 0)
                if (GUILayout.Button("SAVE", TDMSkin.customStyles[17], GUILayout.Width(150), GUILayout.Height(35)))
                {
                    // Applies and persists quality, FOV, sensitivity and volume, then sets the
                    // chosen resolution and fullscreen mode.
                    QualitySettings.SetQualityLevel(qualityLevel, false);
                    PlayerPrefs.SetInt("QualityLevel", qualityLevel);
					
					PlayerPrefs.SetFloat("FOV", viewFOV);
					if (GM.netPlayer)
					{
                    	GM.netPlayer.BroadcastMessage("SetFOV");
                    	// FOV values above 85 also broadcast OverFovLimit; DontRequireReceiver
                    	// means no receiver is needed for that message.
                    	if(viewFOV > 85) GM.netPlayer.BroadcastMessage("OverFovLimit", SendMessageOptions.DontRequireReceiver);
                	}
					
					PlayerPrefs.SetFloat("Sensitivity", sensitivity);
                    // MouseLook.Sensitivity is static and is only updated here while a local
                    // player object exists.
                    if (GM.netPlayer) MouseLook.Sensitivity = sensitivity;

                    PlayerPrefs.SetFloat("AudioVolume", volume);

                    // Applies resSelected with the fullscreen flag; with resSelected 2 and
                    // fullscreenSelected 1, the third listed mode is set fullscreen.
                    if (fullscreenSelected == 1) Screen.SetResolution(resolution[resSelected].width, resolution[resSelected].height, true);
                    if (fullscreenSelected == 0) Screen.SetResolution(resolution[resSelected].width, resolution[resSelected].height, false);
                }
            
			// RESET acts on whichever tab is currently shown.
			if (GUILayout.Button("RESET", TDMSkin.customStyles[19], GUILayout.Width(150), GUILayout.Height(35)))
                if (settingsIndex == 0)
                {
                    //reset settings
                    viewFOV = 80f;
                    sensitivity = 2f;
                    volume = 1f;
                    qualityLevel = 3;
                    // resSelected is reset, but the screen mode only changes on a later SAVE. The
                    // reset volume takes effect on the next draw, because the GENERAL tab assigns
                    // AudioListener.volume from the field.
                    resSelected = 0;

                    QualitySettings.SetQualityLevel(qualityLevel, false);
                    PlayerPrefs.SetFloat("FOV", viewFOV);
                    PlayerPrefs.SetFloat("Sensitivity", sensitivity);
                    PlayerPrefs.SetFloat("AudioVolume", volume);
                    PlayerPrefs.SetInt("QualityLevel", qualityLevel);

                    if (GM.netPlayer) GM.netPlayer.BroadcastMessage("SetFOV");
                    if (GM.netPlayer) MouseLook.Sensitivity = sensitivity;

                }
                else if (settingsIndex == 1)
                {
                    //reset settings
                    vsyncSelected = 0;
                    // Writes fps, Inverted, ToggleAim and LocalLegs back as 0 and asks the local
                    // player object to re-read the aim mode.
                    antiAliasingSelected = 0;
                    fpsSelected = 0;
                    showfps = false;
                    inverted = 0;
                    showlegs = 0;
                    toggleADS = 0;
                    PlayerPrefs.SetInt("fps", 0);
                    PlayerPrefs.SetInt("Inverted", 0);
                    PlayerPrefs.SetInt("ToggleAim", toggleADS);
                    if (GM.netPlayer) GM.netPlayer.BroadcastMessage("SetAIM");
                    PlayerPrefs.SetInt("LocalLegs", 0);
                }
                else if (settingsIndex == 2)
                {
                    //reset settings
                    cInput.ResetInputs();
                }

            // BACK returns to the status page but keeps settingsIndex, so reopening settings shows
            // the last tab.
            if (GUILayout.Button("BACK", GUILayout.Width(150), GUILayout.Height(35))) menuIndex = 1;   //if button pressed, exit
        }
        //customization
        else if (menuIndex == 5)
        {
            // These tabs only set customization.selected; the right panel's content on page 5
            // comes from customization.CustomMenuSelection.
            if (GUILayout.Button("PRIMARY", GUILayout.Width(150), GUILayout.Height(35))) customization.selected = 0;
            if (GUILayout.Button("SECONDARY", GUILayout.Width(150), GUILayout.Height(35))) customization.selected = 1;
            if (GUILayout.Button("NADES | SKILLS", GUILayout.Width(150), GUILayout.Height(35))) customization.selected = 2;

            GUILayout.FlexibleSpace();

            if (GUILayout.Button("SAVE", TDMSkin.customStyles[17], GUILayout.Width(150), GUILayout.Height(35)))
            {
				// SAVE stores the loadout and returns to the class page but leaves
				// customization.show as it is, while BACK clears it without saving.
				customization.SaveCurrentWeapons();
                menuIndex = 2;
            }

            if (GUILayout.Button("BACK", GUILayout.Width(150), GUILayout.Height(35)))  //if button pressed, exit
            {
				customization.show = false;
                menuIndex = 2;
            }
        }
        // Pages 1, 2 and 4 share this column of main buttons.
        if (menuIndex != 5 && menuIndex != 3)
        {

            if (GM.playerInGame)
            {
                // While waiting, the button is drawn but its click result is discarded.
                if (waiting) GUILayout.Button("  WAIT...", TDMSkin.customStyles[9], GUILayout.Width(150), GUILayout.Height(35));
                else if (GUILayout.Button("RESUME", TDMSkin.customStyles[17], GUILayout.Width(150), GUILayout.Height(35)))    //if button pressed, exit
                {
                    menuIndex = 1;
                    Screen.lockCursor = true;
                    Menu = false;
                }
            }
            else if (waiting) GUILayout.Button("WAIT " + deadWait.ToString("F2"), TDMSkin.customStyles[9], GUILayout.Width(150), GUILayout.Height(35));
            else if (GUILayout.Button("JOIN GAME", TDMSkin.customStyles[17], GUILayout.Width(150), GUILayout.Height(35)))    //if button pressed, exit
            {
                // Removes the body from the last death before spawning again.
                if(localRagdoll) Destroy(localRagdoll);
                menuIndex = 1;
                Screen.lockCursor = true;
                Menu = false;
                // Spawns with the class currently chosen, so a change made on the class page takes
                // effect on the next join.
                GM.SpawnPlayer(localClass);
                GM.playerInGame = true;
            }
            if (GUILayout.Button("CLASS", TDMSkin.customStyles[18], GUILayout.Width(150), GUILayout.Height(35))) menuIndex = 2;
            if (GUILayout.Button("SETTINGS", TDMSkin.customStyles[18], GUILayout.Width(150), GUILayout.Height(35))) menuIndex = 3;
            // The && chain is evaluated left to right. The button is drawn only for non-guest
            // admins, and a click starts the check only when no admin request is pending.
            if (!skipStats && admin && GUILayout.Button("ADMIN MENU", TDMSkin.customStyles[18], GUILayout.Width(150), GUILayout.Height(35)) && !canAdmin)
                StartCoroutine(Paarbaudam());

            GUILayout.FlexibleSpace();
            if (GUILayout.Button("DISCONNECT", TDMSkin.customStyles[18], GUILayout.Width(150), GUILayout.Height(35)))   //if button pressed, exit
            {
                if (PhotonNetwork.connected)
                {
                    // Clears this player's buffered RPCs before leaving the room.
                    PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
                    PhotonNetwork.Disconnect();
                }
            }
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();



        // Right content panel, 540 pixels wide.
        GUILayout.BeginArea(new Rect((Screen.width / 2) - 192, (Screen.height / 2) - (250 / 2), 540, 300), string.Empty, TDMSkin.customStyles[8]);

        // Game Status
        if (menuIndex == 1)
        {
			
            // Status rows need a live connection. The room is expected to carry "g", shown as the
            // mode, and "m", where "ON" shows map rotation as enabled.
            if (PhotonNetwork.connected)
            {
                GUILayout.BeginHorizontal(TDMSkin.customStyles[8], GUILayout.Width(533));
                GUILayout.Label(" <size=13>Game Name  </size>", TDMSkin.customStyles[7], GUILayout.Width(150), GUILayout.Height(25));
                GUILayout.Space(5);
                GUILayout.Box(PhotonNetwork.room.name, TDMSkin.customStyles[13], GUILayout.Width(365), GUILayout.Height(25));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal(TDMSkin.customStyles[8], GUILayout.Width(533));
                GUILayout.Label(" <size=13>Game Mode  </size>", TDMSkin.customStyles[7], GUILayout.Width(150), GUILayout.Height(25));
                GUILayout.Space(5);
                GUILayout.Box(PhotonNetwork.room.customProperties["g"].ToString(), TDMSkin.customStyles[13], GUILayout.Width(365), GUILayout.Height(25));
                GUILayout.EndHorizontal();

                if (PhotonNetwork.room.customProperties["m"].ToString() == "ON")
                {
                    GUILayout.BeginHorizontal(TDMSkin.customStyles[8], GUILayout.Width(533));
                    GUILayout.Label(" <size=13>Map Rotation  </size>", TDMSkin.customStyles[7], GUILayout.Width(150), GUILayout.Height(25));
                    GUILayout.Space(5);
                    GUILayout.Box("Enabled", TDMSkin.customStyles[13], GUILayout.Width(365), GUILayout.Height(25));
                    GUILayout.EndHorizontal();
                }
                else
                {
                    GUILayout.BeginHorizontal(TDMSkin.customStyles[8], GUILayout.Width(533));
                    GUILayout.Label(" <size=13>Map Rotation  </size>", TDMSkin.customStyles[7], GUILayout.Width(150), GUILayout.Height(25));
                    GUILayout.Space(5);
                    GUILayout.Box("Disabled", TDMSkin.customStyles[13], GUILayout.Width(365), GUILayout.Height(25));
                    GUILayout.EndHorizontal();
                }

                // The friendly fire and headshot-only rows show fixed text; only the recon row
                // reflects a room setting.
                GUILayout.BeginHorizontal(TDMSkin.customStyles[8], GUILayout.Width(533));
                GUILayout.Label(" <size=13>Friendly Fire  </size>", TDMSkin.customStyles[7], GUILayout.Width(150), GUILayout.Height(25));
                GUILayout.Space(5);
                GUILayout.Box("Disabled", TDMSkin.customStyles[13], GUILayout.Width(365), GUILayout.Height(25));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal(TDMSkin.customStyles[8], GUILayout.Width(533));
                GUILayout.Label(" <size=13>Only Headshots  </size>", TDMSkin.customStyles[7], GUILayout.Width(150), GUILayout.Height(25));
                GUILayout.Space(5);
                GUILayout.Box("Disabled", TDMSkin.customStyles[13], GUILayout.Width(365), GUILayout.Height(25));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal(TDMSkin.customStyles[8], GUILayout.Width(533));
                GUILayout.Label(" <size=13>Only Recon Class </size>", TDMSkin.customStyles[7], GUILayout.Width(150), GUILayout.Height(25));
                GUILayout.Space(5);
                if (reconOnly)
                    GUILayout.Box("Enabled", TDMSkin.customStyles[13], GUILayout.Width(365), GUILayout.Height(25));
                else
                    GUILayout.Box("Disabled", TDMSkin.customStyles[13], GUILayout.Width(365), GUILayout.Height(25));
                GUILayout.EndHorizontal();
            }
        }

        // Class
        else if (menuIndex == 2)
        {
            // In recon-only rooms just the RECON row is drawn.
            if (!reconOnly)
            {
                GUILayout.BeginHorizontal("Box");

                // The selected class is drawn with style 5 and clicking it again changes nothing.
                // Clicking another class selects it and saves it to PlayerPrefs.
                if (localClass == 0)
                {
                    if (GUILayout.Button("ASSAULT", TDMSkin.customStyles[5], GUILayout.Width(484), GUILayout.Height(35)))
                    {
                        localClass = 0;
                    }
                }
                else if (GUILayout.Button("ASSAULT", GUILayout.Width(484), GUILayout.Height(35)))
                {
                    localClass = 0;
                    PlayerPrefs.SetInt("ManaKlasse", localClass);
                }
                // The unlabelled icon button opens page 5 with this class's loadout (index 0)
                // loaded and shown.
                if (GUILayout.Button("", guiSKin.customStyles[2], GUILayout.Width(35), GUILayout.Height(35)))
				{
					menuIndex = 5;
                    customization.LoadCurrentWeapons(0);
					customization.show = true;
				}
					

                GUILayout.EndHorizontal();
            }
            GUILayout.BeginHorizontal("Box");

            if (localClass == 1)
            {
                if (GUILayout.Button("RECON", TDMSkin.customStyles[5], GUILayout.Width(484), GUILayout.Height(35)))
                {
                    localClass = 1;
                }
            }
            else if (GUILayout.Button("RECON", GUILayout.Width(484), GUILayout.Height(35)))
            {
                localClass = 1;
                PlayerPrefs.SetInt("ManaKlasse", localClass);
            }
            if (GUILayout.Button("", guiSKin.customStyles[2], GUILayout.Width(35), GUILayout.Height(35)))
			{
				menuIndex = 5;
                customization.LoadCurrentWeapons(1);
				customization.show = true;
			}
            GUILayout.EndHorizontal();

            if (!reconOnly)
            {
                GUILayout.BeginHorizontal("Box");

                if (localClass == 2)
                {
                    if (GUILayout.Button("SUPPORT", TDMSkin.customStyles[5], GUILayout.Width(484), GUILayout.Height(35)))
                    {
                        localClass = 2;
                    }
                }
                else if (GUILayout.Button("SUPPORT", GUILayout.Width(484), GUILayout.Height(35)))
                {
                    localClass = 2;
                    PlayerPrefs.SetInt("ManaKlasse", localClass);
                }
                if (GUILayout.Button("", guiSKin.customStyles[2], GUILayout.Width(35), GUILayout.Height(35)))
				{
					menuIndex = 5;
                    customization.LoadCurrentWeapons(2);
					customization.show = true;
				}

                GUILayout.EndHorizontal();
            }
        }

        // Settings
        else if (menuIndex == 3)
        {
            // The sliders use absolute GUI rectangles inside the area, while the rows below use
            // GUILayout; Space(160) pushes those rows below the sliders.
            if (settingsIndex == 0)
            {
                GUI.Label(new Rect(10, 20, 100, 20), "FIELD OF VIEW ", TDMSkin.customStyles[15]);
                // Slider ranges: FOV 70 to 110, sensitivity 0 to 10, volume 0 to 1.
                viewFOV = GUI.HorizontalSlider(new Rect(120, 25, 320, 30), viewFOV, 70f, 110f);
                GUI.Box(new Rect(450, 20, 80, 20), viewFOV.ToString("F1"), TDMSkin.customStyles[3]);
                GUI.Label(new Rect(10, 100, 100, 20), "SENSITIVITY ", TDMSkin.customStyles[15]);
                sensitivity = GUI.HorizontalSlider(new Rect(120, 105, 320, 30), sensitivity, 0F, 10F);
                GUI.Box(new Rect(450, 100, 80, 20), sensitivity.ToString("F2"), TDMSkin.customStyles[3]);
                GUI.Label(new Rect(10, 60, 100, 20), "AUDIO VOLUME ", TDMSkin.customStyles[15]);
                volume = GUI.HorizontalSlider(new Rect(120, 65, 320, 30), volume, 0F, 1F);
                GUI.Box(new Rect(450, 60, 80, 20), volume.ToString("F1"), TDMSkin.customStyles[3]);
                // Volume is applied on every draw, so dragging the slider is heard at once; SAVE
                // only persists it.
                AudioListener.volume = volume;

                GUILayout.BeginVertical("Label");
                GUILayout.Space(160);

                GUILayout.BeginHorizontal("Box", GUILayout.Width(520));
                GUILayout.Box("SCREEN RESOLUTION", TDMSkin.customStyles[14], GUILayout.Width(290), GUILayout.Height(30));
                // Each "<<"/">>" pair cycles with wrap-around. With three resolutions, "<<" at
                // index 0 goes to 2 and ">>" at index 2 goes to 0.
                if (GUILayout.Button("<<", GUILayout.Width(30), GUILayout.Height(30)) && resSelected < resolution.Length)
                {
                    resSelected--;
                    if (resSelected < 0)
                        resSelected = resolution.Length - 1;
                }
                GUILayout.Box(resolution[resSelected].width + "x" + resolution[resSelected].height, "Button", GUILayout.Width(150), GUILayout.Height(30));
                if (GUILayout.Button(">>", GUILayout.Width(30), GUILayout.Height(30)) && resSelected < resolution.Length)
                {
                    resSelected++;
                    if (resSelected > resolution.Length - 1)
                        resSelected = 0;
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("Box", GUILayout.Width(520));
                GUILayout.Box("FULLSCREEN", TDMSkin.customStyles[14], GUILayout.Width(290), GUILayout.Height(30));
                if (GUILayout.Button("<<", GUILayout.Width(30), GUILayout.Height(30)) && fullscreenSelected < _fullscreen.Length)
                {
                    fullscreenSelected--;
                    if (fullscreenSelected < 0)
                        fullscreenSelected = _fullscreen.Length - 1;
                }
                GUILayout.Box(_fullscreen[fullscreenSelected], "Button", GUILayout.Width(150), GUILayout.Height(30));
                if (GUILayout.Button(">>", GUILayout.Width(30), GUILayout.Height(30)) && fullscreenSelected < _fullscreen.Length)
                {
                    fullscreenSelected++;
                    if (fullscreenSelected > _fullscreen.Length - 1)
                        fullscreenSelected = 0;
                }
                GUILayout.EndHorizontal();



                GUILayout.BeginHorizontal("Box", GUILayout.Width(520));

                GUILayout.Label("GRAPHICS QUALITY", TDMSkin.customStyles[14], GUILayout.Width(290), GUILayout.Height(30));
                // QualitySettings.names lists the project's quality levels; qualityLevel indexes
                // it.
                var names = QualitySettings.names;
                if (GUILayout.Button("<<", GUILayout.Width(30), GUILayout.Height(30)) && qualityLevel < names.Length)
                {
                    qualityLevel--;
                    if (qualityLevel < 0)
                        qualityLevel = names.Length - 1;
                }

                GUILayout.Box(names[qualityLevel], "Button", GUILayout.Width(150), GUILayout.Height(30));

                if (GUILayout.Button(">>", GUILayout.Width(30), GUILayout.Height(30)) && qualityLevel < names.Length)
                {
                    qualityLevel++;
                    if (qualityLevel > names.Length - 1)
                        qualityLevel = 0;
                }
                GUILayout.EndHorizontal();

                GUILayout.EndVertical();
            }
            else if (settingsIndex == 1)
            {
                GUILayout.BeginVertical("Label");

                GUILayout.BeginHorizontal("Box", GUILayout.Width(520));
                GUILayout.Box("SHOW FPS", TDMSkin.customStyles[14], GUILayout.Width(290), GUILayout.Height(30));
                if (GUILayout.Button(_fps[fpsSelected], GUILayout.Width(217), GUILayout.Height(30)))
                {
                    // The ternary flips the value between 0 and 1. The preference is saved at once
                    // and showfps follows it.
                    fpsSelected = (fpsSelected == 0) ? fpsSelected = 1 : fpsSelected = 0;
                    PlayerPrefs.SetInt("fps", fpsSelected);
					if (fpsSelected == 1) showfps = true;
					else showfps = false;
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("Box", GUILayout.Width(520));
                GUILayout.Box("INVERT MOUSE", TDMSkin.customStyles[14], GUILayout.Width(290), GUILayout.Height(30));
                if (GUILayout.Button(_isInverted[inverted], GUILayout.Width(217), GUILayout.Height(30)))
                {
                    inverted = (inverted == 0) ? inverted = 1 : inverted = 0;
                    PlayerPrefs.SetInt("Inverted", inverted);
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("Box", GUILayout.Width(520));
                GUILayout.Box("TOGGLE ADS", TDMSkin.customStyles[14], GUILayout.Width(290), GUILayout.Height(30));
                if (GUILayout.Button(_toggleAds[toggleADS], GUILayout.Width(217), GUILayout.Height(30)))
                {
                    toggleADS = (toggleADS == 0) ? toggleADS = 1 : toggleADS = 0;
                    PlayerPrefs.SetInt("ToggleAim", toggleADS);
                    // Asks the local player object to re-read the aim mode.
                    if (GM.netPlayer) GM.netPlayer.BroadcastMessage("SetAIM");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("Box", GUILayout.Width(520));
                GUILayout.Box("SHOW BODY", TDMSkin.customStyles[14], GUILayout.Width(290), GUILayout.Height(30));
                if (GUILayout.Button(_showLegs[showlegs], GUILayout.Width(217), GUILayout.Height(30)))
                {
                    showlegs = (showlegs == 0) ? showlegs = 1 : showlegs = 0;
                    // Only persisted; nothing here applies it to the current player.
                    PlayerPrefs.SetInt("LocalLegs", showlegs);
                }
                GUILayout.EndHorizontal();

                GUILayout.EndVertical();
            }
            else if (settingsIndex == 2)
            {
                // A 1170-pixel-tall content rect scrolls inside a 290-pixel view, with the
                // vertical scrollbar forced on.
                SettingsScrollViewVector = GUI.BeginScrollView(new Rect(0, 5, 535, 290), SettingsScrollViewVector, new Rect(0, 5, 290, 1170), false, true);

                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("PLAYER MOVEMENT", TDMSkin.customStyles[14], GUILayout.Width(507), GUILayout.Height(30));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Move Forward", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                // Each action has two binding slots, and each button shows one slot's key and
                // passes that slot to cInput.ChangeKey when clicked. The action names must match
                // those cInput knows; "menu" and "sboard" are also read in Update and OnGUI.
                if (GUILayout.Button(cInput.GetText("up", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("up", 1);
                if (GUILayout.Button(cInput.GetText("up", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("up", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Move Back", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("down", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("down", 1);
                if (GUILayout.Button(cInput.GetText("down", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("down", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Move Left", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("left", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("left", 1);
                if (GUILayout.Button(cInput.GetText("left", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("left", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Move Right", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("right", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("right", 1);
                if (GUILayout.Button(cInput.GetText("right", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("right", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Sprint", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("run", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("run", 1);
                if (GUILayout.Button(cInput.GetText("run", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("run", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Crouch", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("crouch", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("crouch", 1);
                if (GUILayout.Button(cInput.GetText("crouch", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("crouch", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Jump", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("jump", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("jump", 1);
                if (GUILayout.Button(cInput.GetText("jump", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("jump", 2);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("COMBAT", TDMSkin.customStyles[14], GUILayout.Width(507), GUILayout.Height(30));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Fire weapon", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("fire", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("fire", 1);
                if (GUILayout.Button(cInput.GetText("fire", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("fire", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Aim Down The Sights", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("aim", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("aim", 1);
                if (GUILayout.Button(cInput.GetText("aim", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("aim", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Reload Weapon", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("reload", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("reload", 1);
                if (GUILayout.Button(cInput.GetText("reload", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("reload", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Select Primary Weapon", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("primaryw", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("primaryw", 1);
                if (GUILayout.Button(cInput.GetText("primaryw", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("primaryw", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Select Secondary Weapon", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("secondaryw", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("secondaryw", 1);
                if (GUILayout.Button(cInput.GetText("secondaryw", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("secondaryw", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Melee Attack", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("melee", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("melee", 1);
                if (GUILayout.Button(cInput.GetText("melee", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("melee", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Primary Grenade", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("primaryg", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("primaryg", 1);
                if (GUILayout.Button(cInput.GetText("primaryg", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("primaryg", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Secondary Grenade", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("secondaryg", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("secondaryg", 1);
                if (GUILayout.Button(cInput.GetText("secondaryg", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("secondaryg", 2);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("INTERACT", TDMSkin.customStyles[14], GUILayout.Width(507), GUILayout.Height(30));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Scoreboard", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("sboard", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("sboard", 1);
                if (GUILayout.Button(cInput.GetText("sboard", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("sboard", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Menu", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("menu", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("menu", 1);
                if (GUILayout.Button(cInput.GetText("menu", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("menu", 2);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("SCOPE", TDMSkin.customStyles[14], GUILayout.Width(507), GUILayout.Height(30));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Change reticle", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("reticle", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("reticle", 1);
                if (GUILayout.Button(cInput.GetText("reticle", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("reticle", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Change reticle color", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("color", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("color", 1);
                if (GUILayout.Button(cInput.GetText("color", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("color", 2);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("LOOK", TDMSkin.customStyles[14], GUILayout.Width(507), GUILayout.Height(30));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Look Up", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("RotateUp", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("RotateUp", 1);
                if (GUILayout.Button(cInput.GetText("RotateUp", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("RotateUp", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Look Down", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("RotateDown", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("RotateDown", 1);
                if (GUILayout.Button(cInput.GetText("RotateDown", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("RotateDown", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Turn Left", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("RotateLeft", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("RotateLeft", 1);
                if (GUILayout.Button(cInput.GetText("RotateLeft", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("RotateLeft", 2);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal("Box", GUILayout.Width(515));
                GUILayout.Box("Turn Right", TDMSkin.customStyles[14], GUILayout.Width(200), GUILayout.Height(30));
                if (GUILayout.Button(cInput.GetText("RotateRight", 1), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("RotateRight", 1);
                if (GUILayout.Button(cInput.GetText("RotateRight", 2), GUILayout.Width(150), GUILayout.Height(30))) cInput.ChangeKey("RotateRight", 2);
                GUILayout.EndHorizontal();

                GUI.EndScrollView();
            }
        }

        // Administration
        else if (menuIndex == 4)
        {
            // countOfPlayers is Photon's count of players online; the rows below come from this
            // room's playerList.
            if (admin && PhotonNetwork.countOfPlayers > 0)
            {
                GUILayout.BeginVertical("box");
                // The list includes the local player.
                foreach (PhotonPlayer player in PhotonNetwork.playerList)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("<size=12>" + player.name + "</size>", TDMSkin.customStyles[3]);
                    // Mute, Kill, Kick and Ban set canAdmin and start AdminLog, which clears
                    // canAdmin when its request ends, so only one such action goes out until then.
                    // Slap is neither gated nor logged.
                    if (GUILayout.Button("Mute", GUILayout.Width(50)) && !canAdmin)
                    {
			            canAdmin = true;
			            StartCoroutine(AdminLog("mute"));
                        // Sent only to the chosen player. That client's copy of this component
                        // runs MutePlayer and checks the sender before acting.
                        photonView.RPC("MutePlayer", player);
                    }
                    if (GUILayout.Button("Slap", GUILayout.Width(50)))
                    {
                        photonView.RPC("SlapPlayer", player);
                    }
                    if (GUILayout.Button("Kill", GUILayout.Width(50)) && !canAdmin)
                    {
			            canAdmin = true;
			            StartCoroutine(AdminLog("kill"));
                        photonView.RPC("KillPlayer", player);
                    }
                    if (GUILayout.Button("Kick", GUILayout.Width(50)) && !canAdmin)
                    {
			            canAdmin = true;
			            StartCoroutine(AdminLog("kick"));
                        photonView.RPC("KickPlayer", player);
                    }
                    if (GUILayout.Button("Ban", GUILayout.Width(50)) && !canAdmin)
                    {
			            canAdmin = true;
			            StartCoroutine(AdminLog("ban"));   
                        string adminName = PhotonNetwork.player.name;
                        int minutes = 1;
                        // ABP carries the admin's name and a ban length of 1, which the variable
                        // name gives in minutes.
                        photonView.RPC("ABP", player, adminName, minutes);
                    }
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();
            }
        }
        else if (menuIndex == 5)
		{
            // Customization draws the right-panel content for this page itself.
            customization.CustomMenuSelection();
		}


        GUILayout.EndArea();
    }

    /// <summary>
    /// Runs on the target client. info.sender is the player who called it, and FromAdmin checks
    /// that name before GM.KillByAdmin runs.
    /// </summary>
    [RPC]
    public void KillPlayer(PhotonMessageInfo info)
    {
        StartCoroutine(FromAdmin(info.sender, GM.KillByAdmin));

    }

    /// <summary>
    /// Same pattern: GM.KickAdmin runs only after the sender passes the check.
    /// </summary>
    [RPC]
    public void KickPlayer(PhotonMessageInfo info)
    {
        StartCoroutine(FromAdmin(info.sender, GM.KickAdmin));
    }

    /// <summary>
    /// Slap is checked on receipt like the others, even though the admin page neither gates nor
    /// logs it.
    /// </summary>
    [RPC]
    public void SlapPlayer(PhotonMessageInfo info)
    {
        StartCoroutine(FromAdmin(info.sender, GM.SlapFromAdmin));
    }


    [RPC]
    public void ABP(string admin, int value, PhotonMessageInfo info)
    {
        // GM.AdminBanPlayer is a coroutine, so it is wrapped in a lambda that starts it only once
        // the sender is confirmed.
        StartCoroutine(FromAdmin(info.sender, () => StartCoroutine(GM.AdminBanPlayer(admin, value))));
    }

    /// <summary>
    /// GM.AdminMutePlayer runs only after the sender passes the check.
    /// </summary>
    [RPC]
    public void MutePlayer(PhotonMessageInfo info)
    {
        StartCoroutine(FromAdmin(info.sender, GM.AdminMutePlayer));
    }

    /// <summary>
    /// Called when the local player dies, with the ragdoll to keep. waiting is set immediately;
    /// after 3 s the menu opens with a 3-second WAIT countdown, so JOIN GAME returns about 6 s
    /// after death.
    /// </summary>
    public IEnumerator PlayerDead(GameObject ragdoll)
    {
        localRagdoll = ragdoll;

        // When the round has already ended, the ragdoll is removed at once.
        if (GM.roundEnded) Destroy(localRagdoll);

        waiting = true;
        yield return new WaitForSeconds(3);
        StartCoroutine(Timer(3f));
        GM.playerInGame = false;
        Screen.lockCursor = false;
        Menu = true;
        // Posts running totals after each death; it does nothing for guests or after a fetch
        // error.
        StartCoroutine(BaseStats());
        // The kill streak restarts on death.
        scoreManager.killStreak = 0;
    }

    /// <summary>
    /// Lets other components remove the stored ragdoll.
    /// </summary>
    public void DestroyRagdoll()
    {
        Destroy(localRagdoll);
    }

    /// <summary>
    /// Reads stored statistics for the player's display name. The request URL is ssa plus the
    /// escaped name and an Md5.Sum digest of the name followed by ssb.
    /// </summary>
    public IEnumerator GetStatistics() {
        var display_name = PhotonNetwork.player.name;
        var hash_check = Md5.Sum(display_name + ssb);
        var post_url = ssa + "&names=" + WWW.EscapeURL(display_name) + "&hashs=" + hash_check;
        var request = new WWW (post_url);
		yield return request;
        if (request.error == null)
        {
            string response = request.text.Trim();
            // A reply of "Nope", an empty reply or one over 300 characters disconnects with bugIS
            // 1, and yield break skips the rank step. If not connected, it falls through to the
            // checks below.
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
                // Fields fill currentInfo in order; a shorter reply leaves the later entries null.
                string[] words = response.Split(new char[] {','});
                for(int i=0; i<words.Length;++i) currentInfo[i] = words[i];
            }
		}
		else
		{
            // On a network error the banner flag is set, which also blocks later stat posts, and
            // the player is disconnected.
            ErrorMessage = "Error:  ";
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
                PhotonNetwork.Disconnect();
            }
		}
        // Reached after a normal reply and after a network error.
        request.Dispose();

        // Without a user id in field 0 the player is disconnected; with one, the rank is computed.
        if (string.IsNullOrEmpty(currentInfo[0]) && PhotonNetwork.connected)
        {
            PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
            PhotonNetwork.Disconnect();
        }
		
        if (!string.IsNullOrEmpty(currentInfo[0])) GetCurrentRank();
    }

    /// <summary>
    /// Turns the stored score into a level from 0 to 100. Thresholds grow by 1000 more each level
    /// (0, 1000, 3000, 6000, 10000, that is 500*i*(i+1)). currentRank starts at -1 and rises once
    /// per threshold not above the score, so 4500 passes 0, 1000 and 3000 for rank 2, and level 100
    /// needs 5,050,000.
    /// </summary>
    public void GetCurrentRank()
    {
        // Int32.Parse throws if field 2 is not an integer.
        totalScore = Int32.Parse(currentInfo[2]);

        rankSum = 0;
        currentRank = -1;

        for (int i = 0; i < 101; ++i) {
            int sum = i * 1000 + rankSum;
            rankSum = sum;
            rankScores[i] = sum;
            if (sum <= totalScore)
                ++currentRank;
        }
        ExitGames.Client.Photon.Hashtable rank = new ExitGames.Client.Photon.Hashtable();
        rank.Add("ra", currentRank);
        // Publishes the level as the player property "ra".
        PhotonNetwork.player.SetCustomProperties(rank);
        // The array is replaced with an empty one, so rankScores holds no thresholds after this
        // call.
        rankScores = new int[0];
    }

    /// <summary>
    /// Posts the starting values plus this session's "sc", "ki" and "de" properties. currentInfo is
    /// not updated after GetStatistics, so every post adds the session figures to the same starting
    /// numbers. For example, stored kills of 40 and session kills of 3 send 43 each time until the
    /// session count changes.
    /// </summary>
    public IEnumerator BaseStats()
    {
        if (!skipStats && ErrorMessage == string.Empty)
        {
            userId = currentInfo[0];
            userName = currentInfo[1];
            scoreNow = Int32.Parse(currentInfo[2]) + Int32.Parse(PhotonNetwork.player.customProperties["sc"].ToString());
            killsNow = Int32.Parse(currentInfo[3]) + Int32.Parse(PhotonNetwork.player.customProperties["ki"].ToString());
            deathsNow = Int32.Parse(currentInfo[4]) + Int32.Parse(PhotonNetwork.player.customProperties["de"].ToString());

            // The digest covers name, id and basi in that order; FinalStats hashes different
            // fields in a different order.
            var hash = Md5.Sum(userName + userId + basi);
            var post_url = baso + "&aa=" + WWW.EscapeURL(userName) + "&bb=" + scoreNow + "&cc=" + killsNow + "&dd=" + deathsNow + "&ee=" + userId + "&ff=" + hash;
            var request = new WWW(post_url);
            yield return request;
            request.Dispose();
        }
    }

    /// <summary>
    /// Zeros the totals used for posting; currentInfo is left as fetched.
    /// </summary>
    public void ResetStats()
    {
        scoreNow = 0;
        killsNow = 0;
        deathsNow = 0;
        headshotsNow = 0;
        matchesNow = 0;
        bestKillStreak = 0;
        matchesWon = 0;
    }

    /// <summary>
    /// End-of-match post that extends BaseStats with headshots, matches played (+1), best kill
    /// streak and matches won (+1 when the stored name equals GM.winnerName). Any ragdoll is
    /// removed first.
    /// </summary>
    public IEnumerator FinalStats()
    {
        if (localRagdoll) Destroy(localRagdoll);

        if (!skipStats && ErrorMessage == string.Empty)
        {
            userId = currentInfo[0];
            userName = currentInfo[1];
            scoreNow = Int32.Parse(currentInfo[2]) + Int32.Parse(PhotonNetwork.player.customProperties["sc"].ToString());
            killsNow = Int32.Parse(currentInfo[3]) + Int32.Parse(PhotonNetwork.player.customProperties["ki"].ToString());
            deathsNow = Int32.Parse(currentInfo[4]) + Int32.Parse(PhotonNetwork.player.customProperties["de"].ToString());
            headshotsNow = Int32.Parse(currentInfo[5]) + scoreManager.headshots;
            matchesNow = Int32.Parse(currentInfo[6]) + 1;

            // Sends the higher value: a stored best of 7 and a match best of 9 sends 9, while a
            // tie keeps the stored value.
            if (scoreManager.bestKillStreak > Int32.Parse(currentInfo[7])) bestKillStreak = scoreManager.bestKillStreak;
            else bestKillStreak = Int32.Parse(currentInfo[7]);

            if (currentInfo[1] == GM.winnerName) matchesWon = Int32.Parse(currentInfo[8]) + 1;
            else matchesWon = Int32.Parse(currentInfo[8]);

            // Digest order here is id, name, deaths, headshots, then sati.
            var hash = Md5.Sum(userId + userName + deathsNow + headshotsNow + sati);
            var post_url = sato + "&aa=" + WWW.EscapeURL(userName) + "&bb=" + scoreNow + "&cc=" + killsNow + "&dd=" + deathsNow + "&ee=" + userId + "&hh=" + headshotsNow + "&kk=" + matchesNow + "&ll=" + bestKillStreak + "&tt=" + matchesWon + "&gg=" + hash;
            var request = new WWW(post_url);
            yield return request;
            request.Dispose();
            // Runs only when the post was made, so guests and failed fetches keep their totals.
            ResetStats();
        }
    }

    /// <summary>
    /// Counts deadWait down by frame time so the WAIT button can show it, then clears waiting once
    /// it reaches zero or below.
    /// </summary>
    public IEnumerator Timer(float value)
    {
        deadWait = value;
        while (deadWait > 0)
        {
            deadWait -= Time.deltaTime;
            yield return null;
        }

        waiting = false;
    }

    /// <summary>
    /// Asks the backend whether this player may open the admin page. canAdmin blocks repeated
    /// checks while the request is pending and is cleared afterwards whatever the outcome.
    /// </summary>
    public IEnumerator Paarbaudam()
    {
        if (!canAdmin)
        {
            canAdmin = true;
            var display_name = PhotonNetwork.player.name;
            var hash_check = Md5.Sum(display_name + parc);
            // SplashScreen.firstParam and secondParam are passed along unchanged with the escaped
            // name and the digest of name plus parc.
            var post_url = parb + "user=" + WWW.EscapeURL(display_name) + "&fir=" + SplashScreen.firstParam + "&sec=" + SplashScreen.secondParam + "&hashs=" + hash_check;
            var request = new WWW (post_url);
            yield return request;

            if (request.error == null)
            {
                // Only this exact reply opens page 4, and any other successful reply disconnects
                // with bugIS 3. A network error does neither.
                if(request.text == "atrasts")
                    menuIndex = 4;
                else if (PhotonNetwork.connected)
                {
                    AU_ConnectionManager.bugIS = 3;
                    PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
                    PhotonNetwork.Disconnect();
                }
            }
            request.Dispose();
            canAdmin = false;
        }
    }

    /// <summary>
    /// Reports an admin action with the admin's name and an Md5.Sum digest of it with adml. It
    /// clears canAdmin when the request finishes, whatever the outcome, which re-enables the gated
    /// admin buttons.
    /// </summary>
    public IEnumerator AdminLog(string action)
    {
        var display_name = PhotonNetwork.player.name;
        var hash = Md5.Sum(display_name + adml);
        var post_url = adl + "adm=" + WWW.EscapeURL(display_name) + "&action=" + action + "&hashs=" + hash;
        var request = new WWW(post_url);
        yield return request;
        request.Dispose();
		canAdmin = false;
    }

    // Runs an admin's remote call only when the backend knows its sender as an admin.
    IEnumerator FromAdmin(PhotonPlayer sender, Action action)
    {
        // Same request as Paarbaudam, but built from the sender's name, so the receiving client
        // checks the caller rather than itself.
        var hash_check = Md5.Sum(sender.name + parc);
        var request = new WWW(parb + "user=" + WWW.EscapeURL(sender.name) + "&fir=" + SplashScreen.firstParam + "&sec=" + SplashScreen.secondParam + "&hashs=" + hash_check);
        yield return request;
        // A network error or any other reply drops the action without notice.
        if (request.error == null && request.text == "atrasts") action();
        request.Dispose();
    }
}
