/*
 * Fires pooled projectiles. Start creates inactive bullet and missile copies under a scene object
 * found by the name BulletPool, and firing reactivates a random inactive copy at a barrel's
 * position and rotation. Update adds frame time to delay and calls Shoot while shooting is set and
 * delay exceeds shotDelay; Shoot resets delay, which sets the rate of fire. StartShoot only sets
 * shooting when GunsOn has turned the gun state on, and GunsOn and GunsOff also show or hide the
 * reticles.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponsManager : MonoBehaviour
{
    public bool shooting = false;
    private enum GunState { on, off };
    /// <summary>
    /// The enum's default value is its first member, on, so StartShoot works before GunsOn or
    /// GunsOff has been called.
    /// </summary>
    GunState gState;

    public GameObject[] bullet;
    public float[] damages;
    public float damage;

    [SerializeField]
    private List<GameObject> bulletOne;
    private List<GameObject> bulletTwo;
    private BulletScript[] bulletScript;

    public int pooledBullets = 50;
    public GameObject missile;
    private List<GameObject> missiles;
    public int pooledMissiles = 10;
    private int spawnedMissiles;

    /// <summary>
    /// Holds 1 or -1 and flips after each bullet. A positive value fires from the right barrel, so
    /// shots alternate right, left, right.
    /// </summary>
    private int barrel = 1;

    public float shotDelay = 0.1f;
    private float delay;

    public GameObject rightBarrel;
    public GameObject leftBarrel;
    public GameObject underBarrel;

    private GameObject pool;

    public AudioClip lasOne;
    public AudioSource audio;

    public GameObject[] reticle;


    // Use this for initialization
    private void Start()
    {
        pool = GameObject.Find("BulletPool");
        spawnedMissiles = 0;
        audio = GetComponent<AudioSource>();
        FillPools();
        // Damage starts from the first entry, so damages needs at least one element.
        damage = damages[0];
    }

    // Update is called once per frame
    private void Update()
    {
        delay += Time.deltaTime;

        // With shotDelay 0.1 at 60 frames per second, delay grows by about 0.0167 each frame, so a
        // shot fires about every seventh frame.
        if (shooting && delay > shotDelay)
        {
            Shoot();
        }
    }

    private void ResizeArrays()
    {
        System.Array.Resize(ref bulletScript, pooledBullets);
    }

    private void ReticlesOn()
    {
        for(int i = 0; i < reticle.Length; i++)
        {
            reticle[i].SetActive(true);
        }
    }

    private void ReticlesOff()
    {
        for (int i = 0; i < reticle.Length; i++)
        {
            reticle[i].SetActive(false);
        }
    }

    private void FillPools()
    {
        bulletOne = new List<GameObject>();
        for (int i = 0; i < pooledBullets; i++)
        {
            GameObject go;
            // Only the first bullet prefab is pooled here; each copy starts inactive so that Shoot
            // can pick it.
            go = Instantiate(bullet[0]);
            go.SetActive(false);
            go.transform.SetParent(pool.transform);
            bulletOne.Add(go);
        }
        missiles = new List<GameObject>();
        for (int i = 0; i < pooledMissiles; i++)
        {
            missiles.Add(Instantiate(missile));
            missiles[i].SetActive(false);
            missiles[i].transform.SetParent(pool.transform);
        }
    }

    public void StartShoot()
    {
        if (gState == GunState.on)
        {
            shooting = true;
        }
        else
        {
            shooting = false;
        }
    }

    public void StopShoot()
    {
        shooting = false;
    }

    public void Shoot()
    {
        int z = 0;
        // Ints excludes the max, so indices run 0 to count-1. The loop keeps drawing
        // until it hits an inactive bullet.
        int x = RNG.Ints(0, pooledBullets);
        // z acts only as a loop flag; setting it to 2 ends the search once one bullet has fired.
        while (z < 1)
        {
            if (bulletOne[x].activeInHierarchy)
            {
                x = RNG.Ints(0, bulletOne.Count);
            }
            else
            {
                if (barrel > 0)
                {
                    bulletOne[x].transform.position = rightBarrel.transform.position;
                    bulletOne[x].transform.rotation = rightBarrel.transform.rotation;
                    bulletOne[x].SetActive(true);
                }
                else
                {
                    bulletOne[x].transform.position = leftBarrel.transform.position;
                    bulletOne[x].transform.rotation = leftBarrel.transform.rotation;
                    bulletOne[x].SetActive(true);
                }

                barrel *= -1;
                delay = 0;
                z = 2;
            }
        }
    }

    public void ShootMissile()
    {
        // spawnedMissiles only grows, so this manager fires at most as many missiles as the pool
        // holds, even after they deactivate.
        if (spawnedMissiles < missiles.Count)
        {
            int z = 0;
            int x = (int)RNG.Floats(0, missiles.Count);
            while (z < 1)
            {
                if (missiles[x].activeInHierarchy)
                {
                    x = (int)RNG.Floats(0, missiles.Count);
                }
                else
                {
                    missiles[x].transform.position = underBarrel.transform.position;
                    missiles[x].transform.rotation = underBarrel.transform.rotation;
                    missiles[x].SetActive(true);
                    spawnedMissiles++;
                    z = 2;
                }
            }
        }
    }

    public void GunsOn()
    {
        gState = GunState.on;
        ReticlesOn();
    }

    public void GunsOff()
    {
        gState = GunState.off;
        ReticlesOff();
    }
}
