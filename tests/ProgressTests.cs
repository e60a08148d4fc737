/*
 * Tests PlayerProgress and the DataController that writes it to data.json. Every change is checked
 * by reading the file back, so each call must save at once. A second Host.Start loads the file
 * again. The level best scores sit in a 60-slot array indexed from zero.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : HostTest
{
    [Fact]
    public void ProgressIsSavedByEachChangeAndReadBackOnTheNextRun()
    {
        // A first launch writes the default save: level 1, 20 tries, no active game.
        Host.Start();
        Assert.Equal(1, Saved().currentLevel);
        Assert.Equal(20, Saved().totalTryCount);
        Assert.False(Saved().isGameActive);

        DataController data = Object.FindObjectOfType<DataController>();
        data.StartNewGame();
        Assert.True(Saved().isGameActive);
        // The last argument is the tries left. Here 18 keeps the game active while 30 sets level
        // 1's best.
        data.EndRound(1, 30, 30, 18);
        Assert.Equal(30, Saved().allLevelScore[0].HighScore);
        // A lower score keeps the bests; no tries left ends the game.
        data.EndRound(1, 10, 10, 0);
        Assert.Equal(30, Saved().totalHighScore);
        Assert.Equal(30, Saved().allLevelScore[0].HighScore);
        Assert.Equal(10, Saved().currentScore);
        Assert.False(Saved().isGameActive);
        // Resuming makes the game active again with 7 tries, as the reloaded controller shows.
        data.ResumeGame(7);
        Assert.True(Saved().isGameActive);
        data.AdvanceNextLevel();
        Assert.Equal(2, Saved().currentLevel);

        Host.Start();
        data = Object.FindObjectOfType<DataController>();
        // After a restart, the previous level's best is level 1's 30.
        Assert.Equal(2, data.GetCurrentLevel());
        Assert.Equal(10, data.GetCurrentScore());
        Assert.Equal(7, data.GetCurrentTryCount());
        Assert.Equal(30, data.GetTotalBestScore());
        Assert.Equal(30, data.GetPreviousLevelHighScore());

        // Completing the game ends it and sets the saved tries to 0.
        data.CompleteGame();
        Assert.False(Saved().isGameActive);
        Assert.Equal(0, Saved().totalTryCount);
    }

    [Fact]
    public void EachLevelKeepsItsOwnBestScore()
    {
        // Level 3's best goes in slot 2 and is read back for the current level.
        PlayerProgress progress = new PlayerProgress { currentLevel = 3 };
        progress.UpdateLevelHighScore(50);
        Assert.Equal(50, progress.allLevelScore[2].HighScore);
        Assert.Equal(50, progress.GetHighestScoreForThisLevel());

        // Level 4 has no best yet, and its previous level is level 3.
        progress.currentLevel = 4;
        Assert.Equal(0, progress.GetHighestScoreForThisLevel());
        Assert.Equal(50, progress.GetHighestScoreForPreviousLevel());

        // A missing slot starts all the level bests afresh.
        progress.allLevelScore[3] = null;
        // Reading with slot 3 empty rebuilds all 60 slots at zero, so level 3's 50 is lost too.
        Assert.Equal(0, progress.GetHighestScoreForThisLevel());
        Assert.Equal(0, progress.allLevelScore[2].HighScore);
        Assert.Equal(60, progress.allLevelScore.Length);
    }
}
