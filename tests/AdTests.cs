/*
 * Tests of the rewarded video, each starting from a written save that is then resumed. Tiles are
 * tapped, and ShowAdToUser and HideBonusPointPanel are called through Host.Command.
 * ADS_SHOW_RESULT picks how the video ends; the base constructor clears it, and unset it finishes.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class AdTests : HostTest
{
    [Fact]
    public void AFinishedVideoGivesTriesAndRevivesTheSavedGame()
    {
        // One try is saved, and tapping first tiles of two different sounds is a wrong match that
        // spends it, so the game ends before the video.
        Save(1, 0, 1);
        Resume();
        List<List<string>> groups = Groups();
        Tap(groups[0][0]);
        Tap(groups[1][0]);
        Assert.False(Saved().isGameActive);

        // On level 1 a finished video gives 5 tries, saves them and makes the game active again
        // without the game-over panel.
        Host.Command("call ShowAdToUser");
        Assert.Equal(5, Game.TryAmountValue);
        Assert.Equal(5, Saved().totalTryCount);
        Assert.True(Saved().isGameActive);
        Assert.Null(Shown("panelGameOver"));
        Assert.Equal("Got Bonus Points!", TextOf("BonusPointsHeader"));
        Assert.Equal("5", TextOf("BonusTryAmount"));

        // While the bonus panel is up a tap leaves the tile with no animator state, and NewLevel
        // keeps the same level.
        Tap(groups[2][0]);
        Assert.Null(StateOf(groups[2][0]));
        Host.Command("call NewLevel");
        Assert.Equal(1, Game.CurrentLevel);

        // Once the panel is hidden, taps select tiles again.
        Host.Command("call HideBonusPointPanel");
        Assert.Null(Shown("panelBonusPoints"));
        Tap(groups[2][0]);
        Assert.Equal("Button_Selected", StateOf(groups[2][0]));
    }

    [Theory]
    [InlineData(6, 10)]
    [InlineData(31, 15)]
    public void TheRewardGrowsWithTheLevel(int level, int reward)
    {
        // Three saved tries plus the reward: level 6 gives 13, level 31 gives 18.
        Save(level, 0, 3);
        Resume();
        Host.Command("call ShowAdToUser");
        Assert.Equal(3 + reward, Game.TryAmountValue);
    }

    [Fact]
    public void AnUnfinishedVideoGivesNothing()
    {
        Save(1, 0, 1);
        Resume();
        // A failed video, shown before the game ends, only logs its message and changes neither
        // panel nor tries.
        Environment.SetEnvironmentVariable("ADS_SHOW_RESULT", "Failed");
        Host.Command("call ShowAdToUser");
        Assert.Contains("Video failed to show", output.ToString());
        Assert.Null(Shown("panelBonusPoints"));
        Assert.Equal(1, Game.TryAmountValue);

        List<List<string>> groups = Groups();
        Tap(groups[0][0]);
        Tap(groups[1][0]);
        // A skipped video after game over shows the panel with 0 tries, and hiding it brings the
        // game-over panel back.
        Environment.SetEnvironmentVariable("ADS_SHOW_RESULT", "Skipped");
        Host.Command("call ShowAdToUser");
        Assert.Equal("Failed to complete video", TextOf("BonusPointsHeader"));
        Assert.Equal("0", TextOf("BonusTryAmount"));
        Host.Command("call HideBonusPointPanel");
        Assert.NotNull(Shown("panelGameOver"));
        Assert.Equal(0, Game.TryAmountValue);
    }
}
