/*
 * Checks the flying phase: taking off on a fifth cassette at top boost, mothership waves whose
 * shield drops once every bot slot is killed, bots that ram the craft, missile pooling, and how
 * motherships are pooled on a return to the road or a death. FirstWave takes off and waits for the
 * first mothership. Most tests then reach into MotherShip directly, calling BotKilled and BotOff
 * or reading its body, shield and killed slots. Play.Shot instantiates the craft's first bullet
 * prefab on the target, so hits don't depend on aiming.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlyingTests
{
    /// <summary>
    /// Takes off, on a cassette already found if one is given, and waits six seconds for the first
    /// mothership; if none is active by then, FindWithTag returns null and GetComponent throws.
    /// </summary>
    static MotherShip FirstWave(GameObject cassette = null)
    {
        Play.TakeOff(cassette);
        Play.Do("wait 6");
        return GameObject.FindWithTag("MotherShip").GetComponent<MotherShip>();
    }

    [Fact]
    public void ACassetteAtTopBoostTakesOff()
    {
        Manager man = Play.Drive();
        GameObject cassette = Play.Next("Cassette");
        // Four pickups raise the boost to 4 while the craft stays on the road; the fifth, at top
        // boost, starts flying.
        for (int i = 0; i < 4; i++) Play.Hit(cassette);
        Assert.Equal(VehicleState.driving, man.vState);
        Assert.Equal(4, man.boostLvl);
        Play.Hit(cassette);
        Assert.Equal(VehicleState.flying, man.vState);
        Assert.NotNull(GameObject.Find("Reticle"));
        float road = man.RoadHeight();
        Play.Do("wait 2");
        // Once flying, the road falls more than 5 units in two seconds, and the boost stays at 4.
        Assert.True(man.RoadHeight() < road - 5f);
        Assert.Equal(4, man.boostLvl);
    }

    [Fact]
    public void MothershipsFallAndTheRunDrivesToTheNextLevel()
    {
        // Seed 4 fixes the random draws behind which mothership comes in the second wave.
        Manager man = Play.Drive(seed: 4);
        GameObject cassette = Play.Next("Cassette");
        // The same cassette is kept so that the second take-off can reuse it.
        MotherShip mom = FirstWave(cassette);
        Assert.Equal(1, Play.Count("MotherShip"));

        // Shots on the raised shield hit only the shield.
        for (int i = 0; i < 12; i++)
        {
            Play.Shot(mom.gameObject);
            Engine.Step();
        }
        Assert.True(mom.body.activeSelf && mom.shieldObj.activeSelf);

        // Every enemy present is shot each frame until the shield drops, with 3000 frames as the
        // limit so a wave that never clears fails instead of hanging.
        for (int i = 0; i < 3000 && mom.shieldObj.activeSelf; i++)
        {
            foreach (GameObject bot in GameObject.FindGameObjectsWithTag("Enemy")) Play.Shot(bot);
            Engine.Step();
        }
        Assert.False(mom.shieldObj.activeSelf);
        // The shield falls only after every slot in killed has been set.
        Assert.True(mom.killed.All(k => k));
        Assert.True(man.GetHealth() > 0);

        // The shield down, ten shots bring it down; later ones change nothing.
        for (int i = 0; i < 15; i++)
        {
            Play.Shot(mom.gameObject);
            Engine.Run(0.05f);
            // Shots 1 to 9 leave the body up and the tenth, at i = 9, takes it down; the five
            // after find it already gone.
            Assert.Equal(i < 9, mom.body.activeSelf);
        }
        Assert.True(mom.bigExpl.activeSelf);
        // After 3.5 s the mothership has been pooled and the craft is back on the road with the
        // reticle gone.
        Play.Do("wait 3.5");
        Assert.False(mom.gameObject.activeSelf);
        Assert.Equal(VehicleState.driving, man.vState);
        Assert.Null(GameObject.Find("Reticle"));

        FirstWave(cassette);
        Assert.Equal(2, Play.Count("MotherShip"));
        // With this seed the second wave wakes the fallen mothership again, with its health back:
        // a shot on the lowered shield doesn't bring it down.
        Assert.True(mom.gameObject.activeSelf);
        // Killing every slot drops the shield, as ShieldDropsOnlyOnceEverySlotIsKilled shows, so
        // the shot lands on the body.
        for (int i = 0; i < mom.botPoolSize; i++) mom.BotKilled(i);
        Play.Shot(mom.gameObject);
        Engine.Run(0.05f);
        Assert.True(mom.body.activeSelf);
    }

    [Fact]
    public void AnOverlappingWaveThatFindsThePoolFullLeavesTheGameRunning()
    {
        Play.Drive();
        Play.TakeOff();
        // The wave's first bot rams the craft before the second sets out.
        GameObject first = Play.Next("Enemy");
        // Stopped and put on the craft, the first bot hits before the wave's second bot is sent,
        // so the following wave finds its bot pool full.
        first.GetComponent<SplineWalker>().on = false;
        Play.Hit(first);
        float start = Time.time;
        // RunWithin fails if six game seconds take more than 30 real ones, catching a spawn that
        // never finds a free bot.
        Assert.True(Play.RunWithin(6f));
        Assert.True(Time.time >= start + 6f);
    }

    [Fact]
    public void ABotThatRamsTheCraftHurtsIt()
    {
        Manager man = Play.Drive();
        FirstWave();
        GameObject bot = Play.Next("Enemy");
        // Held still off its spline so that it meets the craft.
        bot.GetComponent<SplineWalker>().on = false;
        Play.Hit(bot);
        Assert.Equal(2, man.GetHealth());
        // A bot that rams the craft costs one health and is deactivated.
        Assert.False(bot.activeSelf);
    }

    [Fact]
    public void MissilesLaunchFromTheUnderBarrelUpToThePool()
    {
        Play.Drive();
        WeaponsManager guns = Play.Craft.GetComponent<WeaponsManager>();
        // Two presses more than the pool holds; the extra presses launch nothing.
        for (int i = 0; i < guns.pooledMissiles + 2; i++) Play.Do("press Missile");
        // Bullets share the Bullet tag, so missiles are picked out by their clone name.
        GameObject[] missiles = GameObject.FindGameObjectsWithTag("Bullet").Where(m => m.name == "Missile(Clone)").ToArray();
        Assert.Equal(guns.pooledMissiles, missiles.Length);
        Assert.All(missiles, m => Assert.Equal(guns.underBarrel.transform.position, m.transform.position));
        Play.Do("wait 0.5");
        // Half a second later each has flown more than 10 units ahead of the under-barrel on z.
        Assert.All(missiles, m => Assert.True(m.transform.position.z > guns.underBarrel.transform.position.z + 10f));
    }

    [Fact]
    public void ShieldDropsOnlyOnceEverySlotIsKilled()
    {
        Play.Drive();
        MotherShip mom = FirstWave();
        // Slots 0 to botPoolSize - 2 are killed, then slot 0 again: a repeat kill of one slot must
        // not stand in for the missing last slot.
        for (int i = 0; i < mom.botPoolSize - 1; i++) mom.BotKilled(i);
        mom.BotKilled(0);
        Assert.True(mom.shieldObj.activeSelf);
        mom.BotKilled(mom.botPoolSize - 1);
        Assert.False(mom.shieldObj.activeSelf);
    }

    [Fact]
    public void InTransitionTheLastBotOutPoolsItsMothership()
    {
        Manager man = Play.Drive();
        MotherShip mom = FirstWave();
        Play.Do("wait 2");
        // The state is forced to transition, the case in which the last bot leaving pools the
        // mothership.
        man.vState = VehicleState.transition;
        GameObject[] wave = GameObject.FindGameObjectsWithTag("Enemy");
        Assert.Equal(mom.botPoolSize, wave.Length);
        // BotOff is called once for each bot but one, which leaves the mothership active until the
        // last call.
        foreach (GameObject bot in wave.Skip(1)) mom.BotOff();
        Assert.True(mom.gameObject.activeSelf);
        mom.BotOff();
        Assert.False(mom.gameObject.activeSelf);
        Assert.Equal(VehicleState.driving, man.vState);
    }

    [Fact]
    public void ADeathInTheAirLeavesNoMothership()
    {
        Manager man = Play.Drive();
        FirstWave();
        Play.Do("wait 2");
        Assert.True(Play.Count("Enemy") > 0);
        // Three hits take the craft from full health to death while the wave is out.
        for (int i = 0; i < 3; i++) man.DamagePlayer();
        Play.Do("wait 12");
        // Twelve seconds on, every mothership and bot has been pooled.
        Assert.Equal(0, Play.Count("MotherShip"));
        Assert.Equal(0, Play.Count("Enemy"));
    }
}
