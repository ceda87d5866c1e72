/// <summary>
/// Keeps a rolling log of chat lines and draws it with an input field in the lower-left corner.
/// Everything said goes to clients through the Chat RPC, including join, leave, master-change and
/// admin notices. An empty or "ac" second argument marks a game message instead of a player's name.
/// Each received line restarts a seven-second timer that Update counts down. The log is drawn only
/// while that timer runs or while text sits in the input field.
/// </summary>
public class AU_PhotonChat : Photon.MonoBehaviour
{
	public UnityScript.Lang.Array messages = new UnityScript.Lang.Array();
	private string chatMessage = string.Empty;
	private UnityEngine.Vector2 chatScroll = UnityEngine.Vector2.zero;
	private int maxMessages = 10;
	private bool isMuted;
	public UnityEngine.GUISkin chatSkin;
	private float visibleTime = 0f;
	private bool mutedPlayer;
	public AU_InGameMenu inGameMenu;
	public AU_GameManager menu;
	public TDM_GameManager tdmMenu;
	/// <summary>
	/// Reads menu when it is assigned and tdmMenu otherwise, so one of the two must be set.
	/// </summary>
	bool roundEnded { get { return menu ? menu.roundEnded : tdmMenu.isGameOver; } }
	private string Rules = "<color=#FFCC00>Game rules:</color> \n * Do not use cheats! \n * Be respectful to other players and admins. \n * Do not use bad language. \n * Don't use bugs to your advantage. \n * Do not spam the chat.";
	public virtual void Start()
	{
		mutedPlayer = false;
		// isOUT is static, so once one Start sets it, later instances skip the join notice while
		// it stays true.
		if (AU_ConnectionManager.isOUT)
		{
			return;
		}
		if (PhotonNetwork.connected && !roundEnded)
		{
			// Show the others that I have connected
			photonView.RPC("Chat", PhotonTargets.Others, PhotonNetwork.player.name + " joined game ", string.Empty);
		}
		AU_ConnectionManager.isOUT = true;
	}
	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		// Only the master client posts the notice, so it appears once rather than once per
		// remaining player.
		if (PhotonNetwork.isMasterClient && !roundEnded)
		{
			photonView.RPC("Chat", PhotonTargets.All, player.name + " left game", string.Empty);
		}
	}
	public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		if (PhotonNetwork.connected && !roundEnded)
		{
			if (PhotonNetwork.isMasterClient)
			{
				photonView.RPC("Chat", PhotonTargets.All, "WE GOT NEW MASTER PLAYER - " + newMasterClient, string.Empty);
			}
		}
	}
	public virtual void Update()
	{
		// This makes messages disappear after a few seconds
		if (visibleTime > 0f)
		{
			visibleTime -= UnityEngine.Time.deltaTime;
		}
	}
	public virtual void MutePlayer()
	{
		// Toggles the flag. DrawChat copies it into isMuted each frame, and while it is true, Send
		// only shows a local "You are muted" line.
		if (!mutedPlayer)
		{
			photonView.RPC("Chat", PhotonTargets.All, "Admin muted " + PhotonNetwork.player.name, string.Empty);
			mutedPlayer = true;
		}
		else
		{
			photonView.RPC("Chat", PhotonTargets.All, PhotonNetwork.player.name + " is unmuted ", string.Empty);
			mutedPlayer = false;
		}
	}
	public virtual void BanFromServer()
	{
		// "ac" picks the second [GAME] tag style in Chat.
		photonView.RPC("Chat", PhotonTargets.All, "***ANTI-CHEAT BANNED " + PhotonNetwork.player.name + " ***", "ac");
	}
	public virtual void Slap()
	{
		photonView.RPC("Chat", PhotonTargets.All, "Admin slapped " + PhotonNetwork.player.name, string.Empty);
	}
	public virtual void KillPlayer()
	{
		photonView.RPC("Chat", PhotonTargets.All, "Admin killed " + PhotonNetwork.player.name, string.Empty);
	}
	public virtual void BanFromPlayer()
	{
		photonView.RPC("Chat", PhotonTargets.All, "Admin banned " + PhotonNetwork.player.name, string.Empty);
	}
	//RPC Chat command. Will be called remotly for all clients
	[UnityEngine.RPC]
	public virtual void Chat(string newText, string player)
	{
		string nick = string.Empty;
		// The scroll view clamps an infinite y to its end, so the newest line is in sight.
		chatScroll.y = float.PositiveInfinity;
		if (player != null)
		{
			// Anyone sending "!rules" makes every client show the Rules text as a game message.
			if (newText == "!rules")
			{
				player = string.Empty;
				newText = Rules;
			}
			if (player == string.Empty)
			{
				nick = "<b><color=orange>[GAME]</color></b>";
			}
			else if (player == "ac")
			{
				nick = "<color=#FFCC00>[GAME]</color>";
			}
			else
			{
				nick = "<b><color=#FFAD33>" + player + "</color></b>";
			}
		}
		// With maxMessages at 10, an eleventh line drops the oldest, so the log holds at most ten.
		if (messages.Count >= maxMessages)
		{
			messages.RemoveAt(0);
		}
		// Add new message to chat
		messages.Add("<b>" + nick + ": " + newText + "</b>");
		visibleTime = 7f;
	}
	//Chat GUI window
	public virtual void OnGUI()
	{
		DrawChat();
	}
	// The last messages while they are fresh, and the line the player types, sent to all with the Chat RPC.
	void DrawChat()
	{
		// Nothing is drawn while the in-game menu is open, not even the input field.
		if (inGameMenu && inGameMenu.Menu)
			return;
		UnityEngine.GUI.skin = chatSkin;
		isMuted = mutedPlayer;
		UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(10, UnityEngine.Screen.height - 260, 400, 250));
		if (visibleTime > 0f || chatMessage != string.Empty)
		{
			// Content height is 20 pixels per line, so ten lines give 200, exactly the view
			// height.
			chatScroll = UnityEngine.GUI.BeginScrollView(new UnityEngine.Rect(0, 0, 400, 200), chatScroll, new UnityEngine.Rect(0, 0, 380, 20 * messages.length), false, false);
			for (int i = 0; i < messages.length; i++)
				UnityEngine.GUILayout.Label(messages[i].ToString());
			UnityEngine.GUI.EndScrollView();
		}
		UnityEngine.GUILayout.BeginHorizontal();
		chatMessage = UnityEngine.GUILayout.TextField(chatMessage, 100, UnityEngine.GUILayout.Width(300));
		// Input that is only whitespace is not sent and stays in the field.
		if (UnityEngine.GUILayout.Button("Send", UnityEngine.GUILayout.Width(80)) && chatMessage.Trim() != string.Empty)
		{
			if (isMuted)
				Chat("You are muted", string.Empty);
			else
				photonView.RPC("Chat", PhotonTargets.All, chatMessage, PhotonNetwork.player.name);
			chatMessage = string.Empty;
		}
		UnityEngine.GUILayout.EndHorizontal();
		UnityEngine.GUILayout.EndArea();
	}
}
