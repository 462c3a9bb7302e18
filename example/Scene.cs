/*
 * Build creates the logo object first, then BuildUI makes the canvas panels and their buttons,
 * then BuildWorld makes the camera, the world objects and the craft and mothership templates. Make
 * places a new object at its parent's position plus an offset, and Prefab creates unparented,
 * tagged templates that the Manager and MotherShip fields receive. Names, tags and array lengths
 * here have to match what the game scripts and Program search for.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The host's part of scene 0: the objects that the scripts look up, with plain placeholder values.
/// Prefabs are inactive templates; names in quotes in the scripts are the ones looked up.
/// </summary>
public static class Scene
{
    /// <summary>
    /// There are three music tracks. Track 0 needs no song or unlock button, so those arrays are
    /// one entry shorter.
    /// </summary>
    public const int Tracks = 3;

    static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        // The offset is added to the parent's position only, ignoring its rotation. For example,
        // BotSpawn at (0, -1, -2) under the mothership template at the origin lands at (0, -1,
        // -2).
        go.transform.position = (parent == null ? Vector3.zero : parent.transform.position) + new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The template is made at the root, tagged and deactivated, so it stays out of play until a
    /// copy is switched on.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Make(name);
        go.tag = tag;
        go.SetActive(false);
        return go;
    }

    static Collider Box(GameObject go, float x, float y, float z, bool trigger = false)
    {
        var box = go.AddComponent<Collider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        return box;
    }

    static Text TextOn(GameObject go)
    {
        return go.AddComponent<Text>();
    }

    static Toggle ToggleUnder(GameObject panel, string name)
    {
        return Make(name, panel).AddComponent<Toggle>();
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip(name);
    }

    public static void Build()
    {
        // UIManager.Start has to run before Manager.Start, so the logo object is made first.
        GameObject logo = Make("LogoRotator");
        var logoScript = logo.AddComponent<LogoScript>();
        // Relative to the straight logo, the tilted one is yawed 30 degrees, the up one pitched
        // -60 degrees and the down one pitched +60 degrees.
        logoScript.straight = Make("LogoStraight");
        logoScript.notStraight = Make("LogoTilted");
        logoScript.notStraight.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        logoScript.up = Make("LogoUp");
        logoScript.up.transform.rotation = Quaternion.Euler(-60f, 0f, 0f);
        logoScript.down = Make("LogoDown");
        logoScript.down.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
        // UIManager lives on LogoRotator, which is the name Program looks it up by.
        var ui = logo.AddComponent<UIManager>();
        var writer = logo.AddComponent<TextWriter>();
        logo.AddComponent<AudioSource>();
        writer.sound = Clip("key");
        writer.nonCharSound = Clip("tick");

        BuildUI(ui, writer);
        BuildWorld();
    }

    static void BuildUI(UIManager ui, TextWriter writer)
    {
        GameObject canvas = Make("Canvas");
        ui.mainPanel = Make("MainPanel", canvas);
        ui.mainPanel.AddComponent<CanvasGroup>();
        writer.textBox = TextOn(Make("TextBox", canvas));

        ui.musicTracks = new AudioClip[Tracks];
        ui.musicPanel = Make("MusicPanel", canvas);
        ui.songButtons = new GameObject[Tracks - 1];
        ui.unlockButtons = new GameObject[Tracks - 1];
        ui.unlocked = new bool[Tracks - 1];
        ui.cost = new int[Tracks - 1];
        // Every track gets a clip and a Track button, but only tracks 1 and 2 get a song button,
        // an unlock button, a flag and a cost, stored at index i - 1. Costs are 20 × i, so Track1
        // costs 20 and Track2 costs 40.
        for (int i = 0; i < Tracks; i++)
        {
            ui.musicTracks[i] = Clip("track" + i);
            GameObject button = Make("Track" + i, ui.musicPanel);
            if (i > 0)
            {
                ui.songButtons[i - 1] = button;
                ui.unlockButtons[i - 1] = Make("Unlock" + i, ui.musicPanel);
                ui.cost[i - 1] = 20 * i;
            }
        }

        ui.optionsPanel = Make("OptionsPanel", canvas);
        // These names are keys of Program's Buttons table, and Press looks them up by name.
        Make("Scores", ui.optionsPanel);
        Make("Options", ui.optionsPanel);
        Make("Quit", ui.optionsPanel);

        ui.optionsMenu = Make("OptionsMenu", canvas);
        // The toggle objects themselves are named FX and Invert, the names Program's Flip searches
        // for; each sits inside its own panel.
        ToggleUnder(Make("GraphicsTogglePanel", ui.optionsMenu), "FX");
        ToggleUnder(Make("InvertPanel", ui.optionsMenu), "Invert");
        Make("OptionsBack", ui.optionsMenu);
        Make("Credits", ui.optionsMenu);
        Make("Clear", ui.optionsMenu);

        ui.scoresMenu = Make("ScoresMenu", canvas);
        // The scores menu carries its own writer and Text on the same object, and that Text is
        // what Program prints as the scores line.
        ui.scoresMenu.AddComponent<TextWriter>().textBox = TextOn(ui.scoresMenu);
        ui.scoresMenu.AddComponent<AudioSource>();
        Make("Back", ui.scoresMenu);

        ui.creditsPanel = Make("CreditsPanel", canvas);
        // Back is made twice, under the scores menu and under the credits panel. Finding either
        // one lets Press call BackButton.
        Make("Back", ui.creditsPanel);

        ui.deathPanel = Make("DeathPanel", canvas);
        Make("Redo", ui.deathPanel);
        Make("ChooseSong", ui.deathPanel);
        Make("Ad", ui.deathPanel);

        ui.exitPanel = Make("ExitPanel", canvas);
        Make("ReallyQuit", ui.exitPanel);
        Make("DontQuit", ui.exitPanel);

        ui.clearPanel = Make("ClearPanel", canvas);
        Make("ReallyClear", ui.clearPanel);
        // DontQuit also serves as the cancel button of the clear panel.
        Make("DontQuit", ui.clearPanel);

        ui.walletPanel = Make("WalletPanel", canvas);
        ui.wText = Make("WalletText", ui.walletPanel);
        TextOn(ui.wText);

        // Each of these objects holds a Text that Program's state dump reads by name.
        ui.pointsPanel = Make("Points", canvas);
        TextOn(ui.pointsPanel);
        ui.healthPanel = Make("Health", canvas);
        TextOn(ui.healthPanel);
        ui.pausePanelText = Make("PauseText", canvas);
        TextOn(ui.pausePanelText);
        ui.timeObj = Make("Time", canvas);
        TextOn(ui.timeObj);

        GameObject hud = Make("HUD", canvas);
        Make("Pause", hud);
        // Fire has no entry in Program's Buttons table; shooting goes through the fire and cease
        // commands instead.
        Make("Fire", hud);
        Make("Missile", hud);

        ui.brokenDriveNoise = Clip("brokenDrive");
        ui.tapeClick = Clip("tapeClick");
        ui.loadBeep = Clip("loadBeep");
        ui.confirmBeep = Clip("confirmBeep");
        ui.loadingScript = new[] { "SYSTEM BOOT", "LOADING TAPES", "READY" };
        ui.deathScript = new[] { "CONNECTION LOST", "", "", "" };
        ui.highScoreScript = new[] { "CONNECTION LOST", "", "", "" };
        ui.adScript = new[] { "CALLING RECOVERY" };
        ui.adScriptTwo = new[] { "RECOVERY DONE", "" };
        ui.startScript = new[] { "PLAY" };
        ui.scoreString = "Score: ";
        ui.walletString = "Wallet: ";
        ui.pointsString = "";
        ui.minReward = 5;
        ui.maxReward = 10;
    }

    static void BuildWorld()
    {
        // The camera starts 3 units up and 4 behind the origin, and Program reaches the Manager
        // through this object's name.
        GameObject cam = Make("Main Camera", null, 0f, 3f, -4f);
        cam.AddComponent<Camera>();
        var man = cam.AddComponent<Manager>();
        var noise = cam.AddComponent<MeshNoise>();
        cam.AddComponent<CameraShake>();
        cam.AddComponent<CameraFollow2D>();
        cam.AddComponent<AnalogGlitch>();
        cam.AddComponent<BloomOptimized>();
        cam.AddComponent<VignetteAndChromaticAberration>();
        cam.AddComponent<ContrastStretch>();

        noise.plane = Make("Terrain", null, 0f, -2f, 40f);
        // This builds a flat 5 × 5 grid of unit-spaced vertices, with vertex i at (i % 5, 0, i /
        // 5). For example, i = 7 gives (2, 0, 1).
        var grid = new Vector3[25];
        for (int i = 0; i < grid.Length; i++)
        {
            grid[i] = new Vector3(i % 5, 0f, i / 5);
        }
        noise.plane.AddComponent<MeshFilter>().mesh = new Mesh { vertices = grid };
        noise.offset = new Vector2(0f, 0.02f);

        GameObject bg = Make("BackgroundCamera");
        bg.AddComponent<Camera>();
        bg.AddComponent<SkyboxScript>();
        GameObject gridObj = Make("Grid", null, 0f, -1f, 0f);
        var gridScript = gridObj.AddComponent<GridScript>();
        gridScript.mat = new Material { name = "grid" };
        gridScript.matTwo = new Material { name = "roadGrid" };
        Make("Sun", null, 0f, 0f, 200f).AddComponent<SunScript>().grid = gridObj;
        Make("Mountains", null, 0f, 0f, 150f).AddComponent<MountainScript>().mat = new Material { name = "mountains" };
        Make("Road");
        Make("Music").AddComponent<AudioSource>();
        // Program finds the touchpad under this name, and the same touchpad is handed to the
        // craft's controller.
        var pad = Make("CNTouchpad").AddComponent<CNTouchpad>();
        Make("BulletPool");

        // Trees start at z 100 and ask for the next one as they pass the spawner; whatever gets
        // behind the player meets the boundary.
        Box(Make("TreeSpawner", null, 0f, 0f, 90f), 20f, 200f, 2f, true).gameObject.AddComponent<TreeSpawn>();
        // The boundary is tagged enemy in lower case, a tag separate from Enemy on the bots, so
        // Program's bot count leaves it out.
        Box(Make("Boundary", null, 0f, 0f, -15f), 60f, 200f, 4f).tag = "enemy";

        // Each template array holds a single prefab.
        man.players = new[] { PlayerPrefab(pad) };
        man.motherShips = new[] { MotherShipPrefab() };
        // Trees are tagged tree and cassettes Cassette. Program's listing looks for Cassette and
        // Obstacle, but not for trees.
        GameObject tree = Prefab("Tree", "tree");
        tree.AddComponent<TreeScript>();
        tree.AddComponent<Rigidbody>();
        Box(tree, 1f, 4f, 1f);
        man.tree = new[] { tree };
        GameObject obstacle = Prefab("Obstacle", "Obstacle");
        obstacle.AddComponent<Obstacles>();
        obstacle.AddComponent<Rigidbody>();
        Box(obstacle, 1.5f, 1.5f, 1.5f);
        man.obstacle = obstacle;
        man.obstacles = new[] { obstacle };
        man.cassette = Prefab("Cassette", "Cassette");
        man.cassette.AddComponent<TreeScript>();
        man.cassette.AddComponent<Rigidbody>();
        Box(man.cassette, 1f, 1f, 1f);

        man.playerSpawn = Make("PlayerSpawn", null, 0f, 5f, 0f);
        man.cassetteSpawn = Make("CassetteSpawn", null, 0f, 0f, 80f);
        man.playerExplosion = Make("PlayerExplosion");
        man.lines = Make("Lines");
        man.boostRate = new[] { 1f, 1.25f, 1.5f, 1.75f, 2f };
        man.mainFov = new[] { 60f, 64f, 68f, 72f, 76f };
        man.bgFov = new[] { 60f, 62f, 64f, 66f, 68f };
        man.zPos = new[] { 30f, 40f, 50f };
        man.yPos = new[] { 0f, 3f, 6f };
        man.xPos = 10f;
        // A pickup holds its boost level for littleBoostWait + boostLvl seconds; 3 s lets a player
        // who catches the cassettes reach top boost and take off.
        man.littleBoostWait = 3f;
        man.deathNoise = Clip("death");
        man.pickupNoise = Clip("pickup");
        man.hitNoise = Clip("hit");
    }

    static GameObject PlayerPrefab(CNTouchpad pad)
    {
        // The craft is tagged Player, the tag Program's Craft accessor uses to find the spawned
        // craft.
        GameObject player = Prefab("Craft", "Player");
        var controller = player.AddComponent<PlayerController>();
        // The controller receives the craft object itself and the scene's touchpad, whose axes the
        // touch command sets.
        controller.player = player;
        controller.pad = pad;
        // Turns are held to maxYaw and maxPitch (10 degrees); at this speed the craft still
        // crosses the road in about three seconds.
        controller.masterSpeed = 4f;
        controller.straight = Make("Straight", player);
        controller.smallBoost = Make("SmallBoost", player);
        controller.bigBoost = Make("BigBoost", player);
        controller.smallBoostNoise = Clip("boost");
        var guns = player.AddComponent<WeaponsManager>();
        // Barrel offsets are measured from the craft's position: one unit to each side and ahead,
        // and a third barrel below.
        guns.rightBarrel = Make("RightBarrel", player, 1f, 0f, 1f);
        guns.leftBarrel = Make("LeftBarrel", player, -1f, 0f, 1f);
        guns.underBarrel = Make("UnderBarrel", player, 0f, -0.5f, 1f);
        // There is one reticle, 10 units ahead. Program reads reticle[0] and prints it only while
        // it is active in the hierarchy.
        guns.reticle = new[] { Make("Reticle", player, 0f, 0f, 10f) };
        // A bullet at 60 units/s lasting 2 s and a missile at 40 units/s lasting 3 s each fly 120
        // units before BulletScript deactivates them.
        guns.bullet = new[] { Shot("Bullet", 60f, 2f) };
        guns.missile = Shot("Missile", 40f, 3f);
        guns.damages = new[] { 10f };
        guns.lasOne = Clip("laser");
        player.AddComponent<AudioSource>();
        // Tall enough to meet road-level objects wherever the craft rides.
        Box(player, 1.5f, 14f, 2f);
        player.AddComponent<Rigidbody>();
        return player;
    }

    static GameObject Shot(string name, float speed, float lifeTime)
    {
        // Shots are tagged Bullet, the tag Enemy.OnCollisionEnter checks to count a kill.
        GameObject shot = Prefab(name, "Bullet");
        var script = shot.AddComponent<BulletScript>();
        script.speed = speed;
        script.lifeTime = lifeTime;
        Box(shot, 0.5f, 0.5f, 1f);
        shot.AddComponent<Rigidbody>();
        return shot;
    }

    static GameObject MotherShipPrefab()
    {
        // The mothership is tagged MotherShip, so Program counts it and labels it with its shield
        // state.
        GameObject mom = Prefab("MotherShip", "MotherShip");
        var script = mom.AddComponent<MotherShip>();
        script.body = Make("Body", mom);
        script.shieldObj = Make("Shield", mom);
        // HitShield plays through GetComponent<AudioSource>, so the shield object needs its own
        // source next to the script.
        script.shieldObj.AddComponent<ShieldScript>().hitNoise = Clip("shieldHit");
        script.shieldObj.AddComponent<AudioSource>();
        script.shieldExplosion = Make("ShieldExplosion", mom);
        script.bigExpl = Make("BigExplosion", mom);
        // Bots appear 1 unit below and 2 behind the mothership's position.
        script.botSpawn = Make("BotSpawn", mom, 0f, -1f, -2f).transform;
        Make("Spline", mom).AddComponent<BezierSpline>();
        // Prefab makes the small explosion at the root, not under the mothership.
        script.smallExpl = Prefab("SmallExplosion");
        script.shieldExplosionNoise = Clip("shieldExplosion");
        script.smallExplNoise = Clip("smallExplosion");
        script.bigExplNoise = Clip("bigExplosion");
        script.spawnNoise = Clip("momSpawn");
        mom.AddComponent<AudioSource>();
        Box(mom, 8f, 4f, 4f);

        // Bots are tagged Enemy, the tag Program counts as bots and lists among the things ahead.
        GameObject bot = Prefab("Bot", "Enemy");
        bot.AddComponent<Enemy>();
        var walker = bot.AddComponent<SplineWalker>();
        walker.mode = SplineWalkerMode.Once;
        walker.duration = 5f;
        Box(bot, 2f, 2f, 2f);
        script.bots = new[] { bot };
        return mom;
    }
}
