/*
 * Checks that one kill scored through the ScoreManager raises the local player's "ki" property to
 * 1, logs "Enemy killed" for 100 and shows that on screen a frame later.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

public class ScoreTests
{
	[Fact]
	public void AKillRaisesTheKillsAndLogsEnemyKilled()
	{
		using (Game game = new Game())
		{
			game.Create("Arena");
			ScoreManager score = game.Find<ScoreManager>("ScoreManager");
			score.AddScore(100);
			Assert.Equal(1, PhotonNetwork.player.customProperties["ki"]);
			Assert.Contains(score.scoreLog, s => s.how == "Enemy killed" && s.amount == "100");
			game.Frames(1);
			Assert.True(game.Shows("Enemy killed"));
		}
	}
}
