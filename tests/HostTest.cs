using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh device: an empty data folder, no settings, nobody signed in; the console is
/// read as the player's screen and speakers.
/// </summary>
public abstract class HostTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected HostTest()
    {
        foreach (string setting in new[] { "FB_USER_ID", "FB_FIRST_NAME", "ADS_SHOW_RESULT" })
        {
            Environment.SetEnvironmentVariable(setting, null);
        }
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        FB.LogOut();
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(dataPath, true);
    }

    protected static GameLogic Game
    {
        get { return UnityEngine.Object.FindObjectOfType<GameLogic>(); }
    }

    protected static GameObject Shown(string name)
    {
        return GameObject.Find(name);
    }

    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    protected PlayerProgress Saved()
    {
        return JsonUtility.FromJson<PlayerProgress>(File.ReadAllText(Path.Combine(dataPath, "data.json")));
    }

    /// <summary>
    /// The saved game of a player who left it on this level.
    /// </summary>
    protected void Save(int level, int score, int tries, int bestScore = 0)
    {
        PlayerProgress progress = new PlayerProgress { currentLevel = level, currentScore = score, totalTryCount = tries, totalHighScore = bestScore, isGameActive = true };
        File.WriteAllText(Path.Combine(dataPath, "data.json"), JsonUtility.ToJson(progress));
    }

    /// <summary>
    /// Launches the game and resumes the saved one; its sounds are set out by the time it returns.
    /// </summary>
    protected GameLogic Resume()
    {
        Host.Start();
        Host.Command("call ResumeGamePressed");
        return Game;
    }

    /// <summary>
    /// The tiles of each sound, as a player finds them by ear.
    /// </summary>
    protected static List<List<string>> Groups()
    {
        return Game.soundBank.Where(t => !t.isBonusScore).GroupBy(t => t.SoundObjectName)
            .Select(g => g.Select(t => t.TileGameObjectName).ToList()).ToList();
    }

    protected static string Tap(string tile)
    {
        return Host.Command("tap " + tile);
    }

    protected static string StateOf(string tile)
    {
        return GameObject.Find(tile).GetComponent<Animator>().state;
    }
}
