/*
 * Runs a mothership that spawns pooled bots along a freshly built spline, counts their kills and
 * takes damage once its shield drops. Initialize fills the bot and explosion pools once, and
 * WakeUp re-arms the ship on each activation. Update starts Spawning when tOne passes a random
 * wait, provided the shield is on and no wave is out. Bots report back through BotOff and
 * BotKilled, which re-arm spawning or, once every slot has been killed, drop the shield so
 * collisions cost health until MomDeath.
 */
using System.Collections;
using UnityEngine;

public class MotherShip : MonoBehaviour
{
	private GameObject		cam;
	private Manager			manager;
	[SerializeField]
	private GameObject		player;
	private WeaponsManager	weaponsManager;
	private VehicleState	vState;

	public GameObject		body;

	[SerializeField]
	private Shield			shield;
	public GameObject		shieldObj;
	private ShieldScript	shieldScript;
	private Collider		shieldCol;
	public GameObject		shieldExplosion;
	public AudioClip		shieldExplosionNoise;
	private float			tOne = 0.0f;
	private float			tMax;

	[Header("Bot Stuff")]
	public GameObject[]		bots;
	private Enemy[]			enemyScript;
	public Transform		botSpawn;
	private GameObject		spawn;
	public int				botPoolSize =  8;
	/// <summary>
	/// One flag per pool slot, set the first time that bot is killed.
	/// </summary>
	public bool[]			killed;

	private int				botNum;
	public float			botWait = 0.5f;
	public float			maxSpawnWait = 3.0f;
	/// <summary>
	/// True while a wave is out, which keeps Update from starting another Spawning.
	/// </summary>
	[SerializeField]
	private bool			spawned = false;
	/// <summary>
	/// Bots activated by Spawning and not yet reported back through BotOff.
	/// </summary>
	private int				spawnedBots;
	private SpawningE		spawnE;

	private float			spawnWait = 2.0f;

	public  System.Collections.Generic.List<GameObject>	botList;
	private float			health = 100.0f;

	public int				explPoolSize = 25;
	public System.Collections.Generic.List<GameObject>	smallExplList;
	public GameObject		smallExpl;
	public AudioClip		smallExplNoise;
	public GameObject		bigExpl;
	public AudioClip		bigExplNoise;
	private bool			exploding = false;

	private BezierSpline 				splines;
	private SplineWalker[]				walkers;
	private AudioSource					audio;
	public AudioClip					spawnNoise;

	enum							Shield
	{
		on,
		off
	};

	enum							SpawningE
	{
		yes,
		no
	};

	public void						Initialize()
	{
		BotCount();
		FindStuff();
		// Must come before FillPool, which writes walkers[i] and enemyScript[i] for every slot.
		ResizeArrays();
		FillPool();
		ShieldOn();
	}

	public void						WakeUp(VehicleState s)
	{
		vState = s;
		health = 100.0f;
		ShieldOn();
		BotCount();
		KillReset();
		SpawnOn();
		// SpawnOn has just zeroed tOne, so this random value gives the first wave a head start
		// against spawnWait.
		tOne = RNG.Floats(1.5f, maxSpawnWait);
		body.SetActive(true);
		bigExpl.SetActive(false);
		exploding = false;
		spawned = false;
		if(vState == VehicleState.flying)
			audio.PlayOneShot(spawnNoise);
	}

	void						Update()
	{
		if(spawnE == SpawningE.yes)
			tOne += Time.deltaTime;
		// With spawning off, tOne stops growing, so no new wave starts.
		if(spawned == false && tOne >= spawnWait && (shield == Shield.on))
		{
			spawnWait = RNG.Floats(1.0f, maxSpawnWait);
			StartCoroutine("Spawning");
			tOne = 0.0f;
		}
	}

	private void					BotCount()
	{
		botNum = botPoolSize;
	}

	private void					FindStuff()
	{
		cam = GameObject.Find("Main Camera");
		manager = cam.GetComponent<Manager>();
		splines = transform.GetComponentInChildren<BezierSpline>();
		shieldScript = shieldObj.GetComponentInChildren<ShieldScript>();
		audio = gameObject.GetComponent<AudioSource>();
	}

	private void					FillPool()
	{
		botList = new System.Collections.Generic.List<GameObject>();
		for(int i = 0; i < botPoolSize; i++)
		{
			GameObject creation = Instantiate(bots[0]);
			walkers[i] = creation.transform.GetComponent<SplineWalker>();
			enemyScript[i] = creation.transform.GetComponent<Enemy>();
			enemyScript[i].Initialize();
			walkers[i].spline = splines;
			creation.SetActive(false);
			creation.transform.SetParent(transform);
			botList.Add(creation);
		}
		smallExplList = new System.Collections.Generic.List<GameObject>();
		for(int i = 0; i < explPoolSize; i++)
		{
			GameObject creation = Instantiate(smallExpl);
			creation.SetActive(false);
			creation.transform.SetParent(transform);
			smallExplList.Add(creation);
		}
	}

	private void					ResizeArrays()
	{
		System.Array.Resize(ref killed, botPoolSize);
		System.Array.Resize(ref walkers, botPoolSize);
		System.Array.Resize(ref enemyScript, botPoolSize);
	}

	private IEnumerator				Spawning()
	{
		// Set first so Update cannot start a second wave while this one waits between bots.
		spawned = true;
		Vector3 pos = transform.position;
		if(manager.vState == VehicleState.transition)
			splines.NewDriveCurve(pos);
		else if(manager.vState == VehicleState.flying)
			splines.NewCurve(pos);
			
		for(int i = 0; i < botNum; i++)
		{
			yield return new WaitForSeconds(0.2f);
			// With every pooled bot already in play, this one is skipped.
			if(botList.TrueForAll(b => b.activeInHierarchy))
				continue;
			// Draws random slots until an inactive one turns up; the check above guarantees one
			// exists, and setting j to 2 ends the search.
			for(int j = 0, r = RNG.Ints(0, botList.Count); j < 1;)
			{
				if(botList[r].activeInHierarchy == false)
				{
					// The walker is reset and pointed at the new curve before SetActive, so the
					// bot starts at progress 0.
					walkers[r].spline = splines;
					walkers[r].num = r;
					walkers[r].duration = 5.0f;
					walkers[r].ResetProgress();
					walkers[r].on = true;
					botList[r].transform.position = botSpawn.transform.position;
					botList[r].transform.rotation = botSpawn.transform.rotation;
					botList[r].SetActive(true);
					enemyScript[r].WakeUp(this, r);
					enemyScript[r].FixTarget(player);
					if(manager.vState == VehicleState.transition)
						enemyScript[r].Chase();
					else if(manager.vState == VehicleState.flying)
						enemyScript[r].Kill();
					spawnedBots += 1;
					j = 2;
				}
				else r = RNG.Ints(0, botList.Count);
			}
		}
		StopCoroutine("Spawning");
	}

	public void						BotOff()
	{
		// When the count reaches zero, a transition ends the ship's run. Otherwise the timer
		// restarts and spawned is cleared so the next wave can begin.
		spawnedBots -= 1;
		if(spawnedBots <= 0)
		{
			if(manager.vState == VehicleState.transition)
			{
				ReturnToPool();
				manager.DeadMom();
			}
			else{
				spawnedBots = 0;
				tOne = 0.0f;
				SpawnOn();
				spawned = false;
			}
		}
		else spawned = true;
	}

	public void						BotKilled(int index)
	{
		BotOff();
		manager.NewShake(0.2f, 0.05f);
		// A slot already marked skips BotCheck on repeat kills of the same bot.
		if(killed[index] == false)
		{
			killed[index] = true;
			BotCheck();
		}
		else return ;
	}

	private void					BotCheck()
	{
		// Ends true only when every flag is true, since the first false breaks out. An empty array
		// leaves it false, and the shield stays on.
		bool status = false;
		for(int i = 0; i < killed.Length; i++)
		{
			if(killed[i] == true)
				status = true;
			else
			{
				status = false;
				i = 1000;
				break;
			}
		}
		if(status == true)
			ShieldOff();
		else return ;
	}

	private void					KillReset()
	{
		for(int i = 0; i < killed.Length; i++)
			killed[i] = false;
		spawned = false;
	}

	public void						ShieldOn()
	{
		shield = Shield.on;
		shieldExplosion.SetActive(false);
		shieldObj.SetActive(true);
	}

	public void						ShieldOff()
	{
		shield = Shield.off;
		shieldExplosion.SetActive(true);
		shieldObj.SetActive(false);
		SpawnOff();
	}

	public void						SpawnOn()
	{
		spawnE = SpawningE.yes;
		tOne = 0.0f;
	}

	public void						SpawnOff()
	{
		spawnE = SpawningE.no;
	}

	private void					OnCollisionEnter(Collision col)
	{
		// The colliding object is deactivated even while the ship is exploding.
		col.gameObject.SetActive(false);
		if(exploding == false)
		{
			if(shield == Shield.on)
				shieldScript.HitShield();
			else if(shield == Shield.off)
			{
				// weaponsManager is set only by SetPlayer, which has to run before hits reach this
				// branch.
				health -= weaponsManager.damage;
				if(health > 0.0f)
					SmallExplosion(col.transform);
				else if(health <= 0.0f)
				{
					MomDeath();
					// Stops later hits from calling MomDeath again during the death delay.
					exploding = true;
				}
			}
		}
	}

	private void					SmallExplosion(Transform t)
	{
		// With every pooled explosion already in play, none is shown this time.
		if(smallExplList.TrueForAll(e => e.activeInHierarchy))
			return;
		int r = RNG.Ints(0, smallExplList.Count);
		// Same random pick as Spawning; the check above ensures an inactive explosion exists.
		for(int i = 0; i < 1;)
		{
			if(smallExplList[r].activeInHierarchy == false)
			{
				smallExplList[r].SetActive(false);
				smallExplList[r].transform.position = t.position;
				smallExplList[r].SetActive(true);
				audio.PlayOneShot(smallExplNoise);
				i = 2;
			}
			else r = RNG.Ints(0, smallExplList.Count);
		}
	}

	private void					MomDeath()
	{
		SpawnOff();
		body.SetActive(false);
		bigExpl.transform.position = transform.position;
		bigExpl.SetActive(true);
		audio.PlayOneShot(bigExplNoise);
		manager.NewShake(0.15f, 0.0f);
		StartCoroutine("DeathWait");
	}

	private IEnumerator				DeathWait()
	{
		// Lets the big explosion play before the ship is reported dead and switched off.
		yield return new WaitForSeconds(3.0f);
		tOne = 0.0f;
		manager.DeadMom();
		ReturnToPool();
	}

	public void						SetPlayer(GameObject p)
	{
		player = p;
		weaponsManager = player.GetComponent<WeaponsManager>();
	}

	public GameObject				ReturnPlayer()
	{
		return player;
	}

	public Transform				ReturnPlayerTransform()
	{
		return player.transform;
	}

	public void						BotHitPlayer()
	{
		manager.DamagePlayer();
	}

	public void						ReturnToPool()
	{
		SpawnOff();
		ShieldOn();
		// Walks the first botList.Count entries of enemyScript, which line up with the pool built
		// in FillPool.
		for(int i = botList.Count - 1; i > -1; --i)
			enemyScript[i].ReturnToPool();
		gameObject.SetActive(false);
	}
}
