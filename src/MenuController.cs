/*
 * Drives the main menu. On Start it finds the scene's DataController, loads saved data and shows
 * the resume button only when a game is active. Resume loads GameScene directly. Starting a new
 * game while one is active first opens a warning dialog, whose confirm path hides it and calls
 * StartNewGame before loading GameScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Set in Start; the button handlers assume Start has already run.
    /// </summary>
    DataController dataController;
    public GameObject ResumeGameButton;
    public GameObject WarningDialog;
    public GameObject RotatingRays;

    // Start is called before the first frame update
    void Start()
    {
        dataController = FindObjectOfType<DataController>();
        dataController.LoadGameData();

        try
        {
            if (dataController.IsGameActive())
            {
                ResumeGameButton.SetActive(true);
                return;
            }

            ResumeGameButton.SetActive(false);
        }
        catch (System.Exception exception)
        {
            Debug.LogException(exception);
            // The error is rethrown after logging, so Start still fails visibly.
            throw;
        }
    }

    public void ResumeGamePressed()
    {
        SceneManager.LoadScene("GameScene");
    }

    public void NewGamePressed()
    {
        bool gameActive = dataController.IsGameActive();

        if (gameActive)
        {
            WarningDialog.SetActive(true);
        }
        else
        {
            LoadNewGame();
        }
    }

    public void WarningDialog_Cancel()
    {
        WarningDialog.SetActive(false);
    }
    public void WarningDialog_NewGame()
    {
        WarningDialog.SetActive(false);

        LoadNewGame();
    }

    private void LoadNewGame()
    {
        dataController.StartNewGame();

        SceneManager.LoadScene("GameScene");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
