/*
 * Tracks the local player's kills and score and draws score feedback with IMGUI. AddScore records
 * each kill, updates streaks, increments the "ki" Photon player property and queues log messages.
 * Once 1.2 seconds pass with no further kill, Update's call to CalcFinalScore runs AddFinalScore.
 * That adds any multi-kill bonus, adds the total to the "sc" property and starts the "+score"
 * popup and counter. Update ages log entries, animates the popup and decrements the timers that
 * OnGUI draws from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

[System.Serializable]
public class ScoreManager : MonoBehaviour
{
	private float scorePlusFontSize = 24;
	private float scorePlusFontSizeMax;
	private float scorePlusTimeAlive = 1.6f;
	private float scorePlusTime;
	private bool counting;
	private float killIconAlpha;
	private float scorePlusScale;
	private int finalScore;
	private float scoreToAdd;
	public AudioClip hitSound;
	public AudioSource aSource;
	private int hitIconWidth = 40;
	public Texture hitCrosshairTexture;
	private float killedEnemiesTimer;
	private float currentScore;
	public int killedEnemies;
	public AudioClip[] headshotSounds;
	public AudioClip[] UTKillSounds;
	public AudioSource quakeASource;
	private float scoreTimer;
	private bool multiKill;
	private float scoreIncrementConstant;
	private float hitIconTimer;
	public int killStreak;
	public int bestKillStreak;
	public int headshots;
	public GUIStyle scoreStyle;
	public GUIStyle scorePlusStyle;
	public List<ScoreLog> scoreLog = new List<ScoreLog>();
	
	public virtual void Start ()
	{
		scorePlusFontSizeMax = scorePlusFontSize;
		headshots = 0;
	}
	
	public virtual void Update ()
	{
		// scoreTimer counts down only after AddFinalScore sets multiKill, at
		// scoreIncrementConstant per second. It starts equal to scoreToAdd, so it reaches zero in
		// about 2.4 s after a multi-kill and 1.7 s after a single kill.
		if(scoreTimer > 0 && multiKill)
			scoreTimer -= Time.deltaTime * scoreIncrementConstant;
		
		// Each entry lives 3 seconds; RemoveAt(i--) steps back so the entry that shifts into slot
		// i is not skipped.
		for(int i = 0; i < scoreLog.Count; i++)
		{		
			ScoreLog s = scoreLog[i];
			s.timer = s.timer-Time.deltaTime;
				
			if(s.timer > 0)
				scoreLog[i] = new ScoreLog(s.how, s.amount, s.timer);
				
			else	
				scoreLog.RemoveAt(i--);
			}
		if(counting)
		{
			if(scorePlusTime > 0)
			{
				scorePlusTime -= Time.deltaTime;
			
				// For the first 0.2 s the popup font grows at 200 per second, capped at 20 above
				// its base size, then shrinks at 100 per second back to the base.
				if(scorePlusTime > scorePlusTimeAlive-0.2f)
					scorePlusFontSize += Time.deltaTime * 200;
				
				else if(scorePlusFontSize > scorePlusFontSizeMax)
					scorePlusFontSize -= Time.deltaTime * 100;
			}
			else
			{
				counting = false;
				scorePlusFontSize =  scorePlusFontSizeMax;
			}
			if(scorePlusFontSize > scorePlusFontSizeMax + 20) 
				scorePlusFontSize = scorePlusFontSizeMax + 20;
			
			// OnGUI doubles this alpha, so the popup stays fully opaque until 0.5 s remain.
			killIconAlpha = scorePlusTime;
			}
			
		if(killedEnemiesTimer > 0)
			CalcFinalScore();
		
		if(hitIconTimer > 0)hitIconTimer -=Time.deltaTime;
		}
	
	public virtual void ShowScore (string how, string a)
	{
		scoreLog.Add(new ScoreLog(how, a, 3));
		if(scoreLog.Count > 7) scoreLog.RemoveAt(0);
		}
	
	public virtual void DrawCrosshair ()
{
	audio.PlayOneShot(hitSound, 0.5f);
	// OnGUI uses hitIconTimer as the hit marker's alpha, so the marker fades out over one second.
	hitIconTimer = 1.0f;
}
	
	public virtual void AddScore (int amount)
{
	multiKill = false;
	// Every kill restarts the 1.2 s window, so kills within 1.2 s of each other are summed into
	// one final score.
	killedEnemiesTimer = 1.2f;
	currentScore += amount;
	killedEnemies += 1;
	killStreak += 1;
	if(bestKillStreak < killStreak)
		bestKillStreak = killStreak;
	  
	// The "ki" property must already hold an integer, or this line throws.
	int kills = int.Parse(PhotonNetwork.player.customProperties["ki"].ToString()); 
    kills +=1;
    Hashtable killProperties = new Hashtable();
    killProperties.Add("ki", kills);
    PhotonNetwork.player.SetCustomProperties(killProperties); 
    
	// Score messages
	if(amount == 100)
		ShowScore("Enemy killed", amount.ToString());
	
	else if(amount == 250)
	{
		// A 250 kill shows as a 100 base plus a 150 headshot bonus and starts the delayed headshot
		// sound; 350 splits into 100 plus a 250 melee bonus. Other amounts add score with no
		// message.
		ShowScore("Enemy killed", "100");
		ShowScore("Bonus from Headshot", "150");
		StartCoroutine(HeadShot());
		}
	else if(amount == 350)
	{
		ShowScore("Enemy killed", "100");
		ShowScore("Bonus from melee kill", "250");
		}
	
		// Kill streak score
	if(killStreak == 5)
	{
		// Streak bonuses apply only on exactly the 5th and 10th kill of a streak.
		ShowScore("Kill streak bonus", "250");
		currentScore += 250;
	}
	else if(killStreak == 10)
	{
		ShowScore("Kill streak bonus", "500");
		currentScore += 500;
	}
	
	scoreTimer = currentScore;
}
	
	public virtual void CalcFinalScore ()
	{
		killedEnemiesTimer -= Time.deltaTime;
		
		if(killedEnemiesTimer <= 0)
			AddFinalScore();
		}
	
	public virtual void AddFinalScore ()
	{
		// Add final score if player killed more then 1 enemy
		int addXTimes = 0;
		if(killedEnemies > 1)
		{
			// Example: 3 kills of 100 give currentScore 300 and a bonus of 300, so finalScore and
			// scoreToAdd are 600.
			addXTimes = killedEnemies * 100;
			scoreTimer += addXTimes;
			ShowScore("Bonus", addXTimes.ToString());
		}
		// Add the score to total score counter
		multiKill = true;
		counting = true;
		scoreToAdd = 0;
		scoreToAdd += currentScore + addXTimes;
		
		if(killedEnemies > 1)
			scoreIncrementConstant = scoreToAdd/2.4f;
		else
			scoreIncrementConstant = scoreToAdd/1.7f;
		
		scorePlusTime = scorePlusTimeAlive;
		finalScore = (int)(currentScore + addXTimes);
		currentScore = 0;
		
		// Play multi kill sounds
		if(killedEnemies >= 2)
			aSource.PlayOneShot(UTKillSounds[Mathf.Clamp(killedEnemies-2, 0, UTKillSounds.Length-1)], 0.5f);
		
		// The "sc" property must already hold an integer, or this line throws.
		int score = int.Parse(PhotonNetwork.player.customProperties["sc"].ToString());
		int scoreUpd = score + finalScore;
		
		Hashtable scoreProperties = new Hashtable();
        scoreProperties.Add("sc", scoreUpd);
        PhotonNetwork.player.SetCustomProperties(scoreProperties);
		
		killedEnemies=0;
		}
	
	public virtual IEnumerator HeadShot ()
	{
		//wait headshot this long to get in sync with the animation
		yield return new WaitForSeconds(0.4f);
		aSource.PlayOneShot(headshotSounds[UnityEngine.Random.Range(0,headshotSounds.Length)], 0.4f);
		headshots += 1;
	}
	
	public virtual void ResetScore ()
	{
		scorePlusScale = 0;
		currentScore = 0;
		killedEnemies = 0;
		killStreak = 0;
		bestKillStreak = 0;
		headshots = 0;
		}
	
	public virtual void OnGUI ()
	{
		// Draw scores
		GUILayout.BeginArea(new Rect(Screen.width/2+60, Screen.height-Screen.height/3, 100, 30), "");
		if(scoreLog.Count > 0 && scoreTimer > 0)
			Outline.DrawShadow (new Rect(0, -5, 100, 30), new GUIContent("<size=25>"+scoreTimer.ToString("F0")+"</size>"), scoreStyle, Color.white, Color.black, new Vector2(0.5f, 0.5f));
		
		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect(Screen.width/2-250, Screen.height-Screen.height/3, 300, 200), "");
		foreach(ScoreLog s in scoreLog)
    	{ 
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
		
			// Each entry's alpha is its remaining time, so it fades during its final second.
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, s.timer);
		   	Outline.Shadow (new GUIContent(s.how), scoreStyle, Color.yellow, Color.black, new Vector2(0.5f, 0.5f));
			GUILayout.Space(8);
			Outline.Shadow (new GUIContent(s.amount), scoreStyle, Color.white, Color.black, new Vector2(0.5f, 0.5f));
			GUILayout.Space(5);
		
			GUILayout.EndHorizontal();
		}
			
		GUILayout.EndArea();
				 
		//Draw score increment to current score	
		if(counting)
		{		
			GUI.color = new Color(1, 1, 1, killIconAlpha*2);
			scorePlusStyle.fontSize = (int)scorePlusFontSize;
			
			Outline.DrawShadow (new Rect(Screen.width/2-70, (Screen.height/2-Screen.height/2.5f), 160, 160), new GUIContent("+"+finalScore), scorePlusStyle, Color.yellow, Color.black, new Vector2(0.5f, 0.5f));
			}
				
			//Draw hit marker icon
  		GUI.color = new Color(1, 1, 1, hitIconTimer);
		GUI.DrawTexture(new Rect(Screen.width/2-hitIconWidth/2, Screen.height/2-hitIconWidth/2, hitIconWidth, hitIconWidth), hitCrosshairTexture);
}
	}
