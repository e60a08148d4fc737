/*
 * Serializable save-data shape that JsonUtility turns into and out of JSON. Per-level best scores
 * sit in a 60-entry GameLevelScore array, indexed by level minus one. The constructor calls
 * Recreate, so new instances start at default values.
 */
using System;
using UnityEngine;

[Serializable]
public class GameLevelScore
{
    public int Level;
    public int HighScore;
}

[Serializable]
public class PlayerProgress
{
    [SerializeField]
    public int currentScore;

    [SerializeField]
    public int totalHighScore;

    [SerializeField]
    public bool isGameActive;

    [SerializeField]
    public GameLevelScore[] allLevelScore;

    [SerializeField]
    public int currentLevel = 1;

    [SerializeField]
    public int totalTryCount = 20;

    public PlayerProgress()
    {
        Recreate();
    }

    public int GetHighestScoreForThisLevel()
    {
        int score = 0;
        // For level 3 this reads index 2. If the array is empty, it rebuilds 60 zeroed entries and
        // returns 0.
        if (allLevelScore.Length > 0 && allLevelScore[currentLevel - 1] != null)
        {
            score = allLevelScore[currentLevel - 1].HighScore;
        }
        else
        {
            RecreateGameLevelScore();
        }
        return score;
    }

    public int GetHighestScoreForPreviousLevel()
    {
        // The previous level sits two below currentLevel. For example, level 4 reads index 2,
        // which holds level 3.
        return allLevelScore[currentLevel - 2].HighScore;
    }

    public void UpdateLevelHighScore(int newScore)
    {
        allLevelScore[currentLevel - 1].HighScore = newScore;
    }

    public void Recreate()
    {
        currentScore = 0;
        // Same defaults as the field initializers.
        currentLevel = 1;
        totalHighScore = 0;
        totalTryCount = 20;
        isGameActive = false;
        RecreateGameLevelScore();
    }

    private void RecreateGameLevelScore()
    {
        // Fixed at 60 levels, with Level set to i + 1, so index 0 holds level 1.
        allLevelScore = new GameLevelScore[60];

        for (int i = 0; i < allLevelScore.Length; i++)
        {
            GameLevelScore gameLevelScore = new GameLevelScore();
            gameLevelScore.HighScore = 0;
            gameLevelScore.Level = i + 1;
            allLevelScore[i] = gameLevelScore;
        }
    }
}
