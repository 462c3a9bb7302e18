/*
 * Drives the game scene through the Play helpers and checks what a run on the road does. It covers
 * touch steering and its inversion, objects spawned and recycled from pools, a full obstacle pool,
 * cassette pickups and their boost, one hurt per obstacle, and the moving background. Each test
 * calls Play.Drive or Play.Menu, which boot the scene afresh on a new prefs file, so no test leans
 * on another's state. Checks read the live scene, so frames must run through Engine.Run or a wait
 * before results show.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Xunit;

public class DrivingTests
{
    /// <summary>
    /// Returns how far the craft moves along x while a touch at horizontal h is held for one
    /// second, so the sign of the result gives the direction of the turn.
    /// </summary>
    static float Steer(float h)
    {
        float x = Play.Craft.transform.position.x;
        Play.Do($"touch {h} 0", "wait 1", "lift");
        return Play.Craft.transform.position.x - x;
    }

    [Fact]
    public void ThePadSteersTheCraftAndInvertFlipsIt()
    {
        Play.Drive();
        Assert.True(Steer(1f) > 0.1f);
        // Held on, the turn stops at maxYaw.
        Play.Do("touch 1 0", "wait 1");
        float maxYaw = Play.Craft.GetComponent<PlayerController>().maxYaw;
        // A forward vector whose z is at least cos(maxYaw) points no more than maxYaw degrees off
        // +z; with a maxYaw of 30 the bound is about 0.866, less the small tolerance.
        Assert.True(Play.Craft.transform.forward.z >= MathF.Cos(maxYaw * Mathf.Deg2Rad) - 1e-4f);
        // The held touch is let go and three seconds pass before the opposite steer is measured.
        Play.Do("lift", "wait 3");
        Assert.True(Steer(-1f) < -0.1f);

        // Menu boots a fresh scene, so man is a new Manager and the run above is gone.
        Manager man = Play.Menu();
        Play.Do("press Options", "wait 1", "press Invert", "press OptionsBack", "wait 1");
        Assert.True(man.GetInverted());
        // Set before the track starts, as Drive does, so that no obstacle cuts the run short.
        man.maxObsTimer = 1000f;
        Play.Do("press Track0", "wait 4");
        // With inversion on, the same right-hand touch now moves the craft toward -x.
        Assert.True(Steer(1f) < -0.1f);
    }

    [Fact]
    public void TheRoadRisesAndItsObjectsComeAndAreRecycled()
    {
        // busy leaves the scene's own obstacle and cassette timers in place, so both kinds spawn.
        Manager man = Play.Drive(busy: true);
        // The craft is kept out of harm so that the run goes on.
        Object.Destroy(Play.Craft.GetComponent<Collider>());
        Engine.Run(3f);
        Assert.True(man.RoadHeight() > -10f);
        GameObject[] trees = GameObject.FindGameObjectsWithTag("tree");
        // Trees spawn at exactly plus and minus treeWidth on x, and both sides must appear.
        Assert.Contains(trees, t => t.transform.position.x == -man.treeWidth);
        Assert.Contains(trees, t => t.transform.position.x == man.treeWidth);
        // The road's movement comes from objects travelling toward -z past the craft.
        Assert.All(trees, t => Assert.True(t.GetComponent<Rigidbody>().velocity.z < 0f));
        Assert.NotNull(GameObject.FindWithTag("Cassette"));
        Assert.NotNull(GameObject.FindWithTag("Obstacle"));

        // A minute on the road doesn't use up the pools.
        Engine.Run(60f);
        // With no collider the craft takes no hits, so health stays at its full 3.
        Assert.Equal(3, man.GetHealth());
        // Fewer active than the pool holds means objects went back to their pools instead of using
        // them all up.
        Assert.True(GameObject.FindGameObjectsWithTag("tree").Length < man.treePoolSize);
        Assert.True(GameObject.FindGameObjectsWithTag("Obstacle").Length < man.tapePoolSize);
    }

    [Fact]
    public void AFullObstaclePoolSpawnsNoneAndTheRunGoesOn()
    {
        Manager man = Play.Drive(busy: true);
        Object.Destroy(Play.Craft.GetComponent<Collider>());
        // A timer this small asks for an obstacle nearly every frame, so the pool fills and later
        // spawns find none free.
        man.maxObsTimer = 0.001f;
        float start = Time.time;
        // RunWithin fails if 3 s of game time takes longer than 30 s of real time, so a spawn that
        // waits forever for a free obstacle is caught.
        Assert.True(Play.RunWithin(3f));
        Assert.Equal(man.tapePoolSize, GameObject.FindGameObjectsWithTag("Obstacle").Length);
        Assert.True(Time.time >= start + 3f);
    }

    [Fact]
    public void CassettesHealScoreAndStackBoostThatUnwinds()
    {
        Manager man = Play.Drive();
        Camera cam = man.GetComponent<Camera>();
        // Health drops from 3 to 2 first so that the cassette's heal can be seen.
        man.DamagePlayer();
        GameObject cassette = Play.Hit(Play.Next("Cassette"));
        // A pickup deactivates the cassette; Hit makes it active again for the second pickup.
        Assert.False(cassette.activeSelf);
        Assert.Equal(3, man.GetHealth());
        Assert.Equal(2, man.GetScore());
        Assert.Equal(1, man.boostLvl);
        Play.Hit(cassette);
        // Health stays at 3 on a second heal, while score and boost keep adding 2 and 1 per
        // pickup.
        Assert.Equal(3, man.GetHealth());
        Assert.Equal(4, man.GetScore());
        Assert.Equal(2, man.boostLvl);

        Engine.Run(2f);
        Assert.True(man.speed > man.boostRate[0] && cam.fieldOfView > man.mainFov[0]);
        // With the scene's littleBoostWait of 3 s the second pickup holds for 3 + 2 s, the first
        // for 3 + 1 s after its own pickup.
        Engine.Run(3.5f);
        // 2 + 3.5 = 5.5 s have passed since the second pickup, past its 5 s hold.
        Assert.Equal(0, man.boostLvl);
        Engine.Run(8f);
        Assert.True(man.speed < man.boostRate[1]);
    }

    [Fact]
    public void AnObstacleHurtsOnce()
    {
        Manager man = Play.Drive();
        man.maxObsTimer = 1.5f;
        GameObject obstacle = Play.Hit(Play.Next("Obstacle"));
        Assert.Equal(2, man.GetHealth());
        // The obstacle is moved 20 units away for a frame and then back onto the craft, a second
        // contact that must not cost more health.
        obstacle.transform.position += new Vector3(0f, 0f, 20f);
        Engine.Run(0.1f);
        obstacle.transform.position = Play.Craft.transform.position;
        Engine.Run(0.1f);
        Assert.Equal(2, man.GetHealth());
    }

    [Fact]
    public void TheBackgroundMovesWhileTheRunGoesOn()
    {
        Play.Drive();
        Material grid = GameObject.Find("Grid").GetComponent<GridScript>().mat;
        Material mountains = GameObject.Find("Mountains").GetComponent<MountainScript>().mat;
        Mesh terrain = GameObject.Find("Terrain").GetComponent<MeshFilter>().mesh;
        Transform sun = GameObject.Find("Sun").transform;
        Vector2 gridAt = grid.GetTextureOffset("_MainTex"), mountainsAt = mountains.GetTextureOffset("_MainTex");
        Vector3[] heights = terrain.vertices;
        float sunAt = sun.position.y;

        Engine.Run(0.5f);
        Assert.NotEqual(gridAt.y, grid.GetTextureOffset("_MainTex").y);
        Assert.NotEqual(mountainsAt.x, mountains.GetTextureOffset("_MainTex").x);
        // Vertex 7 is sampled to show the terrain mesh changes while running; all heights stay
        // within ±1.5.
        Assert.NotEqual(heights[7].y, terrain.vertices[7].y);
        Assert.All(terrain.vertices, v => Assert.InRange(v.y, -1.5f, 1.5f));
        Assert.True(sun.position.y > sunAt);
    }
}
