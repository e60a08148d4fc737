/*
 * Runs a tile-matching memory game on a Unity UI grid: each tile hides a numbered sound, and the
 * player taps tiles to collect groups that share a sound, losing a try on each mismatch. Start
 * loads level, score and tries from DataController, picks the 9-, 16- or 25-tile grid for the
 * level, hooks pointer-down handlers on every grid tile and starts the coroutine that fills
 * soundBank. Taps flow through OnButtonClicked, which keeps the partial group in pressedTiles and
 * scores matches through GivePlayerPoints. GivePlayerPoints then calls SetupInterface, which both
 * refreshes the labels and detects a finished level. NewLevel resets the shared lists and refills
 * the board, while rewarded ads and the bonus panel add tries and lock input through
 * interfaceLocked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Random = System.Random;
using System;
using UnityEngine.Advertisements;
using TMPro;
using Facebook.Unity;

public class GameLogic : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start; the methods that load or save level, score and tries through it rely on
    /// Start having run first.
    /// </summary>
    private DataController dataController;

    /// <summary>
    /// The 3x3 grid used for levels 1 to 5; parentPanel16 serves levels 6 to 30 and parentPanel25
    /// serves levels 31 to 60.
    /// </summary>
    public GameObject parentPanel;
    public GameObject parentPanel16;
    public GameObject parentPanel25;
    
    /// <summary>
    /// The grid for the current level, set by CheckHowManyTilesWeNeed; ResetButtons and the
    /// floating score labels use it.
    /// </summary>
    GameObject currentParentPanel;

    public Text ProgressMessageText;
    public Text InstructionsText;
    public Text TryAmountValueText;
    public Text ComplexityLevelText;
    public Text CurrentLevelText;
    public Text PlayerScoreText;

    /// <summary>
    /// Running total across levels, loaded in Start and passed to DataController.EndRound when a
    /// level finishes.
    /// </summary>
    public int playerScoreValue;
    public GameObject scoreLabelPrefab;
    public GameObject gameOverTextPrefab;
    public AudioSource AudioSourceObject;
    public GameObject EndLevelPanel;
    public GameObject ImageGameTile;
    public GameObject gameOverText;
    public GameObject congratsText;
    public GameObject panelBonusPoints;
    public GameObject panelGameOver;
    public GameObject panelGameOverWin;
    public GameObject panelMainMenu;
    public GameObject PanelBonusSoundsAvailable;
    public GameObject particleButton;

    /// <summary>
    /// Points earned in the current level only; it is zeroed after the end-level panel has shown
    /// it.
    /// </summary>
    private int levelScore;
    /// <summary>
    /// Mismatches in the current level, zeroed in Start and NewLevel and turned into a final bonus
    /// by AddUnusedEnergyToScore.
    /// </summary>
    private int energyUsedForLevel;

    /// <summary>
    /// Remaining tries; OnButtonClicked ignores taps once it reaches zero. Start replaces this
    /// initial value with the count from DataController.
    /// </summary>
    public int TryAmountValue = 40;
    /// <summary>
    /// Set by AttachSoundsToTheButtons from the level band; it scales points and bonus values, and
    /// the group size is one more than it, so 1 means pairs and 4 means groups of five.
    /// </summary>
    public int ComplexityLevel = 1;
    public int CurrentLevel = 1;
    /// <summary>
    /// Tile count of the active grid: 9, 16 or 25.
    /// </summary>
    public int TilesToGenerate = 0;
    /// <summary>
    /// Suffix appended to tile object names so a tile number addresses the right grid, for example
    /// ImageButtonTile7a on the 16-tile grid.
    /// </summary>
    private string nameAddition = string.Empty;

    /// <summary>
    /// True while the bonus panel is open; it blocks taps and NewLevel until HideBonusPointPanel
    /// clears it.
    /// </summary>
    private bool interfaceLocked = false;
    
    /// <summary>
    /// Passed to Advertisement.Initialize in Start.
    /// </summary>
    private string gameId = "YOUR_UNITY_ADS_GAME_ID";

    /// <summary>
    /// One entry per tile of the current board, filled by AttachSoundsToTheButtons and looked up by
    /// game object name on each tap.
    /// </summary>
    public List<TileObject> soundBank = new List<TileObject>();
    /// <summary>
    /// Tiles of the group being built; all share the sound of the first entry, and the list is
    /// cleared on completion or mismatch.
    /// </summary>
    public List<TileObject> pressedTiles = new List<TileObject>();
    private List<GameObject> allCubes = new List<GameObject>();

    public GameObject rotatingRays1 = null;
    public GameObject rotatingRays2 = null;
    public GameObject ScorePanel = null;

    /// <summary>
    /// Used as the content link in Share.
    /// </summary>
    private string GAME_STORE_URL = "https://play.google.com/store/apps/details?id=com.garneren.memorysounds";

    /// <summary>
    /// Seconds AttachSoundsToTheButtons waits before showing the instruction and filling soundBank.
    /// </summary>
    public const int TimeoutDurationBeforeInstructionAnimation = 1;

    // Use this for initialization
    void Start()
    {

        

        // Ads are set up only where the library reports support; the second argument turns on test
        // mode.
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, true);
        }
        dataController = FindObjectOfType<DataController>();
        // Level must be known before any board is built, because it decides the grid size and the
        // sound groups.
        CurrentLevel = dataController.GetCurrentLevel();
        playerScoreValue = dataController.GetCurrentScore();
        TryAmountValue = dataController.GetCurrentTryCount();

        if (CurrentLevel == 1 && isUserLoggedIn())
        {
            //give the player some tries for signing in.... no pain no gain.
            TryAmountValue += 10;
        }

        EndLevelPanel.SetActive(false);
        panelGameOver.SetActive(false);

        // CheckHowManyTilesWeNeed must run before the coroutine, since it sets TilesToGenerate,
        // nameAddition and the active panel that the coroutine uses when it names tiles.
        CheckHowManyTilesWeNeed();
        // Wires all three grids once; calling it again would add a second listener to each tile,
        // so each tap would be handled twice.
        ConnectEventHandlers();

        // The coroutine waits before filling soundBank, so taps during that pause find no entry
        // and do nothing.
        StartCoroutine(AttachSoundsToTheButtons());

        SetMessage("Good Luck!");
        energyUsedForLevel = 0;
    }

    void Update()
    {
        // Each frame a ray object turns by its own z position plus 0.06 degrees (minus 0.06 for
        // the second one), so the rate is tied to frame rate.
        rotatingRays1.transform.Rotate(0, 0, rotatingRays1.transform.position.z + 0.06f);
        rotatingRays2.transform.Rotate(0, 0, rotatingRays2.transform.position.z - 0.06f);
    }

    public void Share()
    {
        // Posts the store link through the Facebook SDK with the current levelScore in the
        // description; OnShare receives the outcome.
        FB.ShareLink(
            contentURL: new Uri(GAME_STORE_URL),
            contentTitle: "Can you beat my record?",
            contentDescription: "I did amazing job solving that sound puzzle! I scored " + levelScore.ToString() + "!!!",
            photoURL: new Uri("http://www.garneren.com/matchsounds/img/facebook_share.png"),
            callback: OnShare);

        
    }

    /// <summary>
    /// Checks the result in order: a cancel or error logs the error text, a returned post id is
    /// logged next, and anything else logs success.
    /// </summary>
    void OnShare(IShareResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Share Link error: " + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.PostId))
        {
            Debug.Log(result.PostId);
        }
        else
        {
            Debug.Log("Share Link Success");
        }
    }
    
    /// <summary>
    /// True when a non-empty facebookUserId is stored in PlayerPrefs; a missing key reads as an
    /// empty string and gives false.
    /// </summary>
    bool isUserLoggedIn()
    {
        string userValue = PlayerPrefs.GetString("facebookUserId");
        if(userValue != string.Empty)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps the level to a grid: levels 1 to 5 give 9 tiles, 6 to 30 give 16, and 31 to 60 give 25,
    /// leaving exactly one panel active. Above 60 no branch matches, so the previous grid stays.
    /// </summary>
    void CheckHowManyTilesWeNeed()
    {
        if (CurrentLevel <= 5)
        {
            TilesToGenerate = 9;
            currentParentPanel = parentPanel;
            parentPanel.SetActive(true);
            parentPanel16.SetActive(false);
            parentPanel25.SetActive(false);
            nameAddition = string.Empty;
        }
        else if (CurrentLevel <= 30)
        {
            TilesToGenerate = 16;
            currentParentPanel = parentPanel16;

            parentPanel.SetActive(false);
            parentPanel16.SetActive(true);
            parentPanel25.SetActive(false);
            nameAddition = "a";
        }
        else if (CurrentLevel <= 60)
        {
            TilesToGenerate = 25;
            currentParentPanel = parentPanel25;

            parentPanel.SetActive(false);
            parentPanel16.SetActive(false);
            parentPanel25.SetActive(true);
            nameAddition = "b";
        }
    }

    /// <summary>
    /// Sets the status text and plays MessageAnimation on it with a 0.05 cross-fade.
    /// </summary>
    private void SetMessage(string Message)
    {
        ProgressMessageText.text = Message;
        Animator anim = ProgressMessageText.GetComponent<Animator>();
        anim.CrossFade("MessageAnimation", 0.05f, -1, 0.05f);
    }

    /// <summary>
    /// Like SetMessage, but for the instruction line, using HelpTextAnimateChange on layer 0.
    /// </summary>
    private void SetInstruction(string Message)
    {
        InstructionsText.text = Message;
        Animator anim = InstructionsText.GetComponent<Animator>();
        anim.CrossFade("HelpTextAnimateChange", 0.05f, 0, 0.05f);
    }

    /// <summary>
    /// Next excludes its upper bound, so the base is 10 to 50, and ComplexityLevel times
    /// CurrentLevel is added to it; at level 15 with complexity 2 the result is 40 to 80.
    /// </summary>
    int GetBonusTileScoreAmount()
    {
        Random rnd = new Random();
        return rnd.Next(10, 51) + (ComplexityLevel * CurrentLevel);
    }

    /// <summary>
    /// Gives 1 to 9 plus ComplexityLevel, so 3 to 11 at complexity 2.
    /// </summary>
    int GetBonusTryAmount()
    {
        Random rnd = new Random();
        return rnd.Next(1, 10) + ComplexityLevel;
    }

    /// <summary>
    /// Refreshes the four labels and also decides whether the level is over, which is why
    /// GivePlayerPoints and the mismatch path both call it after changing state.
    /// </summary>
    void SetupInterface()
    {
        ComplexityLevelText.text = ComplexityLevel.ToString();
        TryAmountValueText.text = TryAmountValue.ToString();
        CurrentLevelText.text = CurrentLevel.ToString();
        PlayerScoreText.text = playerScoreValue.ToString();

        // Each board holds exactly TilesToGenerate entries, so this count reaches it only when all
        // are solved. When AttachSoundsToTheButtons calls this with soundBank just cleared, the
        // count is 0 and nothing completes.
        int SolvedAmount = (from e in soundBank
                            where e.wasSolved == true
                            select e).Count();
                        
        // The level is complete when every tile in soundBank is solved. The extra 5 tries, and on
        // the final level the unused-energy bonus, are added before EndRound, so they are saved.
        if (SolvedAmount == TilesToGenerate)
        {
            TryAmountValue = TryAmountValue + 5;
            if (CurrentLevel == 60)
                AddUnusedEnergyToScore();
            
            dataController.EndRound(CurrentLevel, levelScore, playerScoreValue, TryAmountValue);
            if (CurrentLevel == 60)
            {
                //game over player won
                dataController.CompleteGame();
                // Returns before AdvanceNextLevel, so the final level shows the win panel instead
                // of the next-level panel.
                GameOver(true);
                return;
            }

            //Next level
            dataController.AdvanceNextLevel();
            // CurrentLevel is not raised here; NewLevel raises it when the player resumes, so
            // SetupNextLevelPanel still reads the level just finished.
            EndLevelPanel.SetActive(true);
            SetupNextLevelPanel();
            // Zeroed only after SetupNextLevelPanel has copied it into the panel text.
            levelScore = 0;
        }
        
    }

    /// <summary>
    /// Final bonus of 10 points per unused energy unit. SetupInterface calls it only when level 60
    /// completes, where TilesToGenerate is 25: the player gets 300 minus 10 per mismatch while
    /// mismatches stay under 29, so 5 mismatches add 250. The 9 and 16 cases use 100 and 200 in the
    /// same way.
    /// </summary>
    void AddUnusedEnergyToScore()
    {
        switch (TilesToGenerate)
        {
            case 9:
                if(energyUsedForLevel < 9)
                {
                    playerScoreValue += 100 - (energyUsedForLevel * 10);
                }
                break;
            case 16:
                if (energyUsedForLevel < 19)
                {
                    playerScoreValue += 200 - (energyUsedForLevel * 10);
                }
                break;
            case 25:
                if (energyUsedForLevel < 29)
                {
                    playerScoreValue += 300 - (energyUsedForLevel * 10);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills the loss panel's score and best-score texts, found by child object name, then stops
    /// any tile sound and plays the lose jingle from Resources.
    /// </summary>
    void SetupEndGamePanel()
    {
        Text[] AllTexts = panelGameOver.GetComponentsInChildren<Text>();

        foreach (Text ScoreText in AllTexts)
        {
            if (ScoreText.name == "TextGameScore")
            {
                ScoreText.text = playerScoreValue.ToString();
            }

            if (ScoreText.name == "TextGameBestScore")
            {
                ScoreText.text = dataController.GetTotalBestScore().ToString();
            }
        }

        AudioClip LoseJingle = (AudioClip)Resources.Load("Sounds/LoseJingle");
        AudioSourceObject.Stop();
        AudioSourceObject.PlayOneShot(LoseJingle);
    }

    /// <summary>
    /// Same text filling for the win panel, without the jingle.
    /// </summary>
    void SetupEndGameWinPanel()
    {
        Text[] AllTexts = panelGameOverWin.GetComponentsInChildren<Text>();

        foreach (Text ScoreText in AllTexts)
        {
            if (ScoreText.name == "TextGameScore")
            {
                ScoreText.text = playerScoreValue.ToString();
            }

            if (ScoreText.name == "TextGameBestScore")
            {
                ScoreText.text = dataController.GetTotalBestScore().ToString();
            }
        }
    }

    /// <summary>
    /// Fills the end-level panel's texts by child object name. The bonus-sounds notice shows when
    /// the finished level is a multiple of 3, for example after levels 3, 6 or 9. With isEndGame
    /// true the loop changes nothing.
    /// </summary>
    void SetupNextLevelPanel(bool isEndGame = false, bool isTotalWin = false)
    {
        Text[] AllTexts = EndLevelPanel.GetComponentsInChildren<Text>();

        foreach (Text ScoreText in AllTexts)
        {
            if (!isEndGame)
            {
                if (ScoreText.name == "TextLevelScoreLabel")
                {
                    ScoreText.text = "This level score:";
                }

                if (ScoreText.name == "TextLevelScore")
                {
                    ScoreText.text = levelScore.ToString();
                }


                if (ScoreText.name == "TextLevelBestScore")
                {
                    // Read after SetupInterface has already called EndRound and AdvanceNextLevel
                    // on DataController.
                    ScoreText.text = dataController.GetPreviousLevelHighScore().ToString();
                }

                if (ScoreText.name == "TextLevelBestScoreLabel")
                {
                    ScoreText.text = "Best level score:";
                }

                if ((CurrentLevel % 3) == 0)
                {
                    PanelBonusSoundsAvailable.SetActive(true);
                }
                else
                {
                    PanelBonusSoundsAvailable.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Passes false, so NewLevel moves on to the next level.
    /// </summary>
    public void Resume_Clicked()
    {
        NewLevel(false);
    }

    /// <summary>
    /// Starts the coroutine that waits for the rewarded placement; the reward is applied in
    /// HandleShowResult.
    /// </summary>
    public void ShowAdToUser() 
    {
        Debug.Log("Calling the Show AddWhen ready.");
        StartCoroutine(ShowAdWhenReady());
    }

    /// <summary>
    /// Rebuilds the board. With staySameLevel false it raises CurrentLevel first, so a repeat of
    /// the same level must pass true. It does nothing while the bonus panel holds interfaceLocked.
    /// </summary>
    public void NewLevel(bool staySameLevel = false)
    {
        Debug.Log("Inteface locked: " + interfaceLocked.ToString());
        if (interfaceLocked)
        {
            //no panels should be open for us to proceed.
            return;
        }

        if(staySameLevel == false)
        {
            // add a level....
            CurrentLevel++;
        }
        soundBank.Clear();
        pressedTiles.Clear();
        // Must run before the new board is built: it idles tiles on the old currentParentPanel and
        // only then calls CheckHowManyTilesWeNeed, which switches grids for the new level.
        ResetButtons(); //needed to swap panel since the new button names are different
        // soundBank was cleared above, so the coroutine's first completion check sees zero solved
        // tiles.
        StartCoroutine(AttachSoundsToTheButtons());
        EndLevelPanel.SetActive(false);
        panelGameOver.SetActive(false);
        panelGameOverWin.SetActive(false);
        panelMainMenu.SetActive(false);
        // The mismatch count restarts, so the final-level bonus reflects only this attempt.
        energyUsedForLevel = 0;
        
        SetMessage("Good Luck!");
    }

    /// <summary>
    /// Polls once per frame, with no time limit, until the rewardedVideo placement is ready, then
    /// shows it with HandleShowResult as the callback.
    /// </summary>
    IEnumerator ShowAdWhenReady() 
    {
        Debug.Log("Got to show add when ready sub.");
        Debug.Log("Advertisement.IsReady(rewardedVideo) == " + Advertisement.IsReady("rewardedVideo").ToString());

        while (!Advertisement.IsReady("rewardedVideo"))
        {
            //intensionaly left blank
            yield return null;
        }

        var options = new ShowOptions { resultCallback = HandleShowResult };
        Debug.Log("Calling Advertisement.Show(rewardedVideo, options)");
        Advertisement.Show("rewardedVideo", options);
       

    }

    /// <summary>
    /// Only a finished video pays out: tries rise by the level-tier amount, the new count goes to
    /// ResumeGame, and the bonus panel locks input. A skip shows the panel with 0 and a failure
    /// header. A failed show only logs, so input stays unlocked.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");

            //give the player thier reward
            int bonusTryAmount = GetBonusTryAmountBasedOnLevel();
            TryAmountValue = TryAmountValue + bonusTryAmount;
            dataController.ResumeGame(TryAmountValue);
            //show a nice panel to emphasize that they got thier job done.
            ShowBonusPointPanel(bonusTryAmount);
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
            ShowBonusPointPanel(0,true);

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }


    /// <summary>
    /// 5 tries for levels 1 to 5, 10 for 6 to 30, 15 for 31 to 60, and 0 above that.
    /// </summary>
    int GetBonusTryAmountBasedOnLevel()
    {
        int returnValue = 0;
        if (CurrentLevel <= 5)
        {
            returnValue = 5;
        }
        else if (CurrentLevel <= 30)
        {
            returnValue = 10;
        }
        else if (CurrentLevel <= 60)
        {
            returnValue = 15;
        }

        return returnValue;
    }

    /// <summary>
    /// Idles every Image under the grid that is still current, so it must run before
    /// CheckHowManyTilesWeNeed switches panels. An Image without an Animator throws on the missing
    /// component, and the catch skips it.
    /// </summary>
    void ResetButtons()
    {
        //get all buttons and check thair status and reset if the one in previous panel was changed by the player
        Image[] AllTiles = currentParentPanel.GetComponentsInChildren<Image>();

        foreach (Image iButton in AllTiles)
        {
            try
            {
                Animator anim = iButton.GetComponent<Animator>();
                anim.CrossFade("Battery_idle", 0.05f, 0, 0.05f);
            }
            catch (Exception)
            {
                //this should not happen since all the image objects are set to have animator attached....
                //but since i can't make sure that future changes will result in same data structure passed here...
            }
        }

        allCubes.Clear();

        // Switches grids last, after the old tiles are idle.
        CheckHowManyTilesWeNeed();
    }

    /// <summary>
    /// Builds the board for CurrentLevel. The level band picks groupCount, ComplexityLevel and
    /// whether a bonus tile is added, and each group gets TilesToGenerate / groupCount tiles
    /// sharing one sound. The bands fill the grid exactly: levels 11 to 20 make 5 groups of 3 on 16
    /// tiles, 15 tiles plus the bonus tile, and levels 4 to 5 make 3 groups of 3 on 9 tiles with no
    /// bonus.
    /// </summary>
    IEnumerator AttachSoundsToTheButtons()
    {
        int groupCount = 4;
        var addBonusTile = false;

        // Runs while soundBank is still empty, so the labels update and no completion can be
        // detected.
        SetupInterface();
        //assign them at random
        if (CurrentLevel <= 3)
        {
            //this is a test level, easy, match two sounds on different tiles
            groupCount = 4;
            ComplexityLevel = 1;
            // soundBank stays empty until this pause ends.
            yield return new WaitForSeconds(TimeoutDurationBeforeInstructionAnimation);
            SetInstruction("Match 2 sounds to get points!");
            addBonusTile = true;
        }
        else if (CurrentLevel <= 5)
        {
            groupCount = 3;
            ComplexityLevel = 2;
            yield return new WaitForSeconds(TimeoutDurationBeforeInstructionAnimation);
            SetInstruction("Match 3 sounds to get points!");
        }
        else if (CurrentLevel <= 10)
        {
            groupCount = 8;
            ComplexityLevel = 1;
            yield return new WaitForSeconds(TimeoutDurationBeforeInstructionAnimation);
            SetInstruction("Match 2 sounds to get points!");
        }
        else if (CurrentLevel <= 20)
        {
            groupCount = 5;
            ComplexityLevel = 2;
            yield return new WaitForSeconds(TimeoutDurationBeforeInstructionAnimation);
            SetInstruction("Match 3 sounds to get points!");
            addBonusTile = true;
        }
        else if (CurrentLevel <= 30)
        {
            groupCount = 4;
            ComplexityLevel = 3;
            yield return new WaitForSeconds(TimeoutDurationBeforeInstructionAnimation);
            SetInstruction("Match 4 sounds to get points!");
        }
        else if (CurrentLevel <= 40)
        {
            groupCount = 12;
            ComplexityLevel = 1;
            yield return new WaitForSeconds(TimeoutDurationBeforeInstructionAnimation);
            SetInstruction("Match 2 sounds to get points!");
            addBonusTile = true;
        }
        else if (CurrentLevel <= 50)
        {
            groupCount = 8;
            ComplexityLevel = 2;
            yield return new WaitForSeconds(TimeoutDurationBeforeInstructionAnimation);
            SetInstruction("Match 3 sounds to get points!");
            addBonusTile = true;
        }
        else if (CurrentLevel <= 55)
        {
            groupCount = 6;
            ComplexityLevel = 3;
            yield return new WaitForSeconds(TimeoutDurationBeforeInstructionAnimation);
            SetInstruction("Match 4 sounds to get points!");
            addBonusTile = true;
        }
        else if (CurrentLevel <= 60)
        {
            groupCount = 5;
            ComplexityLevel = 4;
            yield return new WaitForSeconds(TimeoutDurationBeforeInstructionAnimation);
            SetInstruction("Match 5 sounds to get points!");
        }

        // Tile numbers already used, so no two entries share a tile and the SingleOrDefault lookup
        // in OnButtonClicked finds at most one.
        List<int> FilledUpTiles = new List<int>();

        if (addBonusTile)
        {
            //add the random bonus tile
            Random rndTileAssign = new Random();
            // Next excludes its upper bound, so tile numbers run from 1 to TilesToGenerate.
            int tileToSet = rndTileAssign.Next(1, TilesToGenerate + 1);
            TileObject BonusTile = new TileObject();
            BonusTile.isBonusScore = true;
            BonusTile.TileGameObjectName = "ImageButtonTile" + tileToSet.ToString() + nameAddition;
            // Both values use ComplexityLevel, which the band above has just set.
            BonusTile.BonusScoreValue = GetBonusTileScoreAmount();
            BonusTile.BonusTriesValue = GetBonusTryAmount();                        
            BonusTile.TileIdNumber = tileToSet;
            soundBank.Add(BonusTile);
            FilledUpTiles.Add(tileToSet);
        }

        //add sound tiles
        List<int> selectedSoundNumbers = new List<int>();
        // Each group draws a sound number not used by another group; the reroll loop ends only if
        // the level's range holds at least groupCount numbers. At level 31 the range is 9 to 33,
        // which covers 12 groups.
        for (int g = 0; g < groupCount; g++)
        {
            Random rnd2 = new Random();
            int selectedSoundFromGroup = GetRandomSoundNameForLevel();

            while (selectedSoundNumbers.Contains(selectedSoundFromGroup))
            {
                //re roll-....
                selectedSoundFromGroup = GetRandomSoundNameForLevel();
            }
            selectedSoundNumbers.Add(selectedSoundFromGroup);

            Random rndGroup = new Random();
            
            // Every group gets the same number of tiles, for example 25 / 12 = 2 tiles each on
            // levels 31 to 40.
            for (int a = Math.Abs(TilesToGenerate / groupCount); a > 0; a--)
            {
                int tileToSet = rndGroup.Next(1, TilesToGenerate + 1);
                // Rerolls until a free tile turns up; fewer than TilesToGenerate numbers are taken
                // while the loop runs, so a free one exists.
                while (FilledUpTiles.Contains(tileToSet))
                {
                    //re roll-....
                    tileToSet = rnd2.Next(1, TilesToGenerate +1);
                }

                TileObject newObj = new TileObject();
                newObj.isBonusScore = false;
                newObj.TileGameObjectName = "ImageButtonTile" + tileToSet.ToString() + nameAddition;
                newObj.TileIdNumber = tileToSet;
                // The sound is stored as its number in text; OnButtonClicked loads Resources
                // "Sounds/" plus that text.
                newObj.SoundObjectName = selectedSoundFromGroup.ToString();
                soundBank.Add(newObj);
                
                FilledUpTiles.Add(tileToSet);
            }
        }

    }

    /// <summary>
    /// Draws a sound number. The lower bound rises with the level band, and the upper bound grows
    /// by 2 every 3 levels through pseudoLevel = 2 * (CurrentLevel / 3) with integer division. At
    /// level 7 pseudoLevel is 4, so Next(1, 18) yields 1 to 17. Above level 60 it returns 0.
    /// </summary>
    public int GetRandomSoundNameForLevel()
    {
        int returnValue = 0;

        Random rnd3 = new Random();

        //increase nr every 3 levels by 2 extra sound to get a lot more more random then more levels we take into account.
        int pseudoLevel = 0;
        pseudoLevel = 2 * (CurrentLevel / 3);

        if (CurrentLevel <= 10)
        {
            returnValue = rnd3.Next(1, 14 + pseudoLevel);
        }
        else if (CurrentLevel <= 20)
        {
            returnValue = rnd3.Next(3, 14 + pseudoLevel);
        }
        else if (CurrentLevel <= 30)
        {
            returnValue = rnd3.Next(6, 14 + pseudoLevel);
        }
        else if (CurrentLevel <= 40)
        {
            returnValue = rnd3.Next(9, 14 + pseudoLevel);
        }
        else if (CurrentLevel <= 50)
        {
            returnValue = rnd3.Next(12, 14 + pseudoLevel);
        }
        else if (CurrentLevel <= 60)
        {
            // At level 56 pseudoLevel is 36, so this yields 15 to 49.
            returnValue = rnd3.Next(15, 14 + pseudoLevel);
        }

        return returnValue;
    }

    /// <summary>
    /// Forwards the same object name to OnButtonClicked.
    /// </summary>
    public void OnImageClicked(string ButtonName)
    {
        OnButtonClicked(ButtonName);
    }

    /// <summary>
    /// Handles a tap on the tile named ButtonName. A bonus tile pays out at once. A sound tile
    /// plays its clip and then starts a group, grows it, or completes it once requiredSelection
    /// matching tiles are held; a mismatch clears the group and costs a try. Names not in soundBank
    /// are ignored.
    /// </summary>
    public void OnButtonClicked(string ButtonName)
    {
        if (TryAmountValue == 0 || interfaceLocked)
            return;

        // SingleOrDefault relies on tile names being unique in soundBank, which the FilledUpTiles
        // check in AttachSoundsToTheButtons keeps.
        var buttonObject = (from e in soundBank
                            where e.TileGameObjectName == ButtonName
                            select e).SingleOrDefault();

        var clickedBtnObject = GameObject.Find(ButtonName);

        // A solved tile, the bonus tile too, takes no more taps.
        if (buttonObject != null && buttonObject.wasSolved)
            return;

        // GivePlayerPoints runs before wasSolved is set, so its own SetupInterface call does not
        // count this tile. The SetupInterface call at the end of this branch is the one that can
        // finish the level. BonusScoreValue is at least 10, so it replaces the default points.
        if(buttonObject != null && buttonObject.isBonusScore)
        {
            //bonus score
            GivePlayerPoints(buttonObject.BonusScoreValue);
            TryAmountValue += buttonObject.BonusTriesValue;
            buttonObject.wasSolved = true;

            StartCoroutine(ShowScoreLabelObject(buttonObject.BonusScoreValue.ToString()));

            Animator animButton = clickedBtnObject.GetComponent<Animator>();
            animButton.CrossFade("Button_Done", 0.05f, 0, 0.05f);
            SetMessage("Bonus Score!");
            SetupInterface();
            return;
        }

        if (buttonObject != null)
        {            
            AudioSourceObject.playOnAwake = false;
            AudioClip audioClip = (AudioClip)Resources.Load("Sounds/" + buttonObject.SoundObjectName);
            // Stopping first cuts off the previous tile's clip before the new one plays.
            AudioSourceObject.Stop();
            AudioSourceObject.PlayOneShot(audioClip);

            // The Image is cached on the first tap, so every tile in pressedTiles has buttonImage
            // set when the animation code below reads it.
            if (buttonObject.buttonImage == null)
            {
                //set a ref so we can clear the buttons later...
                buttonObject.buttonImage = clickedBtnObject.GetComponent<Image>();
            }
            
            //here we need to know how many tiles should simulateniously by selected
            int requiredSelection = 2;
            // These bands must stay in step with the group sizes chosen in
            // AttachSoundsToTheButtons, or a group could never reach its required size.
            if (CurrentLevel <= 3)
            {
                //this is a test level, easy, match two sounds on different tiles
                requiredSelection = 2;
            }
            else if (CurrentLevel <= 5)
            {
                requiredSelection = 3;
            }
            else if (CurrentLevel <= 10)
            {
                requiredSelection = 2;
            }
            else if (CurrentLevel <= 20)
            {
                requiredSelection = 3;
            }
            else if (CurrentLevel <= 30)
            {
                requiredSelection = 4;
            }
            else if (CurrentLevel <= 40)
            {
                requiredSelection = 2;
            }
            else if (CurrentLevel <= 50)
            {
                requiredSelection = 3;
            }
            else if (CurrentLevel <= 55)
            {
                requiredSelection = 4;
            }
            else if (CurrentLevel <= 60)
            {
                requiredSelection = 5;
            }

            // Number of tiles already in the group before this tap.
            int onSelectionCheck = pressedTiles.Count();
            if (onSelectionCheck > 0)
            {
                //if it was already selected don't do anything

                var sameTilePressed = (from e in pressedTiles
                                       where e.TileGameObjectName == buttonObject.TileGameObjectName
                                       select e).FirstOrDefault();

                //if same tile was presed dont' do anything...
                if (sameTilePressed != null)
                    return;

                // Only the first pressed tile is compared; every tile added later matched it, so
                // the whole group shares one sound.
                var CheckingAgainst = (from e in pressedTiles
                                       select e).First();

                if (CheckingAgainst.SoundObjectName == buttonObject.SoundObjectName)
                {
                    //handle correct tile movement
                    if (requiredSelection == 2)
                    {
                        // A pair completes on the second tap, so both tiles go straight to the
                        // done state.
                        Animator animButton = CheckingAgainst.buttonImage.GetComponent<Animator>();
                        animButton.CrossFade("Button_Done", 0.05f, 0, 0.05f);

                        Animator animButton2 = buttonObject.buttonImage.GetComponent<Animator>();
                        animButton2.CrossFade("Button_Done", 0.05f, 0, 0.05f);

                        buttonObject.wasSolved = true;
                        CheckingAgainst.wasSolved = true;

                        pressedTiles.Clear();
                        SetMessage("Match!");
                        GivePlayerPoints();
                        //empty the pressed stuff, we are done.
                    }
                    else if (requiredSelection == 3)
                    {
                        // For triples, one held tile means this tap is the second; with two held,
                        // this tap is the third and completes the group.
                        if (onSelectionCheck == 1)
                        {
                            Animator animButton = CheckingAgainst.buttonImage.GetComponent<Animator>();
                            animButton.CrossFade("Button_Selected", 0.05f, 0, 0.05f);

                            Animator animButton2 = buttonObject.buttonImage.GetComponent<Animator>();
                            animButton2.CrossFade("Button_Selected", 0.05f, 0, 0.05f);

                            pressedTiles.Add(buttonObject);
                        }
                        else
                        {
                            //here the user has pressed 3 buttons and thair all the same so set them as done
                            pressedTiles.Add(buttonObject);
                            foreach (var tt in pressedTiles)
                            {
                                Animator animButton = tt.buttonImage.GetComponent<Animator>();
                                animButton.CrossFade("Button_Done", 0.05f, 0, 0.05f);
                                tt.wasSolved = true;
                            }
                            pressedTiles.Clear();
                            SetMessage("Triple Match!");
                            GivePlayerPoints();
                            //empty the pressed stuff, we are done.
                        }
                    }
                    else if (requiredSelection == 4)
                    {
                        // For groups of four, counts of 1 and 2 mean the second and third taps
                        // grow the group; a count of 3 means this is the fourth tap.
                        if (onSelectionCheck == 1 || onSelectionCheck == 2)
                        {
                            //here goes the middle stuff

                            pressedTiles.Add(buttonObject);
                            foreach (var tt in pressedTiles)
                            {
                                Animator animButton = tt.buttonImage.GetComponent<Animator>();
                                animButton.CrossFade("Button_Selected", 0.05f, 0, 0.05f);
                            }
                        }
                        else
                        {
                            //here the user has pressed 4 buttons and thair all the same so set them as done
                            pressedTiles.Add(buttonObject);
                            foreach (var tt in pressedTiles)
                            {
                                Animator animButton = tt.buttonImage.GetComponent<Animator>();
                                animButton.CrossFade("Button_Done", 0.05f, 0, 0.05f);
                                tt.wasSolved = true;
                            }
                            pressedTiles.Clear();
                            SetMessage("Matched 4!");
                            GivePlayerPoints();
                            //empty the pressed stuff, we are done.
                        }
                    }
                    else if (requiredSelection == 5)
                    {
                        // The same pattern for five: counts 1 to 3 grow the group, and a count of
                        // 4 completes it.
                        if (onSelectionCheck == 1 || onSelectionCheck == 2 || onSelectionCheck == 3)
                        {
                            //here goes the middle stuff

                            pressedTiles.Add(buttonObject);
                            foreach (var tt in pressedTiles)
                            {
                                Animator animButton = tt.buttonImage.GetComponent<Animator>();
                                animButton.CrossFade("Button_Selected", 0.05f, 0, 0.05f);
                            }
                        }
                        else
                        {
                            //here the user has pressed 5 buttons and thair all the same so set them as done
                            pressedTiles.Add(buttonObject);
                            foreach (var tt in pressedTiles)
                            {
                                Animator animButton = tt.buttonImage.GetComponent<Animator>();
                                animButton.CrossFade("Button_Done", 0.05f, 0, 0.05f);
                                tt.wasSolved = true;
                            }
                            pressedTiles.Clear();
                            SetMessage("Matched 5!!!");
                            GivePlayerPoints();
                            //empty the pressed stuff, we are done.
                        }
                    }

                }
                else
                {
                    //handle incorrect sounds and reset them
                    ResetAnimations(); //reset the animation to unpressed state....

                    // Cleared after ResetAnimations, which walks pressedTiles to idle each tile.
                    pressedTiles.Clear();
                    // Every mismatch costs one try and one energy unit; reaching zero ends the
                    // game before the labels refresh.
                    TryAmountValue = TryAmountValue - 1; //remove a try
                    energyUsedForLevel++;
                    if (TryAmountValue == 0)
                    {
                        GameOver();
                    }
                    SetupInterface();

                }


            }
            else
            {
                // First tile of a new group, so there is nothing to compare yet.
                pressedTiles.Add(buttonObject);
                Animator anim = buttonObject.buttonImage.GetComponent<Animator>();
                anim.CrossFade("Button_Selected", 0.05f, 0, 0.05f);

                try
                {
                    // The catch covers tiles without a ParticleSystem; Stop then Play restarts the
                    // effect if it was already running.
                    ParticleSystem particleSystem = buttonObject.buttonImage.GetComponent<ParticleSystem>();
                    particleSystem.Stop();



                    particleSystem.Play();
                }
                catch (Exception)
                {

                    
                }
                

                ////here we just open the tile...  
            }

           

        }
    }

    /// <summary>
    /// Returns every tile in the current group to the idle animation; callers clear pressedTiles
    /// afterwards.
    /// </summary>
    void ResetAnimations()
    {
        foreach(var buttonObj in pressedTiles)
        {
            Animator anim = buttonObj.buttonImage.GetComponent<Animator>();
            anim.CrossFade("Battery_idle", 0.05f, 0, 0.05f);
        }
    }

    public void ShowMainMenuPanel()
    {
        panelMainMenu.SetActive(true);
    }

    public void HideMainMenuPanel()
    {
        panelMainMenu.SetActive(false);
    }

    /// <summary>
    /// Opens the bonus panel over all others and locks input until HideBonusPointPanel. The header
    /// first gets the success text, and the second loop replaces it when isFailure is true.
    /// </summary>
    public void ShowBonusPointPanel(int pointsShown, bool isFailure = false)
    {
        interfaceLocked = true; //lock the stuff so that user can't play the game while panel is open. it was causing problems.
        EndLevelPanel.SetActive(false);
        panelGameOverWin.SetActive(false);
        panelGameOver.SetActive(false);
        panelMainMenu.SetActive(false);
        panelBonusPoints.SetActive(true);
        Text[] AllTexts = panelBonusPoints.GetComponentsInChildren<Text>();

        foreach (Text ScoreText in AllTexts)
        {
            if (ScoreText.name == "BonusTryAmount")
            {
                ScoreText.text = pointsShown.ToString();
            }

            if (ScoreText.name == "BonusPointsHeader")
            {
                ScoreText.text = "Got Bonus Points!";
            }  
        }

        if (isFailure)
        {
            foreach (Text ScoreText in AllTexts)
            {
                if (ScoreText.name == "BonusPointsHeader")
                {
                    ScoreText.text = "Failed to complete video";
                }
            }
        }
    }

    /// <summary>
    /// Unlocks input. With tries left it refreshes the labels; otherwise it reopens the loss panel,
    /// which ShowBonusPointPanel had hidden.
    /// </summary>
    public void HideBonusPointPanel()
    {
        interfaceLocked = false;
        panelBonusPoints.SetActive(false);
        if(TryAmountValue > 0)
        {
            SetupInterface(); //now setup the interace if only we havn't ended the game!!!
        }
        else
        {
            SetupEndGamePanel();
            panelGameOver.SetActive(true);
        }
        
    }

    /// <summary>
    /// Calls CompleteGame on DataController, then opens the win or loss panel.
    /// </summary>
    void GameOver(bool isTotalWin = false)
    {
        dataController.CompleteGame();

        if (isTotalWin)
        {
            SetupEndGameWinPanel();
            panelGameOverWin.SetActive(true);
        }
        else
        {
            SetupEndGamePanel();
            panelGameOver.SetActive(true);
        }
        
    }

    /// <summary>
    /// The default award is 10 times ComplexityLevel plus CurrentLevel, so a triple at level 12
    /// with complexity 2 gives 32. A positive preDefinedPoints replaces it. Both totals rise, a
    /// floating label shows the amount, and SetupInterface then checks for level completion.
    /// </summary>
    void GivePlayerPoints(int preDefinedPoints = 0)
    {
        int basePoints = 10;
        int pointsToGive = 0;

        pointsToGive = (basePoints * ComplexityLevel) + CurrentLevel;

        if(preDefinedPoints > 0)
        {
            pointsToGive = preDefinedPoints;
        }
        
        playerScoreValue += pointsToGive;
        levelScore += pointsToGive;
        
        StartCoroutine(ShowScoreLabelObject(pointsToGive.ToString()));
        SetupInterface();
    }

    IEnumerator ShowScoreLabelObject(string ScoreToShow)
    {
        // Created at the origin; parenting with worldPositionStays false keeps that zero local
        // position relative to the panel.
        GameObject copy = Instantiate(scoreLabelPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
        copy.GetComponent<Text>().text = ScoreToShow;
        // The label goes under the active grid's panel, and it is destroyed after 0.3 seconds.
        copy.transform.SetParent(currentParentPanel.transform, false);

        yield return new WaitForSeconds(0.3f);
        Destroy(copy);
    }

    /// <summary>
    /// Hooks all three grids at once, so panels can be swapped later without rewiring.
    /// </summary>
    void ConnectEventHandlers()
    {
        Image[] AllTilesLvLOne = parentPanel.GetComponentsInChildren<Image>();
        ConnectHandlers(AllTilesLvLOne);
  
        Image[] AllTilesLvLTwo = parentPanel16.GetComponentsInChildren<Image>();
        ConnectHandlers(AllTilesLvLTwo);
    
        Image[] AllTilesLvLThree = parentPanel25.GetComponentsInChildren<Image>();
        ConnectHandlers(AllTilesLvLThree);
    }

    /// <summary>
    /// Adds a pointer-down entry to each Image's EventTrigger; an Image without one throws on the
    /// null trigger, and the catch skips it.
    /// </summary>
    void ConnectHandlers(Image[] AllTiles)
    {

        foreach (Image iTile in AllTiles)
        {
            try
            {
                EventTrigger trigger = iTile.GetComponent<EventTrigger>();

                EventTrigger.Entry pointerDownEventTrigger = new EventTrigger.Entry();
                pointerDownEventTrigger.eventID = EventTriggerType.PointerDown;
                pointerDownEventTrigger.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });

                trigger.triggers.Add(pointerDownEventTrigger);
            }
            catch (Exception)
            {

                //do nothing
            }
        }
    }

    /// <summary>
    /// Uses the name of the object under the pointer as the soundBank key, so tile object names
    /// must match TileGameObjectName exactly.
    /// </summary>
    public void OnPointerDownDelegate(PointerEventData data)
    {
        Debug.Log("OnPointerDownDelegate called." + data.pointerEnter.tag);

        Debug.Log(data.pointerEnter.gameObject.name);
        OnButtonClicked(data.pointerEnter.gameObject.name);
    }

    /// <summary>
    /// One board slot: its tile number and object name, its sound number as text, and for the
    /// single bonus tile its score and try values. wasSolved marks a finished tile, and buttonImage
    /// stays null until the tile is first tapped.
    /// </summary>
    public class TileObject
    {
        public int TileIdNumber { get; set; }
        public string TileGameObjectName { get; set; }

        public string SoundObjectName { get; set; }

        public bool wasSolved;

        public bool isBonusScore { get; set; }
        public int BonusScoreValue { get; set; }
        public int BonusTriesValue { get; set; }

        public Image buttonImage { get; set; }

    }
}
