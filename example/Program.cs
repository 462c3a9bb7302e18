/*
 * Reads standard input a line at a time, skips blank lines and lines starting with #, echoes the
 * rest and runs each through Do, until input ends or the game ends itself through
 * Application.Quit. Do and Press call the same UIManager, Manager, WeaponsManager and touchpad
 * methods that the scene's controls use. Scene objects are looked up by name or tag each time they
 * are used, so no reference is kept between commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: builds scene 0, runs the stand-in's frame loop and turns typed commands into the
/// touches and button presses that the scene's UI would send, printing the game's state after each.
/// </summary>
public static class Program
{
    /// <summary>
    /// These names are listed in this order in the panels line, and each one only when
    /// GameObject.Find returns an object for it.
    /// </summary>
    static readonly string[] Panels =
    {
        "MainPanel", "MusicPanel", "OptionsPanel", "OptionsMenu", "ScoresMenu", "CreditsPanel", "DeathPanel",
        "ExitPanel", "ClearPanel", "WalletPanel"
    };

    /// <summary>
    /// Each accessor searches again on every use, so a newly spawned craft is picked up. When the
    /// object is missing, the chained call throws NullReferenceException, which Do reports as a
    /// command that can't be done now.
    /// </summary>
    static UIManager UI => GameObject.Find("LogoRotator").GetComponent<UIManager>();
    static Manager Man => GameObject.Find("Main Camera").GetComponent<Manager>();
    static GameObject Craft => GameObject.FindWithTag("Player");
    static CNTouchpad Pad => GameObject.Find("CNTouchpad").GetComponent<CNTouchpad>();

    /// <summary>
    /// The keys are button object names that Press first checks for. Numbered Track and Unlock
    /// buttons are handled before this table is consulted.
    /// </summary>
    static readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>
    {
        { "Scores", () => UI.ScoresMenu() },
        { "Options", () => UI.OptionMenu() },
        { "Back", () => UI.BackButton() },
        { "OptionsBack", () => UI.OptionsBack() },
        { "Credits", () => UI.ShowCredits() },
        { "FX", () => { Flip("FX"); UI.EffectsToggle(); } },
        { "Invert", () => { Flip("Invert"); UI.InversionToggle(); } },
        { "Pause", () => UI.PauseGame() },
        { "Ad", () => UI.AdClick() },
        { "Redo", () => UI.RedoSong() },
        { "ChooseSong", () => UI.ChooseSong() },
        { "Quit", () => UI.Quitting() },
        { "ReallyQuit", () => UI.ReallyQuit() },
        { "DontQuit", () => UI.DontQuit() },
        { "Clear", () => UI.Clearing() },
        { "ReallyClear", () => UI.ReallyClear() },
        { "Missile", () => Craft.GetComponent<WeaponsManager>().ShootMissile() },
    };

    static void Flip(string name)
    {
        var toggle = GameObject.Find(name).GetComponent<Toggle>();
        toggle.isOn = !toggle.isOn;
    }

    /// <summary>A fresh engine with scene 0 built.</summary>
    public static void Start()
    {
        Engine.Reset();
        SceneManager.Register(0, Scene.Build);
        SceneManager.LoadScene(0);
    }

    public static void Main()
    {
        Start();
        string line;
        while (!Engine.Ended && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            Do(line);
            Console.WriteLine(State());
        }
        // This is reached when input runs out first: the stub's Application.Quit saves the prefs
        // and marks the engine ended.
        if (!Engine.Ended)
        {
            Application.Quit();
        }
    }

    /// <summary>Runs one command: wait S, press NAME, touch X Y, lift, fire, cease.</summary>
    public static void Do(string line)
    {
        // Empty entries are dropped, so repeated spaces don't shift the arguments. The line was
        // trimmed and found non-empty, so words[0] always exists.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "wait":
                    // A missing seconds argument throws IndexOutOfRangeException and a malformed
                    // one throws FormatException; both are caught below.
                    Engine.Run(Number(words[1]));
                    break;
                case "press":
                    Press(words[1]);
                    break;
                case "touch":
                    // The axes are set before TouchYes, so they already hold the new position when
                    // the Manager is told of the touch.
                    Pad.horizontal = Number(words[1]);
                    Pad.vertical = Number(words[2]);
                    Man.TouchYes();
                    break;
                case "lift":
                    Pad.horizontal = 0f;
                    Pad.vertical = 0f;
                    Man.TouchNo();
                    break;
                case "fire":
                    Craft.GetComponent<WeaponsManager>().StartShoot();
                    break;
                case "cease":
                    Craft.GetComponent<WeaponsManager>().StopShoot();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is NullReferenceException || e is IndexOutOfRangeException || e is FormatException)
        {
            // Missing arguments, malformed numbers and absent objects all end here and the loop
            // carries on; any other exception leaves Do.
            Console.WriteLine("can't do that now: " + line);
        }
    }

    /// <summary>
    /// Invariant culture makes the decimal separator a point whatever the machine's locale, so 0.5
    /// always reads as one half.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Press(string name)
    {
        // A name that Find doesn't return is reported as not shown, and nothing runs.
        if (GameObject.Find(name) == null)
        {
            Console.WriteLine("button " + name + " is not shown");
            return;
        }
        if (name.StartsWith("Track"))
        {
            // Track names carry the 0-based track number, so Track2 gives SongChoice(2).
            UI.SongChoice(int.Parse(name.Substring(5)));
        }
        else if (name.StartsWith("Unlock"))
        {
            // Unlock buttons are numbered from 1 but stored from index 0, so Unlock1 gives
            // UnlockSong(0). A suffix that isn't a number throws FormatException, which Do
            // catches.
            UI.UnlockSong(int.Parse(name.Substring(6)) - 1);
        }
        else if (Buttons.ContainsKey(name))
        {
            Buttons[name]();
        }
        else
        {
            Console.WriteLine("no button " + name);
        }
    }

    static readonly string[] Ahead = { "Cassette", "Obstacle", "MotherShip", "Enemy" };

    /// <summary>Where the craft is and where its reticle points while shown, then, nearest first, a
    /// few of each kind of thing in front of it: x@distance on the road, x,y,distance in the air.</summary>
    static string Seen()
    {
        // When no object is tagged Player, the whole craft line is left out.
        GameObject craft = Craft;
        if (craft == null)
        {
            return "";
        }
        Vector3 c = craft.transform.position;
        // Only the craft's z is subtracted, so x and y stay as they are while z becomes the
        // distance ahead. For example, with the craft at z 10, an obstacle at (2, 0, 40) prints as
        // Obstacle 2.0@30.
        Vector3 behind = new Vector3(0f, 0f, c.z);
        GameObject reticle = craft.GetComponent<WeaponsManager>().reticle[0];
        // For each tag, only objects past the craft's z are kept, and only the three nearest of
        // those.
        var ahead = Ahead.SelectMany(tag => GameObject.FindGameObjectsWithTag(tag)
            .Where(o => o.transform.position.z > c.z).OrderBy(o => o.transform.position.z).Take(3)
            .Select(o => Place(Label(tag, o), o.transform.position - behind, tag == "Cassette" || tag == "Obstacle")));
        return string.Format(CultureInfo.InvariantCulture, "  craft x={0:F2} y={1:F2}", c.x, c.y)
            + (reticle.activeInHierarchy ? Place(" reticle", reticle.transform.position - behind, false) : "")
            + "  ahead: " + string.Join(" ", ahead) + "\n";
    }

    /// <summary>
    /// Motherships also show whether their shield object is active.
    /// </summary>
    static string Label(string tag, GameObject o) => tag != "MotherShip" ? tag
        : tag + (o.GetComponent<MotherShip>().shieldObj.activeSelf ? "(shield up)" : "(shield down)");

    static string Place(string name, Vector3 p, bool road) => name + string.Format(CultureInfo.InvariantCulture,
        road ? " {0:F1}@{2:F0}" : " {0:F1},{1:F1},{2:F0}", p.x, p.y, p.z);

    /// <summary>
    /// When the object isn't found, the null-conditional yields null, which prints as nothing.
    /// Newlines become " | " so each text stays on one line.
    /// </summary>
    static string TextOf(string name) => GameObject.Find(name)?.GetComponent<Text>().text.Replace(Environment.NewLine, " | ");

    /// <summary>The state line, what the craft sees, then the panels, texts and music.</summary>
    public static string State()
    {
        Manager man = Man;
        // These counts cover every object found with the tag, not only those ahead of the craft.
        int moms = GameObject.FindGameObjectsWithTag("MotherShip").Length;
        int bots = GameObject.FindGameObjectsWithTag("Enemy").Length;
        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:F2} vehicle={1} health={2} score={3} wallet={4} boost={5} speed={6:F2} motherships={7} bots={8}\n",
            Time.time, man.vState, man.GetHealth(), man.GetScore(), man.GetWallet(), man.boostLvl, man.speed, moms, bots)
            + Seen()
            + "  panels: " + string.Join(" ", Panels.Where(p => GameObject.Find(p) != null)) + "\n"
            + "  text: " + TextOf("TextBox") + "\n"
            + (GameObject.Find("ScoresMenu") == null ? "" : "  scores: " + TextOf("ScoresMenu") + "\n")
            + "  points: " + TextOf("Points") + "  health: " + TextOf("Health") + "  time: " + TextOf("Time")
            + "  wallet: " + TextOf("WalletText") + "  pause: " + TextOf("PauseText") + "\n"
            + "  music: " + (music.clip == null ? "none" : music.clip.name) + (music.isPlaying ? " playing" : " stopped");
    }
}
