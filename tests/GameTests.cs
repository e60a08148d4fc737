/*
 * Plays levels through HostTest's tap and save helpers, checking tile animator states, on-screen
 * texts, scores, tries and the saved progress. Groups finds matching tiles by sound, so a test can
 * tap a right or wrong set without knowing how tiles were shuffled. Levels choose a 9-, 16- or
 * 25-tile panel. Tries are spent by wrong matches, and when they run out the game ends. Level 60
 * ends the whole game with a win.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class GameTests : HostTest
{
    [Fact]
    public void ALevelIsPlayedByTappingTiles()
    {
        Host.Start();
        Host.Command("call NewGamePressed");
        Assert.NotNull(Shown("parentPanel"));
        Assert.Null(Shown("parentPanel16"));
        Assert.Null(Shown("parentPanel25"));
        Assert.Null(Shown("EndLevelPanel"));
        Assert.Null(Shown("panelGameOver"));
        // Every tile on all three panels has exactly one trigger entry, so a tap is handled once.
        Assert.All(new[] { Game.parentPanel, Game.parentPanel16, Game.parentPanel25 }.SelectMany(p => p.GetComponentsInChildren<EventTrigger>()),
            trigger => Assert.Single(trigger.triggers));
        Assert.Equal("Match 2 sounds to get points!", TextOf("InstructionsText"));
        // Level 1 uses the nine tiles ImageButtonTile1 to ImageButtonTile9, in any order.
        Assert.Equal(Enumerable.Range(1, 9).Select(i => "ImageButtonTile" + i), Game.soundBank.Select(t => t.TileGameObjectName).OrderBy(n => n));

        List<List<string>> groups = Groups();
        Tap(groups[0][0]);
        // Each tap plays the tile's sound, which shows up in the output as a line naming its
        // Sounds path.
        Assert.Contains("plays Sounds/" + Game.soundBank.First(t => t.TileGameObjectName == groups[0][0]).SoundObjectName, output.ToString());
        Assert.Equal("Button_Selected", StateOf(groups[0][0]));
        Tap(groups[0][1]);
        Assert.All(groups[0], tile => Assert.Equal("Button_Done", StateOf(tile)));
        Assert.Equal("Match!", TextOf("ProgressMessageText"));
        // A pair on level 1 is worth 11 points.
        Assert.Equal(11, Game.playerScoreValue);

        // Tiles of two sounds are a wrong match: it costs one of the 20 starting tries and sets
        // the first tile back to Battery_idle.
        Tap(groups[1][0]);
        Tap(groups[2][0]);
        Assert.Equal("Battery_idle", StateOf(groups[1][0]));
        Assert.Equal(19, Game.TryAmountValue);

        // Exactly one tile in the bank is the bonus tile. A single tap adds its score and tries.
        GameLogic.TileObject bonus = Game.soundBank.Single(t => t.isBonusScore);
        Tap(bonus.TileGameObjectName);
        Assert.Equal("Bonus Score!", TextOf("ProgressMessageText"));
        Assert.Equal(11 + bonus.BonusScoreValue, Game.playerScoreValue);
        Assert.Equal(19 + bonus.BonusTriesValue, Game.TryAmountValue);

        // Solved tiles, the bonus tile among them, take no more taps.
        Tap(bonus.TileGameObjectName);
        // Tapping a done pair again changes neither state, score nor tries.
        Tap(groups[0][0]);
        Tap(groups[0][1]);
        Assert.All(groups[0], tile => Assert.Equal("Button_Done", StateOf(tile)));
        Assert.Equal(11 + bonus.BonusScoreValue, Game.playerScoreValue);
        Assert.Equal(19 + bonus.BonusTriesValue, Game.TryAmountValue);
    }

    [Theory]
    [InlineData(4, 3, "Triple Match!", 24)]
    [InlineData(21, 4, "Matched 4!", 51)]
    [InlineData(56, 5, "Matched 5!!!", 96)]
    public void AGroupMatchesOnlyWhenAllItsTilesAreTapped(int level, int size, string message, int points)
    {
        // Ten tries keep the game going. Groups hold 3 tiles on level 4, 4 on level 21 and 5 on
        // level 56.
        Save(level, 0, 10);
        Resume();
        List<string> group = Groups()[0];
        Assert.Equal(size, group.Count);
        // Every tile but the last stays selected and scores nothing until the group is complete.
        foreach (string tile in group.Take(size - 1))
        {
            Tap(tile);
        }
        Assert.All(group.Take(size - 1), tile => Assert.Equal("Button_Selected", StateOf(tile)));
        Assert.Equal(0, Game.playerScoreValue);

        Tap(group.Last());
        Assert.All(group, tile => Assert.Equal("Button_Done", StateOf(tile)));
        Assert.Equal(message, TextOf("ProgressMessageText"));
        Assert.Equal(points, Game.playerScoreValue);
    }

    [Fact]
    public void FinishingALevelSavesItAndOpensTheNextOnItsGrid()
    {
        // Level 5 with 100 points: solving it scores 75, and the save then holds level 6, 15 tries
        // and a best total of 175 (100 + 75).
        Save(5, 100, 10);
        Resume();
        SolveAll();
        Assert.Equal(15, Game.TryAmountValue);
        Assert.NotNull(Shown("EndLevelPanel"));
        Assert.Equal("75", TextOf("TextLevelScore"));
        Assert.Equal("75", TextOf("TextLevelBestScore"));
        Assert.Null(Shown("PanelBonusSoundsAvailable"));
        Assert.Equal(6, Saved().currentLevel);
        Assert.Equal(15, Saved().totalTryCount);
        Assert.Equal(175, Saved().totalHighScore);
        // Level bests are indexed from zero, so level 5's best is in slot 4.
        Assert.Equal(75, Saved().allLevelScore[4].HighScore);

        // Level 6 moves to the 16-tile panel, and all 16 tiles are shown.
        Host.Command("call Resume_Clicked");
        Assert.Null(Shown("EndLevelPanel"));
        Assert.Equal(6, Game.CurrentLevel);
        Assert.NotNull(Shown("parentPanel16"));
        Assert.Null(Shown("parentPanel"));
        Assert.Equal(16, Game.soundBank.Count);
        Assert.All(Game.soundBank, tile => Assert.NotNull(Shown(tile.TileGameObjectName)));
    }

    [Fact]
    public void BonusSoundsAreOfferedAfterEveryThirdLevel()
    {
        // Finishing level 3 offers the bonus sounds panel on the end-level screen.
        Save(3, 0, 10);
        Resume();
        SolveAll();
        Tap(Game.soundBank.Single(t => t.isBonusScore).TileGameObjectName);
        Assert.NotNull(Shown("EndLevelPanel"));
        Assert.NotNull(Shown("PanelBonusSoundsAvailable"));
    }

    [Fact]
    public void NoTriesLeftEndsTheGame()
    {
        // A saved score of 40 and a best of 90, with one try, so the first wrong match ends the
        // game.
        Save(1, 40, 1, 90);
        Resume();
        List<List<string>> groups = Groups();
        Tap(groups[0][0]);
        Tap(groups[1][0]);
        Assert.NotNull(Shown("panelGameOver"));
        Assert.Equal("40", TextOf("TextGameScore"));
        Assert.Equal("90", TextOf("TextGameBestScore"));
        Assert.Contains("plays Sounds/LoseJingle", output.ToString());
        Assert.False(Saved().isGameActive);

        // The output is cleared so the next check sees only what this tap writes. After game over,
        // a tap neither plays a sound nor changes the tile.
        output.GetStringBuilder().Clear();
        Tap(groups[2][0]);
        Assert.DoesNotContain("plays", output.ToString());
        Assert.Null(StateOf(groups[2][0]));
    }

    [Fact]
    public void SolvingLevelSixtyWinsWithTheUnusedEnergyBonus()
    {
        // The saved 1000 is added to: 1000 + 500 + 300 gives the 1800 shown.
        Save(60, 1000, 10);
        Resume();
        SolveAll();
        Assert.NotNull(Shown("panelGameOverWin"));
        // Five matches of 10 x 4 + 60, then 300 for no wrong match.
        Assert.Equal("1800", TextOf("TextGameScore"));
        Assert.False(Saved().isGameActive);
    }

    [Fact]
    public void TheRaysTurnEachFrameInOppositeDirections()
    {
        Save(1, 0, 20);
        Resume();
        // The start angles are read first, so each frame's turn is checked as a change: +0.06 for
        // one set of rays and -0.06 for the other, within 0.001.
        float turned1 = Game.rotatingRays1.transform.eulerAngles.z;
        float turned2 = Game.rotatingRays2.transform.eulerAngles.z;
        FrameLoop.Step();
        Assert.Equal(turned1 + 0.06f, Game.rotatingRays1.transform.eulerAngles.z, 0.001f);
        Assert.Equal(turned2 - 0.06f, Game.rotatingRays2.transform.eulerAngles.z, 0.001f);
    }

    /// <summary>
    /// Taps tiles group by group, so each sound is matched before the next begins. The bonus tile
    /// is left untapped.
    /// </summary>
    private static void SolveAll()
    {
        foreach (string tile in Groups().SelectMany(g => g))
        {
            Tap(tile);
        }
    }
}
