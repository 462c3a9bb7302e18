using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Starts the example's scene on a fresh prefs file and reaches into it.</summary>
public static class Play
{
    public static Manager Boot(int seed = 1)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
        UnityEngine.Random.InitState(seed);
        Program.Start();
        return Man;
    }

    /// <summary>Quits as the example does at the end of input, then starts again on the same prefs.</summary>
    public static Manager Restart()
    {
        Application.Quit();
        Program.Start();
        Engine.Run(15f);
        return Man;
    }

    /// <summary>Picks up for score, then crashes and waits for the death screen.</summary>
    public static void Die(Manager man, int pickups)
    {
        for (int i = 0; i < pickups; i++) man.PowerUp();
        for (int i = 0; i < 3; i++) man.DamagePlayer();
        Engine.Run(25f);
    }

    /// <summary>Boots and waits until the track buttons show.</summary>
    public static Manager Menu(int seed = 1)
    {
        Boot(seed);
        Engine.Run(15f);
        return Man;
    }

    /// <summary>A run on Track0 with the craft on the road. Unless busy, no obstacles come and only
    /// the first cassette.</summary>
    public static Manager Drive(bool busy = false, int seed = 1)
    {
        Manager man = Menu(seed);
        if (!busy)
        {
            man.maxObsTimer = 1000f;
            man.minPowerTimer = man.maxPowerTimer = 1000f;
        }
        Do("press Track0", "wait 4");
        return man;
    }

    /// <summary>Runs frames on another thread under a 30 s limit, so that a frame that never ends
    /// fails the test instead of hanging it.</summary>
    public static bool RunWithin(float seconds) => Task.Run(() => Engine.Run(seconds)).Wait(TimeSpan.FromSeconds(30));

    /// <summary>Waits for an active object with the tag and returns it.</summary>
    public static GameObject Next(string tag)
    {
        for (int i = 0; GameObject.FindWithTag(tag) == null && i < 600; i++) Engine.Step();
        return GameObject.FindWithTag(tag);
    }

    /// <summary>Puts the object, active, on the craft and lets a few fixed steps pass.</summary>
    public static GameObject Hit(GameObject thing)
    {
        thing.SetActive(true);
        thing.transform.position = Craft.transform.position;
        Engine.Run(0.05f);
        return thing;
    }

    /// <summary>Catches the run's cassette again and again until the craft takes off.</summary>
    public static GameObject TakeOff(GameObject cassette = null)
    {
        cassette = cassette ?? Next("Cassette");
        for (int i = 0; i < 5; i++) Hit(cassette);
        return cassette;
    }

    /// <summary>A player's shot, made active where the target is.</summary>
    public static void Shot(GameObject target)
    {
        GameObject shot = UnityEngine.Object.Instantiate(Craft.GetComponent<WeaponsManager>().bullet[0]);
        shot.transform.position = target.transform.position;
        shot.SetActive(true);
    }

    public static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    public static Manager Man => GameObject.Find("Main Camera").GetComponent<Manager>();
    public static UIManager UI => GameObject.Find("LogoRotator").GetComponent<UIManager>();
    public static GameObject Craft => GameObject.FindWithTag("Player");

    public static bool Shown(string name) => GameObject.Find(name) != null;

    public static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Program.Do(line);
    }
}
