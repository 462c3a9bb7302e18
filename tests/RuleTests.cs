/*
 * Calls private Manager and UIManager methods by reflection to pin down high-score insertion and
 * the timer format, then checks that only one death is scored.
 */
using System.Reflection;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Invokes a non-public instance method by name with one argument; a wrong name makes GetMethod
    /// return null and the call throw.
    /// </summary>
    static object Call(object target, string method, object arg) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new[] { arg });

    [Fact]
    public void HighScoresGoAboveTheFirstTheyEqualOrBeat()
    {
        Manager man = Play.Boot();
        int[] table = man.GetHighScores();
        new[] { 90, 50, 10 }.CopyTo(table, 0);
        Assert.True((bool)Call(man, "InsertHighScore", 100));
        Assert.True((bool)Call(man, "InsertHighScore", 50));
        Assert.True((bool)Call(man, "InsertHighScore", 20));
        // 50 ties the stored 50 and goes above it; 20 lands between 50 and 10.
        Assert.Equal(new[] { 100, 90, 50, 50, 20, 10, 0, 0, 0, 0 }, table);

        for (int i = 0; i < table.Length; i++) table[i] = 100 - i * 10;
        Assert.False((bool)Call(man, "InsertHighScore", 5));
        Assert.Equal(10, table[9]);
    }

    [Fact]
    public void TheTimerShowsHundredthsAsHoursMinutesAndSeconds()
    {
        Play.Boot();
        UIManager ui = Play.UI;
        // The strings fit fields of 36 s, 0.6 s and 0.01 s: 1.5 gives 0, 2 (1.2 s), 30 (0.3 s);
        // the first field is uncapped, so 3600 gives 100.
        Assert.Equal("00:02:30", Call(ui, "FixTime", 1.5f));
        Assert.Equal("01:01:01", Call(ui, "FixTime", 36.61f));
        Assert.Equal("100:00:00", Call(ui, "FixTime", 3600f));
    }

    [Fact]
    public void OnlyTheFirstFatalHitStartsADeath()
    {
        Manager man = Play.Drive();
        man.PowerUp();
        for (int i = 0; i < 6; i++) man.DamagePlayer();
        Play.Do("wait 25");
        // One pickup is worth 2; a second scored death would add another 2.
        Assert.Equal(2, man.GetWallet());
        Assert.Equal(new[] { 2, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, man.GetHighScores());
    }
}
