/*
 * Keeps one PlayerProgress in memory and persists it as JSON under Application.persistentDataPath.
 * LoadGameData must run before any other public method, since they all read or change
 * playerProgress. When no save file exists, LoadGameData creates fresh progress and writes it.
 * Each method that changes progress (level advance, round end, new, resumed or completed game)
 * edits fields and then rewrites the whole file at once, so the file matches memory after each
 * call.
 */
using System.IO;
using UnityEngine;

public class DataController : MonoBehaviour
{
    private PlayerProgress playerProgress;
    private string gameDataFileName = "data.json";

    private void Start()
    {
        // Keeps this object, and the progress it has loaded, alive across scene loads.
        DontDestroyOnLoad(gameObject);

        LoginRating loginRating = new LoginRating();
        loginRating.AppStarted();
    }

    public void LoadGameData()
    {
        // Built the same way as in SaveGameData, so loading and saving use the same file.
        string filePath = Path.Combine(Application.persistentDataPath, gameDataFileName);

        if (File.Exists(filePath))
        {
            string dataAsJson = File.ReadAllText(filePath);
            playerProgress = JsonUtility.FromJson<PlayerProgress>(dataAsJson);
        }
        else
        {
            Debug.LogError("Cannot load game data!");
            // A missing file yields constructor defaults (level 1, 20 tries, 60 zeroed level
            // slots), which are written at once so the next load finds a file.
            playerProgress = new PlayerProgress();
            SaveGameData();
        }
    }

    public void AdvanceNextLevel()
    {
        playerProgress.currentLevel += 1;
        SaveGameData();
    }

    public void CompleteGame()
    {
        playerProgress.totalTryCount = 0;
        playerProgress.isGameActive = false;
        SaveGameData();
    }

    public void ResumeGame(int tryAmount)
    {
        playerProgress.totalTryCount = tryAmount;
        playerProgress.isGameActive = true;
        SaveGameData();
    }

    public bool IsGameActive()
    {
        return playerProgress.isGameActive;
    }

    public int GetCurrentLevel()
    {
        return playerProgress.currentLevel;
    }

    public int GetTotalBestScore()
    {
        return playerProgress.totalHighScore;
    }

    public int GetCurrentScore()
    {
        return playerProgress.currentScore;
    }

    public int GetCurrentTryCount()
    {
        return playerProgress.totalTryCount;
    }

    public int GetLevelHighScore()
    {
        return playerProgress.GetHighestScoreForThisLevel();
    }

    public int GetPreviousLevelHighScore()
    {
        return playerProgress.GetHighestScoreForPreviousLevel();
    }

    public void EndRound(int level, int levelScore, int totalScore, int tryCountRemains)
    {
        // The total best only ever rises. For example, with a best of 500 and a totalScore of 450
        // it stays 500, while currentScore still becomes 450.
        if (totalScore > playerProgress.totalHighScore)
        {
            playerProgress.totalHighScore = totalScore;
        }

        // GetLevelHighScore reads the entry for playerProgress.currentLevel.
        if (levelScore > GetLevelHighScore())
        {
            playerProgress.UpdateLevelHighScore(levelScore);
        }

        playerProgress.currentScore = totalScore;
        playerProgress.totalTryCount = tryCountRemains;

        // Zero or negative remaining tries end the game. The score changes above are still saved.
        if (tryCountRemains <= 0)
        {
            playerProgress.isGameActive = false;
        }

        SaveGameData();
    }

    public void StartNewGame()
    {
        // Resets only the run state, keeping totalHighScore and per-level bests, unlike
        // PlayerProgress.Recreate.
        playerProgress.currentLevel = 1;
        playerProgress.currentScore = 0;
        playerProgress.isGameActive = true;
        playerProgress.totalTryCount = 20;
        SaveGameData();
    }

    private void SaveGameData()
    {
        string dataAsJson = JsonUtility.ToJson(playerProgress);
        string filePath = Path.Combine(Application.persistentDataPath, gameDataFileName);
        // Overwrites the whole file with the current state.
        File.WriteAllText(filePath, dataAsJson);
    }
}
