// The scenes in build order, as the engine's scene files would lay them out: the objects that the
// scripts use, with their components, names and inspector fields. Fields the code never reads stay
// unset.
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builders for the scenes that Host.Start registers with FrameLoop. Each runs when its scene loads
/// and makes the scene's objects anew. The tap command finds objects by these names, so they must
/// stay as written.
/// </summary>
public static class Scenes
{
    public static void MenuScene()
    {
        // The first DataController is kept across scenes, so the menu makes one only when none lives.
        if (Object.FindObjectOfType<DataController>() == null)
        {
            Make("DataController").AddComponent<DataController>();
        }

        // The three objects below are children of the MenuController object, so the screen lists
        // them indented under it. WarningDialog starts hidden, which also keeps GameObject.Find
        // and tap from reaching it until it is shown.
        MenuController menu = Make("MenuController").AddComponent<MenuController>();
        menu.ResumeGameButton = Make("ResumeGameButton", menu.gameObject);
        menu.WarningDialog = Make("WarningDialog", menu.gameObject, false);
        menu.RotatingRays = Make("RotatingRays", menu.gameObject);

        // playerNameLabel and facebookButtonLogout start hidden. Only playerNameLabel carries a
        // TextMeshProUGUI, whose text the screen prints in quotes once the label is shown.
        FacebookManager facebook = Make("FacebookManager").AddComponent<FacebookManager>();
        facebook.facebookButton = Make("facebookButton", facebook.gameObject);
        facebook.facebookLabel = Make("facebookLabel", facebook.gameObject);
        facebook.playerNameLabel = Make("playerNameLabel", facebook.gameObject, false);
        facebook.playerNameLabel.AddComponent<TextMeshProUGUI>();
        facebook.facebookButtonLogout = Make("facebookButtonLogout", facebook.gameObject, false);

        Make("LoadScene").AddComponent<LoadScene>();
    }

    public static void GameScene()
    {
        GameLogic game = Make("GameLogic").AddComponent<GameLogic>();
        // The three tile panels start hidden, so their tiles can't be tapped until a panel is
        // shown. The suffixes keep the tile names apart across the 9, 16 and 25 tile boards.
        game.parentPanel = TilePanel("parentPanel", 9, string.Empty);
        game.parentPanel16 = TilePanel("parentPanel16", 16, "a");
        game.parentPanel25 = TilePanel("parentPanel25", 25, "b");

        // These labels sit at the top level. The Animator on the two message texts gives them a
        // state, which the screen shows in brackets after the text.
        game.ProgressMessageText = Label("ProgressMessageText", null);
        game.ProgressMessageText.gameObject.AddComponent<Animator>();
        game.InstructionsText = Label("InstructionsText", null);
        game.InstructionsText.gameObject.AddComponent<Animator>();
        game.TryAmountValueText = Label("TryAmountValueText", null);
        game.ComplexityLevelText = Label("ComplexityLevelText", null);
        game.CurrentLevelText = Label("CurrentLevelText", null);
        game.PlayerScoreText = Label("PlayerScoreText", null);

        // The prefab is not part of the screen; its copies are made hidden like it.
        game.scoreLabelPrefab = Make("scoreLabelPrefab", null, false);
        game.scoreLabelPrefab.AddComponent<Text>();
        game.AudioSourceObject = Make("AudioSourceObject").AddComponent<AudioSource>();

        // The end-of-level panel and everything under it stay off the screen until the panel is
        // shown. The four labels are not stored in any GameLogic field.
        game.EndLevelPanel = Make("EndLevelPanel", null, false);
        Label("TextLevelScoreLabel", game.EndLevelPanel);
        Label("TextLevelScore", game.EndLevelPanel);
        Label("TextLevelBestScoreLabel", game.EndLevelPanel);
        Label("TextLevelBestScore", game.EndLevelPanel);
        game.PanelBonusSoundsAvailable = Make("PanelBonusSoundsAvailable", game.EndLevelPanel, false);

        // Both game-over panels use the same two label names. GameObject.Find returns the first
        // active match, so with both panels shown the one made first, panelGameOver, wins.
        game.panelGameOver = GameOverPanel("panelGameOver");
        game.panelGameOverWin = GameOverPanel("panelGameOverWin");
        game.panelBonusPoints = Make("panelBonusPoints", null, false);
        Label("BonusPointsHeader", game.panelBonusPoints);
        Label("BonusTryAmount", game.panelBonusPoints);
        game.panelMainMenu = Make("panelMainMenu", null, false);

        game.rotatingRays1 = Make("rotatingRays1");
        game.rotatingRays2 = Make("rotatingRays2");
        Make("LoadScene").AddComponent<LoadScene>();
    }

    public static void Benchmark03()
    {
        Benchmark03 benchmark = Make("Benchmark03").AddComponent<Benchmark03>();
        benchmark.TheFont = new Font { name = "Arial", material = new Material { name = "Arial Material" } };
    }

    /// <summary>
    /// new GameObject first adds the object to FrameLoop's roots, and SetParent then moves it under
    /// parent. The active flag decides whether the screen, GameObject.Find and FrameLoop.Behaviours
    /// see it and its children.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform, false);
        }
        // A hidden object keeps its children, but Host.Draw skips the whole branch and
        // activeInHierarchy is false for everything under it.
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// A visible object with an empty Text, which the screen prints as "" until a script sets it.
    /// </summary>
    private static Text Label(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// Tiles ImageButtonTile1 to ImageButtonTileN with the panel's suffix, each an Image, an
    /// EventTrigger and an Animator.
    /// </summary>
    private static GameObject TilePanel(string name, int tiles, string suffix)
    {
        // Example: TilePanel("parentPanel16", 16, "a") makes a hidden panel holding
        // ImageButtonTile1a through ImageButtonTile16a. The EventTrigger is what tap invokes, and
        // the Animator's state is drawn after the tile's name.
        GameObject panel = Make(name, null, false);
        for (int i = 1; i <= tiles; i++)
        {
            GameObject tile = Make("ImageButtonTile" + i + suffix, panel);
            tile.AddComponent<Image>();
            tile.AddComponent<EventTrigger>();
            tile.AddComponent<Animator>();
        }
        return panel;
    }

    private static GameObject GameOverPanel(string name)
    {
        GameObject panel = Make(name, null, false);
        Label("TextGameScore", panel);
        Label("TextGameBestScore", panel);
        return panel;
    }
}
