/*
 * Tests the menu scene and its scene changes. Save writes the progress file before Host.Start, or
 * before the menu is reloaded, so the menu sees an active game. Screens are checked by the active
 * scene's name and by which named objects can be found. Dialog buttons, panels and scene loads are
 * called by name through Host.Command.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : HostTest
{
    [Fact]
    public void LaunchShowsTheMenuWithResumeOnlyForAnActiveGame()
    {
        // A first launch writes no active game, so the resume button is hidden.
        Host.Start();
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Null(Shown("ResumeGameButton"));

        // Writing an active save and launching again shows the resume button.
        Save(4, 100, 12);
        Host.Start();
        DataController data = Object.FindObjectOfType<DataController>();
        Assert.NotNull(Shown("ResumeGameButton"));

        // Back on the menu the first DataController lives on and no second one starts.
        Host.Command("call LoadSceneByName MenuScene");
        Assert.Same(data, Object.FindObjectOfType<DataController>());
        // Two launches count as two logins; reloading the menu adds none.
        Assert.Equal(2, PlayerPrefs.GetInt("totalLogins"));
    }

    [Fact]
    public void NewGameStartsAtOnceOrAsksFirstWhenAGameIsActive()
    {
        // With no active game, New Game opens the game scene at once and saves the game as active.
        Host.Start();
        Host.Command("call NewGamePressed");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.True(Saved().isGameActive);

        // The save is overwritten while the game scene is open, so the reloaded menu finds an
        // active level-7 game.
        Save(7, 300, 9);
        Host.Command("call LoadSceneByName MenuScene");
        Host.Command("call NewGamePressed");
        Assert.NotNull(Shown("WarningDialog"));
        // Cancel closes the warning and leaves the saved level-7 game in place.
        Host.Command("call WarningDialog_Cancel");
        Assert.Null(Shown("WarningDialog"));
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Equal(7, Saved().currentLevel);

        Host.Command("call NewGamePressed");
        // Confirming starts over at level 1 with 0 points and 20 tries, and overwrites the save.
        Host.Command("call WarningDialog_NewGame");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Game.CurrentLevel);
        Assert.Equal(0, Game.playerScoreValue);
        Assert.Equal(20, Game.TryAmountValue);
        Assert.Equal(1, Saved().currentLevel);
    }

    [Fact]
    public void ResumeOpensTheSavedGame()
    {
        // Level 12 comes back with its score and tries on the 16-tile panel.
        Save(12, 340, 9);
        Resume();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(12, Game.CurrentLevel);
        Assert.Equal(340, Game.playerScoreValue);
        Assert.Equal("9", TextOf("TryAmountValueText"));
        Assert.NotNull(Shown("parentPanel16"));
    }

    [Fact]
    public void TheInGameMenuPanelIsShownAndHidden()
    {
        Save(1, 0, 20);
        Resume();
        Host.Command("call ShowMainMenuPanel");
        Assert.NotNull(Shown("panelMainMenu"));
        Host.Command("call HideMainMenuPanel");
        Assert.Null(Shown("panelMainMenu"));
    }

    [Fact]
    public void ScenesOpenByNameAndByIndex()
    {
        Host.Start();
        GameObject menu = Shown("MenuController");
        // Build index 1 is the game scene. Loading it removes the menu's objects.
        Host.Command("call LoadSceneByIndex 1");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain(menu, SceneManager.GetActiveScene().GetRootGameObjects());
        Assert.Null(Shown("MenuController"));

        Host.Command("call LoadSceneByName MenuScene");
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Null(Shown("GameLogic"));
    }
}
