/*
 * Holds one score message: its label, its amount as text and its remaining display time.
 */
using UnityEngine;

[System.Serializable]
public class ScoreLog
{
	public string how;
	public string amount;
	public float timer;
	
	public ScoreLog(string how, string amount, float timer)
	{
		this.how = how;
		this.amount = amount;
		this.timer = timer;
	}
}
