using System;
using System.IO;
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

    /// <summary>Boots and waits until the track buttons show.</summary>
    public static Manager Menu(int seed = 1)
    {
        Boot(seed);
        Engine.Run(15f);
        return Man;
    }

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
