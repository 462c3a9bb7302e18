using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void BootTypesTheLoadingScriptAndShowsTheMenus()
    {
        Manager man = Play.Boot();
        Engine.Run(5f);
        Assert.False(Play.Shown("MusicPanel"));
        Engine.Run(10f);
        Assert.Contains("LOADING TAPES", Play.Text("TextBox"));
        Assert.True(Play.Shown("OptionsPanel") && Play.Shown("WalletPanel") && Play.Shown("MusicPanel"));
        Assert.False(Play.Shown("DeathPanel") || Play.Shown("OptionsMenu") || Play.Shown("ScoresMenu"));
        Assert.Equal("Recovered data: 0 bits", Play.Text("WalletText"));
        Assert.True(Play.Shown("Track0") && Play.Shown("Unlock1"));
        Assert.False(Play.Shown("Track1"));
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
        Assert.Equal("▀ ▀ ▀ ", Play.Text("Health"));
        Assert.NotNull(Play.Craft);
        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        Assert.Equal("track0", music.clip.name);
        Assert.True(music.isPlaying);
        string shown = Play.Text("Time");
        Engine.Run(1f);
        Assert.NotEqual(shown, Play.Text("Time"));
        Assert.False(Play.Shown("MusicPanel"));
    }
}
