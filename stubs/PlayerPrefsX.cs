// Stand-in for PlayerPrefsX, the array saving on top of PlayerPrefs: arrays are stored as
// comma-separated values under one key.
using System;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    static T[] Get<T>(string key, T defaultValue, int size, Func<string, T> parse)
    {
        if (!PlayerPrefs.HasKey(key)) return Enumerable.Repeat(defaultValue, size).ToArray();
        string s = PlayerPrefs.GetString(key);
        return s.Length == 0 ? new T[0] : s.Split(',').Select(parse).ToArray();
    }

    public static int[] GetIntArray(string key, int defaultValue, int defaultSize) => Get(key, defaultValue, defaultSize, int.Parse);

    public static bool SetIntArray(string key, int[] intArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", intArray));
        return true;
    }

    public static bool[] GetBoolArray(string key) => GetBoolArray(key, false, 0);

    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize) => Get(key, defaultValue, defaultSize, s => s == "1");

    public static bool SetBoolArray(string key, bool[] boolArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", boolArray.Select(b => b ? "1" : "0")));
        return true;
    }
}
