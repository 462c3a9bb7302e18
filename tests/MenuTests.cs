/*
 * Walks the menus through Play.Do commands that press buttons by name and wait, then checks what
 * shows, what Manager reports and what reaches the prefs file. Play.Shown counts an object as
 * shown only when GameObject.Find finds it, so hidden panels and buttons read as not shown. Boot
 * gives each test a fresh prefs file, while Restart and Quit keep it, which is how saved options,
 * unlocks and the wallet are checked. Waits match the typed-out menu text: about 15 s to reach the
 * track buttons and 21 s for the high scores.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void BootTypesTheLoadingScriptAndShowsTheMenus()
    {
        Manager man = Play.Boot();
        // Five seconds in, the loading text is still typing and the music panel has not appeared.
        Engine.Run(5f);
        Assert.False(Play.Shown("MusicPanel"));
        Engine.Run(10f);
        Assert.Contains("LOADING TAPES", Play.Text("TextBox"));
        Assert.True(Play.Shown("OptionsPanel") && Play.Shown("WalletPanel") && Play.Shown("MusicPanel"));
        Assert.False(Play.Shown("DeathPanel") || Play.Shown("OptionsMenu") || Play.Shown("ScoresMenu"));
        // A fresh prefs file starts with an empty wallet.
        Assert.Equal("Recovered data: 0 bits", Play.Text("WalletText"));
        // Only the first track is open; the second shows its unlock button instead.
        Assert.True(Play.Shown("Track0") && Play.Shown("Unlock1"));
        Assert.False(Play.Shown("Track1"));
        // Effects start on and steering uninverted on fresh prefs.
        Assert.True(man.EnhancementCheck() && !man.GetInverted());

        // A hidden button can't be pressed.
        Play.Do("press Track1");
        Engine.Run(3f);
        Assert.False(man.playing);
    }

    [Fact]
    public void ATrackStartsARun()
    {
        Manager man = Play.Menu();
        Play.Do("press Track0", "wait 5");
        Assert.True(man.playing);
        Assert.Equal(VehicleState.driving, man.vState);
        Assert.Equal(3, man.GetHealth());
        // Each point of health shows as one block and a space.
        Assert.Equal("▀ ▀ ▀ ", Play.Text("Health"));
        Assert.NotNull(Play.Craft);
        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        Assert.Equal("track0", music.clip.name);
        Assert.True(music.isPlaying);
        string shown = Play.Text("Time");
        Engine.Run(1f);
        // The timer text changes as the run goes on.
        Assert.NotEqual(shown, Play.Text("Time"));
        Assert.False(Play.Shown("MusicPanel"));
    }

    [Fact]
    public void PauseStopsTimeAndTheMusicUntilPressedAgain()
    {
        Play.Drive();
        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        Vector3 tree = GameObject.FindWithTag("tree").transform.position;
        Material mountains = GameObject.Find("Mountains").GetComponent<MountainScript>().mat;
        Play.Do("press Pause");
        Vector2 mountainsAt = mountains.GetTextureOffset("_MainTex");
        string shown = Play.Text("Time");
        Play.Do("wait 2");
        // Pause sets timeScale to 0, so the timer, the trees and the mountain texture all stand
        // still.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(shown, Play.Text("Time"));
        Assert.Equal(tree, GameObject.FindWithTag("tree").transform.position);
        Assert.Equal(mountainsAt.x, mountains.GetTextureOffset("_MainTex").x);
        Assert.Equal("▌▐", Play.Text("PauseText"));
        Assert.False(music.isPlaying);

        // A second press restores timeScale 1, the running timer and the music.
        Play.Do("press Pause", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(shown, Play.Text("Time"));
        Assert.Equal("►", Play.Text("PauseText"));
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void HighScoresTypeTheTenRanksAndBackReturnsToTheTracks()
    {
        Manager man = Play.Menu();
        // GetHighScores returns the live table, so writing 42 into its first rank shows up in the
        // typed list.
        man.GetHighScores()[0] = 42;
        // Twenty-one seconds let all ten ranks finish typing.
        Play.Do("press Scores", "wait 21");
        Assert.True(Play.Shown("ScoresMenu"));
        Assert.False(Play.Shown("MusicPanel"));
        string text = Play.Text("ScoresMenu");
        Assert.StartsWith("1) 42 bits", text);
        // Ranks with no score read 0 bits, down to rank 10.
        Assert.Contains("10) 0 bits", text);
        Play.Do("press Back", "wait 1");
        Assert.False(Play.Shown("ScoresMenu"));
        Assert.True(Play.Shown("Track0"));
    }

    [Fact]
    public void OptionsSwitchEffectsAndInversionAndAreSavedForTheNextStart()
    {
        Manager man = Play.Menu();
        // Turning FX off hides the lines object and disables each of the three image effects on
        // the camera.
        Play.Do("press Options", "wait 1", "press FX", "press Invert");
        Assert.False(man.lines.activeSelf);
        Assert.False(man.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled);
        Assert.False(man.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().enabled);
        Assert.False(man.GetComponent<UnityStandardAssets.ImageEffects.ContrastStretch>().enabled);
        Play.Do("press OptionsBack", "wait 1");
        Assert.True(Play.Shown("Track0"));

        // Restart quits and boots again on the same prefs file, so both options must come back
        // from saved data.
        man = Play.Restart();
        Assert.False(man.EnhancementCheck());
        Assert.True(man.GetInverted());
        Assert.False(man.lines.activeSelf);
        Play.Do("press Options", "wait 1");
        // The toggles show the saved values when the options open again.
        Assert.False(GameObject.Find("FX").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.True(GameObject.Find("Invert").GetComponent<UnityEngine.UI.Toggle>().isOn);
    }

    [Fact]
    public void CreditsShowFromTheOptionsAndBackReturns()
    {
        Play.Menu();
        // Credits replace the options menu, and Back from them goes to the track list.
        Play.Do("press Options", "wait 1", "press Credits", "wait 1");
        Assert.True(Play.Shown("CreditsPanel"));
        Assert.False(Play.Shown("OptionsMenu"));
        Play.Do("press Back", "wait 1");
        Assert.False(Play.Shown("CreditsPanel"));
        Assert.True(Play.Shown("Track0"));
    }

    [Fact]
    public void UnlockingATrackSpendsItsCostOrIsRefused()
    {
        Manager man = Play.Menu();
        // With 0 bits the unlock is refused and the wallet stays at 0.
        Play.Do("press Unlock1");
        Assert.False(Play.Shown("Track1"));
        Assert.Equal(0, man.GetWallet());

        man.AddToWallet(30);
        Play.Do("press Unlock1");
        // 30 bits less the cost leaves 10, so the track costs 20.
        Assert.Equal(10, man.GetWallet());
        Assert.True(Play.Shown("Track1"));
        Assert.False(Play.Shown("Unlock1"));
        Assert.Equal("Recovered data: 10 bits", Play.Text("WalletText"));

        // After a restart the unlock holds and the next track's unlock button appears.
        Play.Restart();
        Assert.True(Play.Shown("Track1"));
        Assert.True(Play.Shown("Unlock2"));
    }

    [Fact]
    public void QuitAsksFirstThenEndsWithThePrefsSaved()
    {
        Manager man = Play.Menu();
        man.AddToWallet(7);
        // Quit only opens the exit panel; DontQuit closes it and the game goes on.
        Play.Do("press Quit", "wait 0.5");
        Assert.True(Play.Shown("ExitPanel"));
        Play.Do("press DontQuit", "wait 0.5");
        Assert.False(Play.Shown("ExitPanel"));
        Assert.False(Engine.Ended);
        Play.Do("press Quit", "wait 0.5", "press ReallyQuit");
        Assert.True(Engine.Ended);
        // The prefs file named by PLAYERPREFS is plain text with key and value separated by a tab,
        // and holds the wallet saved on quitting.
        Assert.Contains("walletAmount\t7", System.IO.File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS")));
    }

    [Fact]
    public void ClearAsksFirstThenDeletesTheDataAndReloads()
    {
        Manager man = Play.Drive();
        // Two pickups then a death leave bits in the wallet and a score in the table for Clear to
        // wipe.
        Play.Die(man, 2);
        Play.Do("press Options", "wait 1", "press Clear", "wait 0.5");
        Assert.True(Play.Shown("ClearPanel"));
        // DontQuit also closes the clear panel.
        Play.Do("press DontQuit", "wait 0.5");
        Assert.False(Play.Shown("ClearPanel"));
        // ReallyClear deletes the saved data and reloads, which takes about 15 s to return to the
        // menus.
        Play.Do("press Clear", "wait 0.5", "press ReallyClear", "wait 15");
        // The reload makes a new Manager, so it is fetched again.
        man = Play.Man;
        Assert.Equal(0, man.GetWallet());
        Assert.Equal(new int[10], man.GetHighScores());
        Assert.Equal("Recovered data: 0 bits", Play.Text("WalletText"));
        Assert.False(man.playing);
    }
}
