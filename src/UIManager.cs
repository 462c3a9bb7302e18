/*
 * Runs the game's menus, text, timer and sound cues around a Manager component found on the main
 * camera. Start launches LoadGame, which hides every panel, reveals the options, wallet and music
 * panels in timed steps, and sets the song buttons from unlock flags saved in PlayerPrefs. Picking
 * a song types a start script, fades the main panel, plays the track and starts the timer and the
 * game. A death brings the panel back with the score, the wallet and a rolled recovery chance that
 * a later ad click spends. FixedUpdate eases the main panel's alpha toward mainPanelAlpha, which
 * the coroutines set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

    private AudioSource audio;
    private AudioSource music;
    public AudioClip[] musicTracks;
    public AudioClip brokenDriveNoise;
    public AudioClip tapeClick;
    public AudioClip loadBeep;
    public AudioClip confirmBeep;
    private int lastSong;

    public string[] loadingScript;
    public string[] deathScript;
    public string scoreString;
    public string walletString;
    public string[] adScript;
    public string[] adScriptTwo;
    public string[] highScoreScript;
    public string[] startScript;

    private TextWriter writtenText;
    private TextWriter scoreWriter;

    public GameObject mainPanel;
    public GameObject musicPanel;
    public GameObject optionsPanel;
    public GameObject optionsMenu;
    public GameObject scoresMenu;
    public GameObject deathPanel;
    public GameObject exitPanel;
    public GameObject clearPanel;
    public GameObject pointsPanel;
    public GameObject walletPanel;
    public GameObject wText;
    public GameObject healthPanel;
    public GameObject pausePanelText;
    public GameObject creditsPanel;

    public string pointsString;

    private Text pointsText;
    private Text walletText;
    private Text healthText;
    private Text pauseText;

    private CanvasGroup mainGroup;
    private float mainPanelAlpha;

    public float initialLoadTime = 0.25f;
    public float secondaryLoadTime = 5.0f;
    public float tertiaryLoadTime = 5.0f;
    public float fourthLoadTime = 3.0f;
    public float adTimer = 5.0f;
    private string healthMark = "▀ ";
    public int pauseSize = 48;
    public int playSize = 80;
    private string pausedString = "▌▐";
    private string playingString = "►";

    private Toggle fxToggle;
    private Toggle invertToggle;

    public GameObject[] songButtons;
    public GameObject[] unlockButtons;

    public bool[] unlocked;
    public int[] cost;

    private Manager man;
    private bool adding;

    private bool timing;
    private float timer;
    public GameObject timeObj;
    private Text timeText;
    public float timeMultiplier = 1.6f;
    private float startTime;

    //ads and value crud
    private bool enhanced;
    private bool inverted;

    /// <summary>
    /// Set when the player dies, read by the reward roll in AdStart, and cleared there.
    /// </summary>
    private int chance;
    private int roll;
    private int reward;
    public int minReward;
    public int maxReward;
    private string rewardString = " bits recovered";
    private string chanceString = "Chance of Automatic Recovery success: ";

    void Start () {
        
        mainPanelAlpha = 1.0f;

        StartCoroutine(LoadGame());
	}

    public void Quit()
    {
        Debug.Log("quit game chosen");
        Application.Quit();
    }
	
	void FixedUpdate () {

        if (timing)
        {
            WriteTime();
        }

        // Runs every fixed step, so the panel keeps easing toward whatever target the coroutines
        // last set.
        FadeMainPanel(mainPanelAlpha);

	}

    void WriteTime()
    {
        // Adds up fixed steps rather than reading the clock, so it advances only while timing is
        // on. GetTimePlayed uses Time.time instead.
        timer += Time.fixedDeltaTime;
        float t = timer / timeMultiplier;
        timeText.text = FixTime(t);
    }

    /// <summary>
    /// Multiplies by 100 and splits the whole number into three two-digit fields. With timer 3.2
    /// and timeMultiplier 1.6, i is 2.0 and s is 200, so the text reads 00:03:20.
    /// </summary>
    string FixTime(float i)
    {
        i *= 100;
        int s = (int)i;

        return string.Format("{0:00}:{1:00}:{2:00}", s / 3600, (s / 60) % 60, s % 60);

    }

    /// <summary>
    /// startTime is 0 until ResetTimer first runs, so before that this returns the time since the
    /// game started.
    /// </summary>
    public float GetTimePlayed()
    {
        return Time.time - startTime;
    }

    /// <summary>
    /// Pads to two digits: 7 gives 07, 12 gives 12, and 0 or any negative number gives 00.
    /// </summary>
    string FixDigits(int i)
    {
        string r;
        if (i < 10)
        {
            if (i < 1)
            {
                r = "00";
            } 
            else
            {
                r = "0" + i;
            }
        }
        else
        {
            r = "" + i;
        }

        return r;
    }

    public void ResetTimer()
    {
        startTime = Time.time;
        timer = 0.0f;
        timing = true;
    }

    public void StopTimer()
    {
        timing = false;
    }

    /// <summary>
    /// Needs active objects named Main Camera, Music, GraphicsTogglePanel and InvertPanel.
    /// Otherwise GameObject.Find returns null and the chained GetComponent call throws. This runs
    /// first in LoadGame, before any panel is hidden, because Find skips inactive objects.
    /// </summary>
    private void FindStuff()
    {
        man = GameObject.Find("Main Camera").GetComponent<Manager>();
        enhanced = man.EnhancementCheck();

        audio = this.gameObject.GetComponent<AudioSource>();
        writtenText = this.gameObject.GetComponent<TextWriter>();
        scoreWriter = scoresMenu.GetComponent<TextWriter>();
        music = GameObject.Find("Music").GetComponent<AudioSource>();
        pointsText = pointsPanel.GetComponent<Text>();
        walletText = wText.GetComponent<Text>();
        timeText = timeObj.GetComponent<Text>();

        mainGroup = mainPanel.GetComponent<CanvasGroup>();

        fxToggle = GameObject.Find("GraphicsTogglePanel").GetComponentInChildren<Toggle>();
        invertToggle = GameObject.Find("InvertPanel").GetComponentInChildren<Toggle>();
        healthText = healthPanel.GetComponent<Text>();
        pauseText = pausePanelText.GetComponent<Text>();
    }

    IEnumerator LoadGame()
    {
        FindStuff();

        // Every panel starts hidden, and each of these calls also plays the load beep.
        adding = false;
        DeathMenu(false);
        MusicMenu(false);
        OptionsMenu(false);
        WalletMenu(false);
        SettingsMenu(false);
        ScoreMenu(false);
        ConfirmExitMenu(false);
        ConfirmDeleteMenu(false);
        CreditsMenu(false);

        // The reveal is staged: first the drive noise, then the loading text after
        // initialLoadTime, then the options, wallet and music panels, each after its own wait.
        audio.PlayOneShot(brokenDriveNoise);
        yield return new WaitForSeconds(initialLoadTime);
        writtenText.WriteScript(loadingScript);
        yield return new WaitForSeconds(secondaryLoadTime);
        OptionsMenu(true);
        yield return new WaitForSeconds(tertiaryLoadTime);
        WalletMenu(true);
        yield return new WaitForSeconds(fourthLoadTime);
        MusicMenu(true);

        // CheckUnlocks must come before FixUnlocks, which sets the buttons from the unlocked array
        // that CheckUnlocks loads.
        CheckUnlocks();
        FixUnlocks();
        UpdateWallet();

    }

    void ConfirmExitMenu(bool on)
    {
        exitPanel.SetActive(on);

        // The beep follows the panel's real visibility. If a parent is inactive, the panel stays
        // hidden and the load beep plays even when on is true.
        if (exitPanel.activeInHierarchy)
        {
            audio.PlayOneShot(confirmBeep, 0.7f);
        } 
        else
        {
            audio.PlayOneShot(loadBeep, 0.6f);
        }
    }

    void ConfirmDeleteMenu(bool on)
    {
        clearPanel.SetActive(on);

        if (clearPanel.activeInHierarchy)
        {
            audio.PlayOneShot(confirmBeep, 0.7f);
        }
        else
        {
            audio.PlayOneShot(loadBeep, 0.6f);
        }
    }

    void ScoreMenu(bool on)
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        scoresMenu.SetActive(on);
    }

    void MusicMenu(bool on)
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        musicPanel.SetActive(on);
    }

    void OptionsMenu(bool on)
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        optionsPanel.SetActive(on);
    }

    void SettingsMenu(bool on)
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        optionsMenu.SetActive(on);
    }

    void DeathMenu(bool on)
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        deathPanel.SetActive(on);
    }

    void WalletMenu(bool on)
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        walletPanel.SetActive(on);
    }

    void CreditsMenu(bool on)
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        creditsPanel.SetActive(on);
    }

    void UpdateWallet()
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        walletText.text = "Recovered data: " + man.GetWallet() + " bits";
    }

    /// <summary>
    /// Hides the panels in steps 0.1, 0.1 and 0.4 s apart, then sets the fade target to 0 so that
    /// FixedUpdate fades the main panel out.
    /// </summary>
    IEnumerator FadeUIOut()
    {
        MusicMenu(false);
        DeathMenu(false);
        yield return new WaitForSeconds(0.1f);
        WalletMenu(false);
        yield return new WaitForSeconds(0.1f);
        OptionsMenu(false);
        yield return new WaitForSeconds(0.4f);
        mainPanelAlpha = 0.0f;
        StopCoroutine(FadeUIOut());
    }
    

    void FadeMainPanel(float i)
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so with a step of 0.02 each call
        // closes 2% of the gap. After one second, an alpha of 1 has fallen to about 0.36.
        mainGroup.alpha = Mathf.Lerp(mainGroup.alpha, i, Time.deltaTime);
    }

    /// <summary>
    /// t chooses the high-score text. The music panel hides at once while Death runs its delays.
    /// </summary>
    public void PlayerDeath(bool t)
    {
        StartCoroutine(Death(t));
        MusicMenu(false);
    }

    IEnumerator Death(bool t) 
    {
        mainPanelAlpha = 1.0f;

        // A chance is rolled only when an ad is ready. Otherwise it stays 0 and is shown as 0%.
        if (man.AdReadyCheck())
        {
            chance = RNG.Ints(0, 100);
        } else
        {
            chance = 0;
        }
        

        yield return new WaitForSeconds(initialLoadTime);


        if (!t)
        {
            // Entries 1 to 3 of the inspector-set script are overwritten on each death, so the
            // array needs at least four entries. Entry 0 and any later entries are written as set.
            deathScript[1] = scoreString + man.GetScore() + " bits";
            deathScript[2] = walletString + man.GetWallet() + " bits";
            deathScript[3] = chanceString + chance + "%";
            writtenText.WriteScript(deathScript);
        } else
        {
            highScoreScript[1] = scoreString + man.GetScore() + " bits - NEW RECORD";
            highScoreScript[2] = walletString + man.GetWallet() + " bits";
            highScoreScript[3] = chanceString + chance + "%";
            writtenText.WriteScript(highScoreScript);
        }

        yield return new WaitForSeconds(0.2f);
        OptionsMenu(true);
        yield return new WaitForSeconds(0.2f);
        DeathMenu(true);
        yield return new WaitForSeconds(0.1f);
        WalletMenu(true);
        UpdateWallet();



        StopCoroutine(Death(t));
    }

    /// <summary>
    /// lastSong is kept so that RedoSong can replay the same track after a death.
    /// </summary>
    public void SongChoice(int i)
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        lastSong = i;
        StartCoroutine(GameStart(i));
    }

    /// <summary>
    /// musicTracks must hold an entry for index i. Stopping the writer's coroutines ends any typing
    /// still running. The blinker is switched off two blinkTime periods later, and the health row
    /// is drawn once the game has begun.
    /// </summary>
    IEnumerator GameStart(int i)
    {
        writtenText.WriteScript(startScript);
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(FadeUIOut());
        audio.PlayOneShot(tapeClick);
        music.PlayOneShot(musicTracks[i]);
        ResetTimer();
        man.BeginGame();
        writtenText.StopAllCoroutines();
        yield return new WaitForSeconds(writtenText.blinkTime * 2);
        writtenText.BlinkerSwitch(false);
        HealthPanelUpdate();
    }



    public void ScoresMenu()
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        StartCoroutine(ToScores());
    }

    /// <summary>
    /// Lines are numbered from 1 in the order GetHighScores returns them; for example, a first
    /// score of 500 reads "1) 500 bits".
    /// </summary>
    IEnumerator ToScores()
    {
        yield return new WaitForSeconds(0.25f);
        MusicMenu(false);
        DeathMenu(false);
        SettingsMenu(false);
        yield return new WaitForSeconds(0.25f);
        ScoreMenu(true);

        int[] scores = man.GetHighScores();
        string[] lines = new string[scores.Length];

        for (int j = 0; j < scores.Length; j++)
        {
            lines[j] = (j + 1) + ") " + scores[j] + " bits";
        }

        scoreWriter.WriteScript(lines);
    }

    public void OptionMenu()
    {
        StartCoroutine(ToOptions());
        audio.PlayOneShot(loadBeep, 0.5f);
    }

    IEnumerator ToOptions()
    {
        yield return new WaitForSeconds(0.25f);
        MusicMenu(false);
        DeathMenu(false);
        ScoreMenu(false);
        yield return new WaitForSeconds(0.25f);
        SettingsMenu(true);
    }

    public void BackButton()
    {
        audio.PlayOneShot(loadBeep, 0.5f);
        StartCoroutine(ToMusic());
    }

    /// <summary>
    /// Of the ways back to the music panel, this is the only one that calls man.Save. BackButton
    /// alone navigates without saving.
    /// </summary>
    public void OptionsBack()
    {
        man.Save();
        BackButton();
    }

    /// <summary>
    /// Closes every panel the back buttons can be leaving (settings, scores and credits), then
    /// shows the music panel a quarter second later.
    /// </summary>
    IEnumerator ToMusic()
    {
        yield return new WaitForSeconds(0.25f);
        SettingsMenu(false);
        ScoreMenu(false);
        CreditsMenu(false);

        yield return new WaitForSeconds(0.25f);

        MusicMenu(true);
    }

    public void ShowCredits()
    {
        StartCoroutine(ToCredits());
    }

    IEnumerator ToCredits()
    {
        SettingsMenu(false);
        yield return new WaitForSeconds(0.25f);
        CreditsMenu(true);
    }

    public void ChooseSong()
    {
        MusicMenu(true);
        DeathMenu(false);
    }

    public void RedoSong()
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        SongChoice(lastSong);
    }

    /// <summary>
    /// Checks readiness before starting. Without a ready ad, only the confirm beep plays and chance
    /// is left unchanged for a later try.
    /// </summary>
    public void AdClick()
    {
        if (man.AdReadyCheck())
        {
            audio.PlayOneShot(loadBeep, 0.6f);
            StartCoroutine(AdStart());
        } else
        {
            audio.PlayOneShot(confirmBeep, 0.6f);
            //sound of downtime
        }
    }

    /// <summary>
    /// settings[0] is the effects flag and settings[1] is the invert flag, so the array needs both
    /// entries.
    /// </summary>
    void GetSettings()
    {
        bool[] settings = man.GetSettings();

        enhanced = settings[0];
        inverted = settings[1];

        SetSettings();

    }

    /// <summary>
    /// Only sets the toggles' shown state from the local flags. The Manager is updated by the
    /// callers.
    /// </summary>
    void SetSettings()
    {
        fxToggle.isOn = enhanced;
        invertToggle.isOn = inverted;
    }

    public void OptionSetup(bool fx, bool invert)
    {
        enhanced = fx;
        inverted = invert;
        man.FXEnhancements(fx);
        man.InvertControls(invert);
        SetSettings();

    }

    /// <summary>
    /// Flips the stored flag rather than reading the toggle, then passes the new value to the
    /// Manager.
    /// </summary>
    public void EffectsToggle()
    {
        enhanced = !enhanced;
        man.FXEnhancements(enhanced);
        if (enhanced)
        {
            Debug.LogError("toogle FX on");
        } else
        {
            Debug.LogError("toogle FX off");
        }
    }

    public void InversionToggle()
    {
        inverted = !inverted;
        man.InvertControls(inverted);
        if (inverted)
        {
            Debug.LogError("toogle invert on");
        }
        else
        {
            Debug.LogError("toogle invert off");
        }
    }

    public void ScoreUpdate(int i)
    {
        pointsText.text = pointsString + i;
    }

    // Ad Section Starts Here

    IEnumerator AdStart()
    {
        // Readiness is checked again after adTimer, and the reward roll below runs whether or not
        // the ad is shown.
        writtenText.WriteScript(adScript);
        yield return new WaitForSeconds(adTimer);
        if (man.AdReadyCheck())
        {
            man.ShowAd();
        }
        yield return new WaitForSeconds(1.0f);

        // A reward is paid only when roll is below the chance from the last death. With chance 30
        // and a roll of 12, a reward is drawn between minReward and maxReward, say 25, and doubled
        // to 50. A roll of 30 or more pays 0.
        roll = RNG.Ints(0, 100);

        if (roll < chance)
        {
            reward = RNG.Ints(minReward, maxReward);
            reward *= 2;
        } else
        {
            reward = 0;
        }

        // Clearing chance ties it to one ad; the next non-zero chance comes from the next death.
        chance = 0;

        // adScriptTwo needs at least two entries, because entry 1 is overwritten with the reward
        // text.
        adScriptTwo[1] = reward + rewardString;
        writtenText.WriteScript(adScriptTwo);
        // The wallet and the Manager are given the reward even when it is 0.
        man.AddToWallet(reward);
        man.AdRewarded(reward);
        UpdateWallet();

        adding = false;
        StopCoroutine(AdStart());
    }

    void ButtonClick()
    {
        audio.PlayOneShot(loadBeep, 0.6f);
    }

    public void Quitting()
    {
        StartCoroutine(StartQuitting());
    }

    IEnumerator StartQuitting()
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        yield return new WaitForSeconds(0.25f);
        ConfirmExitMenu(true);
    }

    public void ReallyQuit()
    {
        man.QuitGame();
    }

    public void DontQuit()
    {
        StartCoroutine(QuitQuitting());
    }

    IEnumerator QuitQuitting()
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        yield return new WaitForSeconds(0.25f);
        ConfirmExitMenu(false);
        ConfirmDeleteMenu(false);
    }

    public void Clearing()
    {
        StartCoroutine(StartClearing());
    }

    IEnumerator StartClearing()
    {
        audio.PlayOneShot(loadBeep, 0.6f);
        yield return new WaitForSeconds(0.25f);
        ConfirmDeleteMenu(true);
    }

    public void ReallyClear()
    {
        man.DeleteData();
        // Reloading scene 0 rebuilds the UI, so Start runs LoadGame again and rereads the unlocks
        // from PlayerPrefs.
        Application.LoadLevel(0);
    }

    void CheckUnlocks()
    {
        // With no saved key, an all-false array the length of the inspector array is used. Every
        // song then starts locked, and that length sets how many buttons FixUnlocks touches.
        if (PlayerPrefs.HasKey("unlocks"))
        {
            unlocked = PlayerPrefsX.GetBoolArray("unlocks");
        } else
        {
            unlocked = PlayerPrefsX.GetBoolArray("unlocks", false, unlocked.Length);
        }
    }

    void SaveUnlocks()
    {
        PlayerPrefsX.SetBoolArray("unlocks", unlocked);
        PlayerPrefs.Save();
    }
    
    void FixUnlocks()
    {
        // songButtons and unlockButtons need at least as many entries as unlocked. Each index
        // shows either its song button or its unlock button, never both.
        for (int i = 0; i < unlocked.Length; i++)
        {
            if (unlocked[i])
            {
                songButtons[i].SetActive(true);
                unlockButtons[i].SetActive(false);
            }
            else
            {
                songButtons[i].SetActive(false);
                unlockButtons[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// The order of steps: the wallet is charged and shown, the buttons are swapped, and then the
    /// flags are saved to PlayerPrefs so the unlock survives a restart.
    /// </summary>
    void NewUnlock(int i)
    {
        unlocked[i] = true;
        man.RemoveFromWallet(cost[i]);
        UpdateWallet();
        FixUnlocks();
        SaveUnlocks();
    }

    public void UnlockSong(int i)
    {
        // A song unlocks only when the wallet covers its cost. With a cost of 300 and 250 in the
        // wallet, the confirm beep plays and nothing changes.
        if (man.GetWallet() >= cost[i])
        {
            NewUnlock(i);
            audio.PlayOneShot(loadBeep);
            man.UnlockedSong(i);
        } else
        {
            audio.PlayOneShot(confirmBeep);
        }
    }

    public void UpdateHealth()
    {
        HealthPanelUpdate();
    }

    void HealthPanelUpdate()
    {
        string s = string.Empty;
        // One mark per health point: health 3 gives three marks, and health 0 or less leaves the
        // text empty.
        for (int i = 0; i < man.GetHealth(); i++)
        {
            s += healthMark;
        }

        healthText.text = s;
    }

    public void PauseGame()
    {
        // man.PauseGame toggles and returns the new paused state; UnPause resumes the paused track
        // where it stopped.
        if (man.PauseGame())
        {
            pauseText.text = pausedString;
            pauseText.fontSize = pauseSize;
            music.Pause();
        } else
        {
            pauseText.text = playingString;
            pauseText.fontSize = playSize;
            music.UnPause();
        }
    }

    public int GetLastSong()
    {
        return lastSong;
    }

}
