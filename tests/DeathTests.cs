/*
 * Plays a session through Play and checks the death screen: which panels it shows and what their
 * text says, how the score enters the wallet and the ten-entry high-score table, what is saved to
 * PlayerPrefs, the ad reward roll, and the Redo and ChooseSong buttons.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class DeathTests
{
    [Fact]
    public void DeathEntersTheTablePaysTheWalletAndSaves()
    {
        Manager man = Play.Drive();
        Play.Die(man, 2);
        Assert.False(man.playing && Play.Craft != null);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Play.Shown("DeathPanel") && Play.Shown("WalletPanel") && Play.Shown("OptionsPanel"));
        Assert.Equal(4, man.GetWallet());
        Assert.Equal(4, PlayerPrefs.GetInt("walletAmount"));
        Assert.Equal(new[] { 4, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, man.GetHighScores());
        Assert.Equal("4,0,0,0,0,0,0,0,0,0", PlayerPrefs.GetString("highScores"));
        string text = Play.Text("TextBox");
        Assert.Contains("Score: 4 bits - NEW RECORD", text);
        Assert.Contains("Wallet: 4 bits", text);
        Assert.Contains("Chance of Automatic Recovery success: ", text);
        Assert.Equal("Recovered data: 4 bits", Play.Text("WalletText"));

        // A score that doesn't make the table is typed without the record.
        for (int i = 0; i < 10; i++) man.GetHighScores()[i] = 100;
        // With every table entry set to 100, the next death, Play.Die(man, 1), is expected to
        // score 2, carry no record and bring the wallet from 4 to 6.
        Play.Do("press Redo", "wait 4");
        Play.Die(man, 1);
        Assert.Contains("Score: 2 bits" + System.Environment.NewLine, Play.Text("TextBox"));
        Assert.Equal(6, man.GetWallet());
    }

    [Fact]
    public void TheAdRollsAgainstTheChanceOnceThenAgainstZero()
    {
        Manager man = Play.Drive(seed: 3);
        Play.Die(man, 2);
        int shown = Advertisement.shownCount;
        // The first ad press shows one ad and adds an even reward from 10 to 18 bits, and the
        // saved wallet matches the new total.
        Play.Do("press Ad", "wait 11");
        Assert.Equal(shown + 1, Advertisement.shownCount);
        int reward = man.GetWallet() - 4;
        Assert.True(reward >= 10 && reward < 20 && reward % 2 == 0, "reward " + reward);
        Assert.Contains(reward + " bits recovered", Play.Text("TextBox"));
        Assert.Equal(man.GetWallet(), PlayerPrefs.GetInt("walletAmount"));

        // A second press after the same death recovers 0 bits, so the wallet stays at 4 plus the
        // first reward.
        Play.Do("press Ad", "wait 11");
        Assert.Equal(4 + reward, man.GetWallet());
        Assert.Contains("0 bits recovered", Play.Text("TextBox"));
    }

    [Fact]
    public void AfterDeathRedoReplaysTheTrackAndChooseSongShowsTracks()
    {
        Manager man = Play.Drive();
        Play.Die(man, 0);
        // Redo starts the same track, track0, again, with health back at 3.
        Play.Do("press Redo", "wait 3");
        Assert.True(man.playing);
        Assert.Equal(3, man.GetHealth());
        Assert.Equal("track0", GameObject.Find("Music").GetComponent<AudioSource>().clip.name);

        Play.Die(man, 0);
        Play.Do("press ChooseSong");
        Assert.True(Play.Shown("Track0"));
        Assert.False(Play.Shown("DeathPanel"));
    }
}
