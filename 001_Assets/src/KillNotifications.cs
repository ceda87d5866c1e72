/*
 * Keeps a kill feed of at most five rows in the top-right corner. The victim's client calls
 * AddKillNotification, which sends an RPC to all clients. The RPC handler colors a row and appends
 * it with five seconds to live, Update counts rows down and drops expired ones, and OnGUI draws
 * the rest.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class KillNotifications : Photon.MonoBehaviour {
	
	[System.Serializable]
	public class CombatLog {
		public string killer;
		public string victim;
		public string how;
		public float timer;
		public Color mycolor;
		public Color killerColor;
		public CombatLog(string k, string m, string h, float t, Color mc, Color kc) {
			killer = k;
			victim = m;
			how = h;
			timer = t;
			mycolor = mc;
			killerColor = kc;
		}
	}
	public GUIStyle killStyle;
	public List<CombatLog> combatLog = new List<CombatLog>();
	string gametype = string.Empty;
	public Color blueTeamColor;
	public Color redTeamColor;
	void Start () {
		// Needs the room's "g" property; "TDM" selects team-colored rows.
		gametype = PhotonNetwork.room.customProperties["g"].ToString();
	}
	
	void Update () {
		for(int c = 0; c < combatLog.Count; c++) {
			CombatLog clog = combatLog[c];
			clog.timer -= Time.deltaTime;
			if(clog.timer > 0) {
				combatLog[c] = new CombatLog(clog.killer, clog.victim, clog.how, clog.timer, clog.mycolor, clog.killerColor);	
			} else {
				// Stepping the index back keeps the row that slides into this slot from being
				// skipped.
				combatLog.RemoveAt(c--);
			}
		}
	}
	[RPC]
	void KillNotTDM(string killer, string victim, string how, int killedTm, int killerTm) {
		Color killerColor = new Color();
		Color killedColor = new Color();
		if(killedTm == 1) {
			killedColor = blueTeamColor;
		} else {
			killedColor = redTeamColor;
		}
		if(killerTm == 0) {
			killerColor = killedColor;
		} else if(killerTm == 1) {
			killerColor = blueTeamColor;
		} else {
			killerColor = redTeamColor;
		}
		combatLog.Add(new CombatLog(killer, victim, how, 5f, killedColor, killerColor));
		if(combatLog.Count > 5) {
			combatLog.RemoveAt(0);
		}
		
	}
	
	void OnGUI() {
		GUILayout.BeginArea(new Rect(Screen.width - 560, 10, 550, 250));
		foreach(CombatLog killmsg in combatLog) {
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			float fade = killmsg.timer;
			Color hue = GUI.color;
			// Alpha follows the remaining seconds, so a row fades during its last second.
			hue.a = fade;
			GUI.color = hue;
			Outline.Shadow(new GUIContent(killmsg.killer), killStyle, killmsg.killerColor, Color.black, new Vector2(0.5f, 0.5f));
			GUILayout.Space(5);
			Outline.Shadow(new GUIContent(killmsg.how), killStyle, Color.white, Color.black, new Vector2(0.5f, 0.5f));
			GUILayout.Space(5);
			Outline.Shadow(new GUIContent(" " + killmsg.victim), killStyle, killmsg.mycolor, Color.black, new Vector2(0.5f, 0.5f));
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}
	public void AddKillNotification(string killer, string weapon, int killedTm, int killerTm, bool hs) {
		if(killer == "SUICIDE") {
			// The local name goes in the how slot with an empty killer, so the row reads as the
			// name followed by " died in action!".
			photonView.RPC("KillNot", PhotonTargets.All, string.Empty, "died in action!", PhotonNetwork.player.name);	
		} else {
			string hss = string.Empty;
			// Weapon "AK" with a headshot gives " [AK] [HS] ".
			if(hs) hss = "[HS] ";
			if(gametype == "TDM") {
				photonView.RPC("KillNotTDM", PhotonTargets.All, killer, PhotonNetwork.player.name, " [" + weapon + "] " + hss, killedTm, killerTm);
			} else {
				photonView.RPC("KillNot", PhotonTargets.All, killer, PhotonNetwork.player.name, " [" + weapon + "] " + hss);
			}
		}
	}
	[RPC]
	void KillNot(string killer, string victim, string how) {
		combatLog.Add(new CombatLog(killer, victim, how, 5f, new Color(1f, 0.92f, 0.016f, 1f), new Color(1f, 0.72f, 0.016f, 1f)));
		if(combatLog.Count > 5) {
			combatLog.RemoveAt(0);
		}
	}
}
