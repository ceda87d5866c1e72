/*
 * Runs one networked match round on the local client over Photon. Start reads the room settings,
 * zeroes this player's score properties and publishes or waits for the shared round start time;
 * after that FixedUpdate counts the round down and Update samples ping. When time runs out,
 * RoundEndsRoutine takes the local soldier out, shows the score-sorted scoreboard and the winner,
 * then after seven seconds loads either the next map or the same one. The master client drives map
 * changes through the room properties "l" and "n", which the other clients poll before loading.
 * Kick, ban and ping limits all end in Leave, whose disconnect brings the client back to the main
 * menu.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AU_GameManager : Photon.MonoBehaviour
{
	private string playerName;

	public UnityEngine.Camera levelCamera;

	public UnityEngine.AudioListener audioListener;

	public PhotonView pv;

	/// <summary>
	/// Candidate spawn positions; GetFreeSpawnPoint indexes into this, so it must hold at least one
	/// entry.
	/// </summary>
	public UnityEngine.Transform[] allSpawnPoints;

	/// <summary>
	/// Layer filter for the overlap test in IsSpawnPointFree; only colliders on these layers can
	/// block a spawn point.
	/// </summary>
	public UnityEngine.LayerMask mask;

	/// <summary>
	/// False until the first Spawn configures the local soldier, and set false again by
	/// OnPlayerDead, so each respawn after a death repeats that setup.
	/// </summary>
	public bool playerInGame;

	public UnityEngine.GameObject netPlayer;

	public AU_InGameMenu ingameMenu;

	public AU_PhotonChat chat;

	/// <summary>
	/// Round length in seconds, read from room property "r" in StartRoutine and compared against
	/// elapsed PhotonNetwork.time.
	/// </summary>
	private float roundDuration;

	/// <summary>
	/// Shared start time in PhotonNetwork.time seconds: stamped by the master and read from room
	/// property "rt" by everyone else.
	/// </summary>
	private float roundStartTime;

	private float timeLeft;

	private string gameMode;

	public bool roundEnded;

	private bool showTimer;

	public UnityEngine.Texture2D fadeTexture;

	/// <summary>
	/// Overlay opacity drawn by DrawGui. It starts at 2, so the screen stays covered until the
	/// first fade routine lowers it.
	/// </summary>
	private float fadeAlpha;

	private bool showScoreboard;

	/// <summary>
	/// Seconds between ping samples in UpdateInputAndPing.
	/// </summary>
	private float pingInterval;

	private float nextPingTime;

	private bool pingWarning;

	private int maxPing;

	/// <summary>
	/// Counts high ping samples for the whole session and is never reset here. The second one shows
	/// the warning, and the fourth calls Leave.
	/// </summary>
	private int highPingCount;

	/// <summary>
	/// True when the room sets a ping cap in "p". False means the fixed 500 ms threshold applies
	/// instead.
	/// </summary>
	private bool pingLimited;

	public string winnerName;

	/// <summary>
	/// Score-sorted copy of the player list, rebuilt by UpdatePlayersAndTimer only while the
	/// scoreboard is shown. SetWinnerRoutine reads its first entry.
	/// </summary>
	public UnityScript.Lang.Array allPlayers;

	public string nextMap;

	public string currentMap;

	public UnityEngine.GUISkin guiTSkin;

	public UnityEngine.GUIStyle winnerStyle;

	/// <summary>
	/// Guard that lets RoundEndsRoutine's body run once, even though FixedUpdate starts it on every
	/// step after time runs out.
	/// </summary>
	private bool roundEndStarted;

	[UnityEngine.SerializeField]
	private string lace;

	public AU_GameManager()
	{
		roundDuration = 5f;
		gameMode = "DM";
		fadeAlpha = 2f;
		pingInterval = 8f;
		pingLimited = true;
		winnerName = string.Empty;
		allPlayers = new UnityScript.Lang.Array();
	}

	/// <summary>
	/// Comparison for System.Array.Sort that orders players by descending "sc". With first 10 and
	/// second 25 it returns 15, so first sorts after second. When either player lacks "sc", the
	/// pair counts as equal.
	/// </summary>
	private int CompareScores( PhotonPlayer first, PhotonPlayer second )
	{
		int result;
		if ( !Boo.Lang.Runtime.RuntimeServices.EqualityOperator( second.customProperties[ "sc" ], null ) && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator( first.customProperties[ "sc" ], null ) )
		{
			int firstScore = UnityScript.Lang.UnityBuiltins.parseInt( first.customProperties[ "sc" ].ToString() );
			int secondScore = UnityScript.Lang.UnityBuiltins.parseInt( second.customProperties[ "sc" ].ToString() );
			result = secondScore - firstScore;
		}
		else
			result = 0;
		return result;
	}

	public virtual void ResumeMessageQueue()
	{
		// Resumed on Awake because LoadMap, LoadNextMapClientRoutine and ReturnToMainMenu pause
		// the queue just before each level load.
		PhotonNetwork.isMessageQueueRunning = true;
	}

	public virtual IEnumerator StartRoutine()
	{
		playerName = PhotonNetwork.player.name;
		// The room must carry "r" as a number string; float.Parse throws on a missing or
		// non-numeric value.
		roundDuration = float.Parse( PhotonNetwork.room.customProperties[ "r" ].ToString() );
		showScoreboard = false;
		showTimer = false;
		roundEndStarted = false;
		winnerName = string.Empty;
		this.StartCoroutine_Auto( FadeOutRoutine( 2f ) );
		this.StartCoroutine_Auto( SetPropertiesRoutine() );
		// Publishes a ping of 0 at once, so the scoreboard's ping column has a value before the
		// first real sample.
		ExitGames.Client.Photon.Hashtable pingProperties = new ExitGames.Client.Photon.Hashtable();
		pingProperties.Add( "pi", 0 );
		PhotonNetwork.player.SetCustomProperties( pingProperties );
		// "No Limit" turns the per-room cap off; any other value is parsed as the maximum ping in
		// milliseconds.
		if ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator( PhotonNetwork.room.customProperties[ "p" ], "No Limit" ) )
			pingLimited = false;
		else
			maxPing = UnityScript.Lang.UnityBuiltins.parseInt( PhotonNetwork.room.customProperties[ "p" ].ToString() );
		SyncWithMaster();
		// The two-second wait gives the player list and room properties time to arrive before the
		// duplicate-name and ended-round checks read them.
		yield return new UnityEngine.WaitForSeconds( 2f );
		CheckDuplicateNames();
		CheckEndedRound();
	}

	public virtual void SyncWithMaster()
	{
		// The master marks loading as allowed ("l" = "true"), which releases clients waiting in
		// LoadNextMapClientRoutine. A non-master client follows the master whenever the round has
		// ended or the room's map "n" differs from the one this client has loaded.
		if ( PhotonNetwork.isMasterClient )
		{
			ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
			properties.Add( "l", "true" );
			PhotonNetwork.room.SetCustomProperties( properties );
		}
		else
		{
			if ( roundEnded )
				this.StartCoroutine_Auto( LoadNextMapClientRoutine() );
			if ( PhotonNetwork.room.customProperties[ "n" ].ToString() != currentMap )
				this.StartCoroutine_Auto( LoadNextMapClientRoutine() );
		}
	}

	public virtual void CheckDuplicateNames()
	{
		int sameNameCount = 0;
		PhotonPlayer[] players = PhotonNetwork.playerList;
		// The loop also counts the local player, so a count above 1 means someone else in the room
		// has the same name.
		for ( int i = 0; i < players.Length; i++ )
			if ( PhotonNetwork.player.name == players[i].name )
				sameNameCount++;
		if ( sameNameCount > 1 && PhotonNetwork.connected )
			PhotonNetwork.Disconnect();
	}

	public virtual void CheckEndedRound()
	{
		if ( PhotonNetwork.isMasterClient && roundEnded && PhotonNetwork.connected )
			PhotonNetwork.Disconnect();
	}

	public virtual void UpdateInputAndPing()
	{
		// While the round runs, the scoreboard is shown only as long as the "sboard" input is
		// held. After the round ends, RoundEndsRoutine forces it on and it stays on.
		if ( !roundEnded )
			if ( cInput.GetKey( "sboard" ) )
				showScoreboard = true;
			else
				showScoreboard = false;
		// If the schedule has fallen more than one interval behind, for example after a stall, it
		// restarts just before now. The loop below then sends one sample instead of catching up on
		// all the missed ones. With time 100 and nextPingTime 50, it becomes about 99.98, one
		// sample is sent, and the next one is due near 107.98.
		if ( !( UnityEngine.Time.time - pingInterval <= nextPingTime ) )
			nextPingTime = UnityEngine.Time.time - UnityEngine.Time.deltaTime;
		while ( nextPingTime < UnityEngine.Time.time )
		{
			ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
			properties.Add( "pi", PhotonNetwork.GetPing() );
			PhotonNetwork.player.SetCustomProperties( properties );
			if ( pingLimited )
			{
				if ( PhotonNetwork.GetPing() > maxPing )
				{
					highPingCount++;
					if ( highPingCount > 1 )
					{
						pingWarning = true;
						if ( highPingCount > 3 )
							Leave();
					}
				}
			}
			else if ( PhotonNetwork.GetPing() > 500 )
			{
				highPingCount++;
				if ( highPingCount > 1 )
				{
					pingWarning = true;
					if ( highPingCount > 3 )
						Leave();
				}
			}
			nextPingTime += pingInterval;
		}
	}

	public virtual void UpdatePlayersAndTimer()
	{
		float remaining;
		if ( showScoreboard )
		{
			allPlayers.Clear();
			// Sorting a copy keeps the reordering out of PhotonNetwork.playerList itself.
			PhotonPlayer[] players = ( PhotonPlayer[] ) PhotonNetwork.playerList.Clone();
			System.Array.Sort( players, CompareScores );
			for ( int i = 0; i < players.Length; i++ )
				allPlayers.Add( players[i] );
		}
		// The countdown starts only once the room has "rt". For example, with r = 300, start time
		// 1000 and PhotonNetwork.time 1120, timeLeft is 180.
		if ( !Boo.Lang.Runtime.RuntimeServices.EqualityOperator( PhotonNetwork.room.customProperties[ "rt" ], null ) )
		{
			remaining = ( float ) ( roundDuration - ( PhotonNetwork.time - roundStartTime ) );
			if ( !( remaining <= 0 ) )
			{
				timeLeft = remaining;
				roundEnded = false;
			}
			else
			{
				timeLeft = 0;
				roundEnded = true;
				// Runs on every fixed step once time is up; the roundEndStarted guard makes repeat
				// calls return at once.
				this.StartCoroutine_Auto( RoundEndsRoutine() );
			}
		}
	}

	public virtual void DrawGui()
	{
		GUI.skin = guiTSkin;
		// The time is rounded up before it is split, so 125.3 s becomes 126 and shows as "02:06".
		// Minutes wrap at 60.
		float secondsLeft = Mathf.CeilToInt( timeLeft );
		int seconds = Mathf.FloorToInt( secondsLeft % 60 );
		int minutes = Mathf.FloorToInt( secondsLeft / 60 % 60 );
		string timerText = string.Format( "{0:00}:{1:00}", minutes, seconds );
		if ( pingWarning )
			if ( pingLimited )
				GUI.Label( new Rect( Screen.width / 2 - 362, Screen.height - 62, 724f, 62f ), "WARNING: This game has ping limitation and your ping is higher than allowed.\n You can try to find other game (without limitation), or pick another region.", guiTSkin.customStyles[12] );
			else
				GUI.Label( new Rect( Screen.width / 2 - 212, Screen.height - 62, 424f, 62f ), "WARNING: Your ping is too high. \n Max allowed ping is set to 500.", guiTSkin.customStyles[12] );
		if ( showTimer )
			GUI.Box( new Rect( Screen.width / 2 - 77, 0f, 155f, 51f ), timerText, guiTSkin.customStyles[16] );
		if ( showScoreboard )
		{
			if ( roundEnded && winnerName != string.Empty )
			{
				GUILayout.BeginArea( new Rect( Screen.width / 2 - 320, Screen.height / 2 - 180, 640f, 40f ), string.Empty );
				Outline.Shadow( new GUIContent( winnerName + " won this match" ), winnerStyle, Color.white, Color.black, new Vector2( 1f, 1f ), null );
				GUILayout.EndArea();
			}
			GUILayout.BeginArea( new Rect( Screen.width / 2 - 320, Screen.height / 2 - 150, 640f, 300f ), string.Empty, "Box" );
			GUI.skin.box.alignment = TextAnchor.MiddleLeft;
			// Column headings; the row loop below fills them in order: rank number, name, "ra",
			// "sc", "ki", "de" and "pi".
			GUI.Box( new Rect( 0f, 0f, 640f, 30f ), "#  PLAYER                                 RANK            SCORE                  KILLS               DEATHS            PING ", "Button" );
			GUI.Label( new Rect( 0f, 0f, 640f, 300f ), string.Empty, guiTSkin.customStyles[2] );
			GUILayout.BeginVertical();
			GUILayout.Space( 26f );
			for ( int i = 0; i < allPlayers.length; i++ )
			{
				PhotonPlayer player = allPlayers[i] as PhotonPlayer;
				int rank = i + 1;
				GUILayout.BeginHorizontal();
				GUILayout.Label( "  " + rank.ToString() + " ", guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width( 7f )} );
				// The local player's row is drawn with custom style 10 instead of 7.
				if ( PhotonNetwork.player.name == player.name )
					GUILayout.Label( "    " + player.name, guiTSkin.customStyles[10], new GUILayoutOption[]{GUILayout.Width( 188f )} );
				else
					GUILayout.Label( "    " + player.name, guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width( 188f )} );
				// Players without "sc" get only a rank and a name. Players with it must also have
				// "ki" and "de", which are read without a check.
				if ( !Boo.Lang.Runtime.RuntimeServices.EqualityOperator( player.customProperties[ "sc" ], null ) )
				{
					if ( !Boo.Lang.Runtime.RuntimeServices.EqualityOperator( player.customProperties[ "ra" ], null ) )
						GUILayout.Label( player.customProperties[ "ra" ].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width( 77f )} );
					else
						GUILayout.Label( "0", guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width( 77f )} );
					GUILayout.Label( player.customProperties[ "sc" ].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width( 110f )} );
					GUILayout.Label( player.customProperties[ "ki" ].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width( 90f )} );
					GUILayout.Label( player.customProperties[ "de" ].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width( 90f )} );
				}
				// A ping of 0, such as the placeholder set in StartRoutine, is falsy, so no ping
				// is drawn for that row.
				if ( Boo.Lang.Runtime.RuntimeServices.ToBool( player.customProperties[ "pi" ] ) )
					GUILayout.Label( string.Empty + player.customProperties[ "pi" ].ToString(), guiTSkin.customStyles[7], new GUILayoutOption[]{GUILayout.Width( 50f )} );
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		// The overlay is drawn last, so it covers the timer, the warnings and the scoreboard.
		if ( !( fadeAlpha <= 0 ) )
		{
			GUI.color = new Color( 1f, 1f, 1f, fadeAlpha );
			GUI.DrawTexture( new Rect( 0f, 0f, Screen.width, Screen.height ), fadeTexture );
		}
	}

	public virtual void Spawn( int playerClass )
	{
		UnityEngine.Transform spawnPoint = allSpawnPoints[GetFreeSpawnPoint()];
		// The soldier is created over the network, so other clients see it. Its look yaw is then
		// aligned with the spawn point's facing.
		netPlayer = PhotonNetwork.Instantiate( "Soldier", spawnPoint.position, spawnPoint.rotation, 0 );
		( ( MouseLook ) netPlayer.GetComponent( typeof( MouseLook ) ) ).SetRotation( spawnPoint.localEulerAngles.y );
		// Local-only setup runs on the first spawn after joining or after each death. It also
		// turns the level camera and its listener off.
		if ( !playerInGame )
		{
			( ( PlayerConfig ) netPlayer.GetComponent( typeof( PlayerConfig ) ) ).LocalPlayer();
			( ( ClassHandler ) netPlayer.GetComponent( typeof( ClassHandler ) ) ).SkinConfig( playerClass );
			netPlayer.name = playerName;
			SetLevelCamera( false );
			playerInGame = true;
		}
	}

	public virtual IEnumerator RoundEndsRoutine()
	{
		if ( roundEndStarted )
			yield break;
		roundEndStarted = true;
		UnityEngine.Debug.Log( "Izsaucam RaundEnds" );
		// Setting "l" to "false" holds every non-master client in LoadNextMapClientRoutine until
		// the master allows loading again.
		if ( PhotonNetwork.isMasterClient )
		{
			ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
			properties.Add( "l", "false" );
			PhotonNetwork.room.SetCustomProperties( properties );
		}
		showScoreboard = true;
		// Forcing the scoreboard on makes FixedUpdate rebuild the sorted allPlayers list, which
		// SetWinnerRoutine reads one second later.
		this.StartCoroutine_Auto( SetWinnerRoutine() );
		OnPlayerDead();
		showTimer = false;
		if ( netPlayer )
			( ( HealthScript ) netPlayer.GetComponent( typeof( HealthScript ) ) ).BufferRemove();
		if ( ingameMenu.localRagdoll )
			ingameMenu.DestroyRagdoll();
		// FadeInOutRoutine(1f) starts at full opacity and fades out over three seconds.
		this.StartCoroutine_Auto( FadeInOutRoutine( 1f ) );
		yield return new UnityEngine.WaitForSeconds( 7f );
		// When room property "m" is "ON", the room moves on to nextMap. Otherwise currentMap is
		// loaded again.
		if ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator( PhotonNetwork.room.customProperties[ "m" ], "ON" ) )
			LoadMap( 1 );
		else
			LoadMap( 2 );
	}

	public virtual IEnumerator SetWinnerRoutine()
	{
		yield return new UnityEngine.WaitForSeconds( 1f );
		// The first entry is the top scorer after the sort. The winner is set once and stays set
		// until StartRoutine clears it.
		if ( allPlayers.length > 0 )
		{
			PhotonPlayer leader = allPlayers[0] as PhotonPlayer;
			if ( winnerName == string.Empty )
				winnerName = leader.name;
		}
		this.StartCoroutine_Auto( ingameMenu.FinalStats() );
	}

	public virtual IEnumerator SetPropertiesRoutine()
	{
		ExitGames.Client.Photon.Hashtable scoreProperties = new ExitGames.Client.Photon.Hashtable();
		scoreProperties.Add( "sc", 0 );
		PhotonNetwork.player.SetCustomProperties( scoreProperties );
		ExitGames.Client.Photon.Hashtable killProperties = new ExitGames.Client.Photon.Hashtable();
		killProperties.Add( "ki", 0 );
		PhotonNetwork.player.SetCustomProperties( killProperties );
		ExitGames.Client.Photon.Hashtable deathProperties = new ExitGames.Client.Photon.Hashtable();
		deathProperties.Add( "de", 0 );
		PhotonNetwork.player.SetCustomProperties( deathProperties );
		// Only the master stamps the round start. Every other client polls each frame until "rt"
		// appears, so all timers count from the same PhotonNetwork.time.
		if ( PhotonNetwork.isMasterClient )
		{
			roundStartTime = ( float ) PhotonNetwork.time;
			ExitGames.Client.Photon.Hashtable timeProperties = new ExitGames.Client.Photon.Hashtable();
			timeProperties.Add( "rt", roundStartTime );
			PhotonNetwork.room.SetCustomProperties( timeProperties );
		}
		else
		{
			while ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator( PhotonNetwork.room.customProperties[ "rt" ], null ) )
			{
				UnityEngine.Debug.Log( PhotonNetwork.room.customProperties[ "rt" ] );
				yield return null;
			}
			roundStartTime = float.Parse( PhotonNetwork.room.customProperties[ "rt" ].ToString() );
		}
		// The timer appears only once roundStartTime is known.
		showTimer = true;
	}

	public virtual void LoadMap( int choice )
	{
		// The master publishes the chosen map in "n" and loads it itself. Other clients wait for
		// "l" and follow.
		if ( PhotonNetwork.isMasterClient )
		{
			string map = string.Empty;
			if ( choice == 1 )
				map = nextMap;
			else
				map = currentMap;
			ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
			properties.Add( "n", map );
			PhotonNetwork.room.SetCustomProperties( properties );
			PhotonNetwork.isMessageQueueRunning = false;
			Application.LoadLevel( map );
		}
		else
			this.StartCoroutine_Auto( LoadNextMapClientRoutine() );
		// Started for master and clients alike: if this object is still running seven seconds
		// later and the client is still connected, it disconnects.
		this.StartCoroutine_Auto( ForcedExitRoutine() );
	}

	public virtual IEnumerator LoadNextMapClientRoutine()
	{
		// Waits while the master holds loading at "false". Any other value, including a missing
		// "l", ends the wait.
		while ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator( PhotonNetwork.room.customProperties[ "l" ], "false" ) )
			yield return null;
		PhotonNetwork.RemoveRPCs( PhotonNetwork.player );
		// The level "n" is loaded only when "l" is exactly "true". Otherwise the client clears its
		// RPCs and stays where it is.
		if ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator( PhotonNetwork.room.customProperties[ "l" ], "true" ) )
		{
			PhotonNetwork.isMessageQueueRunning = false;
			Application.LoadLevel( PhotonNetwork.room.customProperties[ "n" ].ToString() );
		}
	}

	public virtual int GetFreeSpawnPoint()
	{
		int index = UnityEngine.Random.Range( 0, allSpawnPoints.Length );
		// At most ten draws for each spawn point: when none is free, the last point drawn.
		int tries = 0;
		while ( !IsSpawnPointFree( index ) && ++tries < allSpawnPoints.Length * 10 )
			index = UnityEngine.Random.Range( 0, allSpawnPoints.Length );
		return index;
	}

	public virtual bool IsSpawnPointFree( int index )
	{
		// Anything tagged "Enemy" within 10 units, on the masked layers, makes the point count as
		// occupied.
		UnityEngine.Collider[] colliders = Physics.OverlapSphere( allSpawnPoints[index].position, 10f, mask );
		for ( int i = 0; i < colliders.Length; i++ )
			if ( colliders[i].tag == "Enemy" )
				return false;
		return true;
	}

	public virtual void OnPlayerDead()
	{
		// Turns the level camera and listener back on and frees the cursor. Clearing playerInGame
		// makes the next Spawn repeat the local setup.
		SetLevelCamera( true );
		playerInGame = false;
		Screen.lockCursor = false;
	}

	public virtual void SetLevelCamera( bool enabled )
	{
		// The camera and its audio listener are always switched together.
		levelCamera.enabled = enabled;
		audioListener.enabled = enabled;
	}

	public virtual IEnumerator FadeOutRoutine( float startAlpha )
	{
		// Lowers alpha by 0.5 per second, so FadeOutRoutine(2f) takes four seconds and stays above
		// 1 for the first two.
		fadeAlpha = startAlpha;
		while ( fadeAlpha > 0 )
		{
			fadeAlpha = fadeAlpha - Time.deltaTime / 2;
			yield return null;
		}
	}

	public virtual IEnumerator FadeInOutRoutine( float startAlpha )
	{
		fadeAlpha = startAlpha;
		// Raises alpha by 0.5 per second until it reaches 1, then lowers it by one third per
		// second. A start of 1 skips the fade-in.
		while ( fadeAlpha < 1f )
		{
			fadeAlpha = fadeAlpha + Time.deltaTime / 2;
			yield return null;
		}
		while ( fadeAlpha > 0 )
		{
			fadeAlpha = fadeAlpha - Time.deltaTime / 3;
			yield return null;
		}
	}

	public virtual void KillPlayerByAdmin()
	{
		if ( netPlayer )
		{
			// SendMessage reaches every component on the local soldier. The 1000 damage value is
			// passed as it stands.
			netPlayer.SendMessage( "DamageFromAdmin", 1000 );
			chat.KillPlayer();
		}
	}

	public virtual void KickByAdmin()
	{
		Leave();
	}

	public virtual IEnumerator AdminBanRoutine( string admin, int reason )
	{
		// Does nothing when already disconnected. Otherwise it waits for the request to finish,
		// whatever the response, then flags the ban and leaves.
		if ( PhotonNetwork.connected )
		{
			chat.BanFromPlayer();
			// The player name and the admin name are URL-escaped; a null admin is sent as an empty
			// string.
			string url = lace + "&hack=" + WWW.EscapeURL( playerName ) + "&fir=" + SplashScreen.firstParam + "&sec=" + SplashScreen.secondParam + "&reason=" + reason + "&adm=" + WWW.EscapeURL( admin ?? string.Empty );
			WWW request = new WWW( url );
			yield return request;
			AU_ConnectionManager.isBANNED = true;
			Leave();
		}
	}

	public virtual IEnumerator BanRoutine( int reason )
	{
		if ( PhotonNetwork.connected )
		{
			chat.BanFromServer();
			// Same request as AdminBanRoutine, with the fixed admin value "AntiCheat".
			string url = lace + "&hack=" + WWW.EscapeURL( playerName ) + "&fir=" + SplashScreen.firstParam + "&sec=" + SplashScreen.secondParam + "&reason=" + reason + "&adm=" + "AntiCheat";
			WWW request = new WWW( url );
			yield return request;
			AU_ConnectionManager.isBANNED = true;
			Leave();
		}
	}

	public virtual void SlapPlayerByAdmin()
	{
		if ( netPlayer )
		{
			netPlayer.SendMessage( "SlapByAdmin" );
			chat.Slap();
		}
	}

	public virtual void MuteByAdmin()
	{
		chat.MutePlayer();
	}

	public virtual void Leave()
	{
		// The soldier's buffer is cleared and this player's RPCs are removed before disconnecting.
		// The disconnect then leads to ReturnToMainMenu through OnDisconnectedFromPhoton.
		if ( netPlayer )
			( ( HealthScript ) netPlayer.GetComponent( typeof( HealthScript ) ) ).BufferRemove();
		if ( PhotonNetwork.connected )
		{
			PhotonNetwork.RemoveRPCs( PhotonNetwork.player );
			PhotonNetwork.Disconnect();
		}
	}

	public virtual void HandleLeftRoom()
	{
		ReturnToMainMenu();
	}

	public virtual void HandleDisconnected()
	{
		ReturnToMainMenu();
	}

	public virtual void ReturnToMainMenu()
	{
		// The queue is paused before the level load; the next scene's Awake resumes it.
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel( "MainMenu" );
	}

	public virtual IEnumerator ForcedExitRoutine()
	{
		yield return new UnityEngine.WaitForSeconds( 7f );
		if ( PhotonNetwork.connected )
		{
			PhotonNetwork.RemoveRPCs( PhotonNetwork.player );
			PhotonNetwork.Disconnect();
		}
	}

	/// <summary>
	/// Unity message: it runs before Start and restarts message handling after the level load.
	/// </summary>
	public virtual void Awake()
	{
		ResumeMessageQueue();
	}

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so StartRoutine's two-second wait does not
	/// block the frame.
	/// </summary>
	public virtual IEnumerator Start()
	{
		return StartRoutine();
	}

	/// <summary>
	/// Forwarders from here on keep these public names and delegate to the methods above. This one
	/// reruns the master or client map sync.
	/// </summary>
	public virtual void MasterInGame()
	{
		SyncWithMaster();
	}

	public virtual void CheckPlayerNames()
	{
		CheckDuplicateNames();
	}

	public virtual void CheckRoundStatus()
	{
		CheckEndedRound();
	}

	/// <summary>
	/// Unity message: input and ping sampling run once per frame.
	/// </summary>
	public virtual void Update()
	{
		UpdateInputAndPing();
	}

	/// <summary>
	/// Unity message: the scoreboard rebuild and the round countdown run on the physics step.
	/// </summary>
	public virtual void FixedUpdate()
	{
		UpdatePlayersAndTimer();
	}

	/// <summary>
	/// Unity message: it can run several times per frame, and DrawGui redraws everything each time.
	/// </summary>
	public virtual void OnGUI()
	{
		DrawGui();
	}

	public virtual void SpawnPlayer( int playerClass )
	{
		Spawn( playerClass );
	}

	public virtual IEnumerator RoundEnds()
	{
		return RoundEndsRoutine();
	}

	public virtual IEnumerator SetWinner()
	{
		return SetWinnerRoutine();
	}

	public virtual IEnumerator SetProperties()
	{
		return SetPropertiesRoutine();
	}

	public virtual void ChangeMap( int choice )
	{
		LoadMap( choice );
	}

	public virtual IEnumerator LoadNextMapClient()
	{
		return LoadNextMapClientRoutine();
	}

	public virtual void PlayerDead()
	{
		OnPlayerDead();
	}

	public virtual void LevelCamera( bool enabled )
	{
		SetLevelCamera( enabled );
	}

	public virtual IEnumerator FadeOut( float startAlpha )
	{
		return FadeOutRoutine( startAlpha );
	}

	public virtual IEnumerator FadeInOut( float startAlpha )
	{
		return FadeInOutRoutine( startAlpha );
	}

	public virtual void KillByAdmin()
	{
		KillPlayerByAdmin();
	}

	public virtual void KickAdmin()
	{
		KickByAdmin();
	}

	public virtual IEnumerator AdminBanPlayer( string admin, int reason )
	{
		return AdminBanRoutine( admin, reason );
	}

	public virtual IEnumerator BanPlayer( int reason )
	{
		return BanRoutine( reason );
	}

	public virtual void SlapFromAdmin()
	{
		SlapPlayerByAdmin();
	}

	public virtual void AdminMutePlayer()
	{
		MuteByAdmin();
	}

	public virtual void CleanAndLeave()
	{
		Leave();
	}

	/// <summary>
	/// PUN callbacks: leaving the room or losing the connection both return the client to the main
	/// menu.
	/// </summary>
	public virtual void OnLeftRoom()
	{
		HandleLeftRoom();
	}

	public virtual void OnDisconnectedFromPhoton()
	{
		HandleDisconnected();
	}

	public virtual void LeftRoom()
	{
		ReturnToMainMenu();
	}

	/// <summary>
	/// Forwarder that runs the seven-second forced disconnect on its own.
	/// </summary>
	public virtual IEnumerator ForcedExitGame()
	{
		return ForcedExitRoutine();
	}
}
