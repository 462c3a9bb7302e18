/*
 * Runs a Unity arcade game loop that switches the player between driving and flying phases,
 * spawning pooled trees, cassettes, obstacles and motherships and tracking score, health and saved
 * settings. Start loads saved data, fills the object pools and caches scene objects, and BeginGame
 * then starts a run and spawns the player after a delay. Each frame, Update uses the game state
 * and vehicle state to run spawn timers and to ease speed, camera field of view and road height.
 * Reaching the top boost level through pickups switches to flying. Shooting down one wave of
 * motherships per level number switches back to driving, and running out of health ends the run
 * and saves scores and the wallet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;


public class Manager : MonoBehaviour {

	/// <summary>
	/// Starts true so DamagePlayer cannot trigger a death before PlayerSpawnWait has spawned the
	/// player and cleared it, and is set again on death so PlayerDeath starts only once.
	/// </summary>
	[Header("Gameplay Parameters")]
	bool killed = true;
	public bool playing;
	public float turboAmount = 5f;
	public VehicleState vState;
	GameState gState;
	bool paused;

	[Header("Mothership Variables")]
	public GameObject[] motherShips;
	MotherShip[] motherScripts;
	/// <summary>
	/// Number of motherships still alive in the current wave; Update spawns a new wave only once
	/// this drops to zero or below.
	/// </summary>
	float momNum;
	public int maxMothers = 5;
	/// <summary>
	/// Current level; it sets the wave size and how many kills end a flying phase, and StartDriving
	/// raises it by one up to maxMothers.
	/// </summary>
	[SerializeField]
	float lvlNum;
	public int pooledMoms = 10;
	public int enemiesPerMom = 8;
	List<GameObject> mothers;

	[Header("Mothership Spawn Variables")]
	public float[] zPos;
	public float[] yPos;
	public float xPos;
	Vector3 momPos;
	public float maxMomSpawnTime = 3f;
	float spawnTime;
	float momTimer;

	[Header("Enemy Variables")]
	public GameObject[] enemies;
	int pooledEnemies;
	List<GameObject> bots;

	[Header("Camera Variables")]
	Transform topDown;
	public int cameraPos;
	bool cameraChanging;
	Camera mainCam;
	Camera bgCam;
	/// <summary>
	/// Indexed by boostLvl like bgFov and boostRate, so each of these arrays needs at least
	/// maxBoost + 1 entries.
	/// </summary>
	public float[] mainFov;
	public float[] bgFov;

	[Header("Player Variables")]
	GameObject player;
	PlayerController movement;
	WeaponsManager guns;
	public GameObject[] players;
	List<GameObject> plyrs;
	public GameObject playerExplosion;
	public float playerDeathWait = 1f;
	public int pooledPlayers = 3;
	public float playerSpawnTime = 2f;
	public GameObject playerSpawn;

	[Header("Player Health Variables")]
	public float health = 100f;

	[Header("World Variables")]
	SunScript sunScript;
	MeshNoise gridNoise;
	GridScript gridScript;
	MountainScript mountainScript;
	LogoScript logoScript;
	float standardSpeed;
	CameraShake camShake;
	float shakeIntensity;
	float shakeTime;
	CameraFollow2D camFollow;
	AnalogGlitch glitch;

	[Header("Driving Variables")]
	public bool invertedControls;
	public GameObject[] tree;
	public GameObject obstacle;
	public GameObject[] obstacles;
	public GameObject cassette;
	public float speed = 1f;
	public float accel = 0.01f;
	public float maxSpeed = 30f;
	GameObject road;
	Vector3 cassPos;
	public GameObject cassetteSpawn;
	public GameObject obsSpawn;
	Vector3 obsPos;
	Vector3 roadPos;
	/// <summary>
	/// The z of 100 is fixed here; SpawnTree only changes x.
	/// </summary>
	Vector3 treePos = new Vector3 (0f, 0f, 100f);
	/// <summary>
	/// Flips on every placed tree so trees alternate between the +treeWidth and -treeWidth sides of
	/// the road.
	/// </summary>
	bool treeLR;
	public float treeWidth = 4.5f;
	public float roadSpeed = 0.1f;
	public float powerUpSpeed = 0.15f;
	public float turboMultiplier = 1.5f;
	List<GameObject> trees;
	List<GameObject> tapes;
	List<GameObject> obs;
	public int treePoolSize = 20;
	public int tapePoolSize = 20;
	float powerSpawnTime = 1f;
	public float maxPowerTimer = 1.5f;
	public float minPowerTimer = 1f;
	float powerTimer;
	public float minRoadHeight = -60f;
	public float drivingHeight = 1f;
	public float roadMoveSpeed = 0.9f;
	bool inverted;

	[Header("Driving Boosts and Variables")]
	public float littleBoostWait = 1f;
	public int boostLvl;
	/// <summary>
	/// Highest boost level; collecting a pickup while already at this level starts flying.
	/// </summary>
	int maxBoost = 4;
	public float[] boostRate;

	[Header("Obstacle Behavior")]
	public float maxObsTimer = 2f;
	/// <summary>
	/// Holds the inspector's starting obstacle interval, because maxObsTimer shrinks during a run
	/// and PlayerDeath restores it from here.
	/// </summary>
	float startObsTimer = 2f;
	public float obsTimeDecay = 0.99f;
	float obsTimer;

	AudioSource music;
	public AudioClip deathNoise;
	public AudioClip pickupNoise;
	public AudioClip hitNoise;

	UIManager ui;
	/// <summary>
	/// Motherships destroyed during the current flying phase; compared with lvlNum in DeadMom.
	/// </summary>
	int deadMoms;
	int score;
	int highScore;
	/// <summary>
	/// Ten best scores in descending order, kept sorted by InsertHighScore.
	/// </summary>
	int[] highScores = new int[10];
	int wallet;
	bool enhanced;

	public GameObject lines;
	BloomOptimized bloom;
	VignetteAndChromaticAberration vig;
	ColorCorrectionCurves colorCurves;
	ContrastStretch contrast;






	/// <summary>
	/// Pending waits started here are cancelled when StartFlying calls StopAllCoroutines, so levels
	/// gained while driving do not wind down during flight.
	/// </summary>
	private IEnumerator LittleBoost () {
	
		if (boostLvl >= maxBoost) {
			boostLvl = maxBoost;
			StartFlying ();
		} else {
			boostLvl += 1;
			glitch.JuiceUp ();
		}
		// The wait is littleBoostWait + boostLvl, so with a 1s base and boostLvl 3 a pickup holds
		// its level for 4s before dropping one.
		yield return new WaitForSeconds (littleBoostWait + boostLvl);
		boostLvl -= 1;
		if (boostLvl <= 0) {
			boostLvl = 0;
		}

		glitch.JuiceDown ();

		StopCoroutine (LittleBoost ());
	}

	/// <summary>
	/// Resetting deadMoms and momTimer starts the flying phase's kill count and wave timer from
	/// zero.
	/// </summary>
	void StartFlying () {
		StopAllCoroutines ();
		movement.FlyState ();
		guns.GunsOn ();
		vState = VehicleState.flying;
		deadMoms = 0;

		momTimer = 0;
	}

	/// <summary>
	/// lvlNum rises at the start of each driving phase, so the next flying wave is one mothership
	/// larger, up to maxMothers.
	/// </summary>
	void StartDriving () {
		lvlNum += 1;
		if (lvlNum >= maxMothers) {
			lvlNum = maxMothers;
		}

		movement.DriveState ();
		guns.GunsOff ();
		vState = VehicleState.driving;
		boostLvl = 0;
		SpawnTree ();

		obsTimer = 0;
	}

	// Use this for initialization
	void Start () {
		// The order matters: SaveDataCheck must run before OptionSetup reads enhanced and
		// inverted, ResizeArrays must run before FillPools writes into motherScripts, and
		// FindStuff must run before ui is used.
		Advertisement.Initialize ("YOUR_GAME_ID");
		SaveDataCheck ();
		startObsTimer = maxObsTimer;
		gState = GameState.menu;
		playing = false;
		ResizeArrays ();
		FillPools ();
		InitializeStuff ();
		FindStuff ();

		ui.OptionSetup (enhanced, inverted);

		spawnTime = RNG.Floats (1f, maxMomSpawnTime);
		SpawnTree ();
	}
	
	// Update is called once per frame
	void Update () {
		
		// roadPos is refreshed from the road every frame so RoadChange eases from the road's
		// current height.
		roadPos = road.transform.position;
		if (gState == GameState.playing) {
			roadPos = road.transform.position;
			if (vState == VehicleState.flying) {
				momTimer += Time.deltaTime;
				// When the timer passes spawnTime, a new random interval is drawn but momTimer is
				// not reset, so the check is retried every frame until the wave is gone.
				if (momTimer >= spawnTime) {
					if (momNum <= 0) {
						SpawnMoms ();
					}
					spawnTime = RNG.Floats (1f, maxMomSpawnTime);
				}
				RoadChange (minRoadHeight);
			}
			if (vState == VehicleState.driving) {
				powerTimer += Time.deltaTime;
				if (powerTimer >= powerSpawnTime) {
					SpawnCassette ();
					powerSpawnTime = RNG.Floats (minPowerTimer, maxPowerTimer);
					powerTimer = 0f;
				}

				if (boostLvl >= maxBoost) {
					boostLvl = maxBoost;
				}

				// Lerp with Time.deltaTime closes a fraction of the gap each frame; at 60 fps that
				// is about 1.7%, so speed approaches boostRate[boostLvl] gradually.
				speed = Mathf.Lerp (speed, boostRate [boostLvl], Time.deltaTime);

				FovChange ();
				RoadChange (drivingHeight);

				obsTimer += Time.deltaTime;
				// BeginGame sets obsTimer to startObsTimer, so the first obstacle of a run spawns
				// on the first driving frame.
				if (obsTimer >= maxObsTimer) {
					SpawnObstacle ();
					// Each spawn shortens the interval; with 2 and 0.99 it becomes 1.98, then
					// about 1.96, and about 1.81 after ten spawns.
					maxObsTimer = maxObsTimer * obsTimeDecay;
					obsTimer = 0f;
				}
				

			}
		} else {	
			// Outside play, including pause and the menu, the road sinks toward minRoadHeight.
			RoadChange (minRoadHeight);
		}
	}

	/// <summary>
	/// Eases both cameras toward the field of view stored for the current boost level.
	/// </summary>
	void FovChange () {

		mainCam.fieldOfView = Mathf.Lerp (mainCam.fieldOfView, mainFov [boostLvl], Time.deltaTime);

		bgCam.fieldOfView = Mathf.Lerp (bgCam.fieldOfView, bgFov [boostLvl], Time.deltaTime);
	}

	/// <summary>
	/// Scaling Time.deltaTime by roadMoveSpeed sets how fast the road rises to driving height or
	/// sinks while flying.
	/// </summary>
	void RoadChange (float height) {
		roadPos.y = Mathf.Lerp (roadPos.y, height, Time.deltaTime * roadMoveSpeed);
		road.transform.position = roadPos;
	}

	public float RoadHeight () {
		return road.transform.position.y;
	}

	public void QuitGame () {
		Application.Quit ();
	}

	void ResizeArrays () {
		Array.Resize (ref motherScripts, pooledMoms);
	}

	/// <summary>
	/// Each pool is filled with inactive instances picked at random from its prefab array; the
	/// spawn methods later activate free ones.
	/// </summary>
	void FillPools () {
		pooledEnemies = pooledMoms * enemiesPerMom;


		plyrs = new List<GameObject> ();
		for (int i = 0, j = players.Length + 1; i < j; i++) {
			int randy = RNG.Ints (0, players.Length);
			GameObject obj = Instantiate (players [randy]);
			obj.SetActive (false);
			plyrs.Add (obj);
		}

		trees = new List<GameObject> ();
		for (int i = 0; i < treePoolSize; i++) {
			int randy = RNG.Ints (0, tree.Length);

			GameObject obj = Instantiate (tree [randy]);
			obj.SetActive (false);
			trees.Add (obj);
		}

		tapes = new List<GameObject> ();
		for (int i = 0; i < tapePoolSize; i++) {
			
			GameObject obj = Instantiate (cassette);
			obj.SetActive (false);
			tapes.Add (obj);
		}

		mothers = new List<GameObject> ();
		for (int i = 0; i < pooledMoms; i++) {
			int randy = RNG.Ints (0, motherShips.Length);
			GameObject obj = Instantiate (motherShips [randy]);
			// motherScripts[i] keeps the same index as mothers[i], and SpawnMoms and ResetWorld
			// rely on that pairing.
			motherScripts [i] = obj.GetComponent<MotherShip> ();
			motherScripts [i].Initialize ();
			obj.SetActive (false);
			mothers.Add (obj);
		}

		obs = new List<GameObject> ();
		for (int i = 0; i < tapePoolSize; i++) {
			int randy = RNG.Ints (0, obstacles.Length);
			GameObject obj = Instantiate (obstacles [randy]);
			obj.SetActive (false);
			obs.Add (obj);
		}

	}

	void FindStuff () {
		sunScript = GameObject.Find ("Sun").GetComponent<SunScript> ();
		gridScript = GameObject.Find ("Grid").GetComponent<GridScript> ();
		mountainScript = GameObject.Find ("Mountains").GetComponent<MountainScript> ();
		logoScript = GameObject.Find ("LogoRotator").GetComponent<LogoScript> ();
		ui = GameObject.Find ("LogoRotator").GetComponent<UIManager> ();
		gridNoise = gameObject.GetComponent<MeshNoise> ();
		camShake = gameObject.GetComponent<CameraShake> ();
		camFollow = gameObject.GetComponent<CameraFollow2D> ();
		// The camera shake's starting shakeAmount is kept as the fallback duration for NewShake.
		shakeIntensity = camShake.shakeAmount;
		mainCam = gameObject.GetComponent<Camera> ();
		bgCam = GameObject.Find ("BackgroundCamera").gameObject.GetComponent<Camera> ();
		road = GameObject.Find ("Road");
		glitch = gameObject.GetComponent<AnalogGlitch> ();
		music = GameObject.Find ("Music").GetComponent<AudioSource> ();
		bloom = gameObject.GetComponent <BloomOptimized> ();
		vig = gameObject.GetComponent <VignetteAndChromaticAberration> ();
		contrast = gameObject.GetComponent <ContrastStretch> ();
	}

	void InitializeStuff () {
		momPos = new Vector3 (0f, 0f, 0f);
		cassPos = new Vector3 (0f, 0f, 0f);
		// cassPos takes its y and z from the spawn marker once; SpawnCassette later changes only
		// x.
		cassPos += cassetteSpawn.transform.position;
		playerExplosion.SetActive (false);
	}


	/// <summary>
	/// Resets the run's counters and starts the scenery; the player appears only after
	/// PlayerSpawnWait finishes.
	/// </summary>
	public void BeginGame () {
		score = 0;
		sunScript.SunRise ();
		gridNoise.CauseNoise ();
		gridScript.Move ();
		mountainScript.Move ();
		logoScript.Playing ();
		spawnTime = 5f;
		obsTimer = startObsTimer;
		momTimer = 0f;
		lvlNum = 1;
		momNum = 0;
		// Health for a run is 3 here, matching the cap in PowerUp, regardless of the field's
		// default.
		health = 3;
		playing = true;
		playerExplosion.SetActive (false);
		vState = VehicleState.driving;
		gState = GameState.playing;
		ui.ScoreUpdate (score);
		ui.ResetTimer ();
		Time.timeScale = 1f;
		StartCoroutine	(PlayerSpawnWait ());
	}

	/// <summary>
	/// Toggles pause and returns the new state; a timeScale of 0 freezes Time.deltaTime, so
	/// Update's timers and scaled WaitForSeconds waits hold.
	/// </summary>
	public bool PauseGame () {
		if (paused) {
			gState = GameState.playing;
			Time.timeScale = 1f;
			paused = false;
		} else {
			gState = GameState.paused;
			Time.timeScale = 0f;
			paused = true;
		}

		return paused;
	}

	IEnumerator PlayerSpawnWait () {

		yield return new WaitForSeconds (playerSpawnTime);
		SpawnPlayer ();
		killed = false;

		Analytics.CustomEvent ("startgame", new Dictionary<string, object> {
			{ "songChoice", ui.GetLastSong () },
			{ "walletAmount", wallet }
		}); 
		StopCoroutine (PlayerSpawnWait ());
	}

	/// <summary>
	/// The wave size is lvlNum capped at maxMothers, for example 3 motherships on level 3; random
	/// pool slots are tried until that many inactive ones have been placed.
	/// </summary>
	void SpawnMoms () {
		momNum = lvlNum;
		if (momNum > maxMothers) {
			momNum = maxMothers;
		}
		float i = 0;
		int j = RNG.Ints (0, mothers.Count);
		while (i < momNum) {
			if (!mothers[j].activeInHierarchy) {
				
				
				momPos.x = RNG.Floats (-(xPos), (xPos));
				momPos.y = yPos [RNG.Ints (0, yPos.Length)];
				// The extra 20 pushes spawn depths beyond the configured zPos values.
				momPos.z = zPos [RNG.Ints (0, zPos.Length)] + 20;
				mothers [j].transform.position = momPos;
				mothers [j].SetActive (true);

				motherScripts [j].SetPlayer (player);
				motherScripts [j].WakeUp (vState);
				i += 1;
			} else {
				j = RNG.Ints (0, mothers.Count);
			}
		}
	}

	/// <summary>
	/// The previous player object is destroyed and a fresh copy of the first pooled player is
	/// placed at playerSpawn in driving mode; the loop body runs once because i is set to 2.
	/// </summary>
	void SpawnPlayer () {
		Destroy (player);
		float i = 0f;
		while (i < 1f) {
			GameObject obj = Instantiate (plyrs [0]);
			player = obj;
			player.transform.position = playerSpawn.transform.position;
			player.transform.rotation = playerSpawn.transform.rotation;
			PlayerScripts ();
			movement.DriveState ();
			movement.ResetPosition (true);
			guns.GunsOff ();
			camFollow.FindPlayer (player.transform);
			i = 2;
		}
		ui.UpdateHealth ();
	}

	void FindPlayer () {
		player = GameObject.FindWithTag ("Player");
		movement = player.GetComponent <PlayerController> ();
		guns = player.GetComponent <WeaponsManager> ();
		
	}

	void PlayerScripts () {
		movement = player.GetComponent <PlayerController> ();
		guns = player.GetComponent <WeaponsManager> ();
	}



	/// <summary>
	/// The tape spawns at a random x in the -5..5 range, and the cassetteSpawn marker is also moved
	/// there.
	/// </summary>
	void SpawnCassette () {
		cassPos.x = RNG.Floats (-5f, 5f);
		cassetteSpawn.transform.position = cassPos;


		// Retries random slots until a free tape is found; if all tapes are active this spins
		// forever. The same holds for SpawnTree.
		int j = RNG.Ints (0, tapes.Count);
		float i = 0;
		while (i < 1) {
			if (!tapes[j].activeInHierarchy) {
				tapes [j].transform.position = cassPos;
				tapes [j].SetActive (true);
				i = 2;
			} else {
				j = RNG.Ints (0, tapes.Count);
			}
		}
	}

	void SpawnObstacle () {
		// With every pooled obstacle already in play, none is spawned this time.
		if (obs.TrueForAll (o => o.activeInHierarchy)) {
			return;
		}

		int j = RNG.Ints (0, obs.Count);
		float i = 0;
		while (i < 1) {
			if (!obs[j].activeInHierarchy) {
				// Obstacles use the cassette spawn marker's y and z, so they share the tapes' lane
				// depth but get their own random x.
				Vector3 newPos = cassetteSpawn.transform.position;

				
				newPos.x = RNG.Floats (-5f, 5f);

				
				obs[j].transform.position = newPos;
				obs[j].SetActive (true);
				i = 2;
			} else {
				j = RNG.Ints (0, obs.Count);
			}
		}
	}

	/// <summary>
	/// Called from outside; new trees are placed only while driving, so the tree cycle stops during
	/// flight.
	/// </summary>
	public void NextTree () {
		if (vState == VehicleState.driving) {
			SpawnTree ();
		}
	}

	void SpawnTree () {
		float randy = RNG.Floats (0f, 360f);

		int j = RNG.Ints (0, trees.Count);
		float i = 0;
		while (i < 1) {
			if (!trees[j].activeInHierarchy) {
				if (treeLR) {
					treePos.x = -treeWidth;
				} else {
					treePos.x = treeWidth;
				}
				treeLR = !treeLR;
				trees [j].transform.position = treePos;
				// Rotate is relative, so a reused tree adds a new random spin to whatever rotation
				// it already had.
				trees [j].transform.Rotate (0f, 0f, randy);
				trees [j].SetActive (true);
				i = 2;
			} else {
				j = RNG.Ints (0, trees.Count);
			}
		}
	}

	public void TouchYes () {
		movement.Moving ();
	}

	public void TouchNo () {
		movement.Straightening ();
	}

	/// <summary>
	/// A non-positive time falls back to the shakeAmount captured in FindStuff.
	/// </summary>
	public void NewShake (float intensity, float time) {
		if (time <= 0) {
			time = shakeIntensity;
		}
		camShake.AddIntensity (intensity);

		camShake.AddShake (time);
	}

	/// <summary>
	/// When deadMoms reaches lvlNum, for example 3 kills on level 3, the game returns to driving.
	/// </summary>
	public void DeadMom () {
		momNum -= 1;
		deadMoms += 1;
		if (deadMoms >= lvlNum) {
			StartDriving ();
		}
	}



	/// <summary>
	/// Health can drop below zero, but the killed flag makes sure PlayerDeath starts only once.
	/// </summary>
	public void DamagePlayer () {
		health -= 1;
		music.PlayOneShot (hitNoise, 0.6f);
		ui.UpdateHealth ();
		if (health <= 0 && !killed) {
			killed = true;
			StartCoroutine (PlayerDeath ());
		}
	}

	IEnumerator PlayerDeath () {
		maxObsTimer = startObsTimer;
		ui.StopTimer ();
		music.Stop ();
		music.PlayOneShot (deathNoise);
		boostLvl = 0;
		speed = 0;
		bgCam.fieldOfView = bgFov[boostLvl];
		mainCam.fieldOfView = mainFov[boostLvl];

		// Because WaitForSeconds uses scaled time, a playerDeathWait of 1 at timeScale 0.1 lasts
		// about 10 real seconds of slow motion.
		Time.timeScale = 0.1f;
		playerExplosion.transform.position = player.transform.position;
		player.SetActive (false);
		playerExplosion.SetActive (true);

		yield return new WaitForSeconds (playerDeathWait);
		player.SetActive (false);
		playerExplosion.SetActive (false);
		ResetWorld ();
		Time.timeScale = 1f;
		gState = GameState.menu;
		logoScript.Showing ();
		// The score is inserted into the table before highScore is updated, and the wallet then
		// gains the full run score before everything is saved.
		ui.PlayerDeath (InsertHighScore (score));
		if (score > highScore) {
			highScore = score;
		}
		wallet += score;

		SaveData ();

		Analytics.CustomEvent("playerDeath", new Dictionary<string, object>
			{
				{ "score", score },
				{ "timeAlive", ui.GetTimePlayed () },
				{ "wallet", wallet }
			});

		StopCoroutine ("PlayerDeath");
	}

	/// <summary>
	/// Walks every pooled mothership from the last index down and returns it to the pool.
	/// </summary>
	void ResetWorld () {
		int i = mothers.Count;
		i -= 1;
		for (; i > -1; i -=1) {
			motherScripts [i].ReturnToPool ();
		}
	}

	public void PowerUp () {
		// Health is capped at 3, and each pickup also adds 2 points and starts one LittleBoost
		// step.
		health += 1;
		if (health >= 3) {
			health = 3;
		}
		score += 2;
		ui.ScoreUpdate (score);
		ui.UpdateHealth ();
		music.PlayOneShot (pickupNoise, 0.5f);
		movement.SmallBoost ();

		StartCoroutine (LittleBoost ());
	}

	/// <summary>
	/// Finds the first entry less than or equal to the score and shifts the rest down, dropping the
	/// last. For example, with 50, 40, 30, 0 and a score of 35, n is 2 and the list becomes 50, 40,
	/// 35, 30; a tie goes ahead of the equal entry, and a score below all ten returns false.
	/// </summary>
	bool InsertHighScore(int score) {
		// inserts score in list -- returns true if score made the list
		int n = 0;
		for (; n < highScores.Length; n++) {
			if (highScores[n] <= score) break;
		}
		if (n >= highScores.Length) {
			return false;
		}
		for (int k = highScores.Length - 1; k > n; k--) {
			highScores[k] = highScores[k - 1];
		}
		highScores[n] = score;
		return true;
	}

	/// <summary>
	/// Loads saved values and writes defaults for missing keys; booleans are stored as 0 or 1, with
	/// enhanced defaulting to true and inverted to false.
	/// </summary>
	void SaveDataCheck () {

		// Called with a default of 0 and the array's current length of ten.
		highScores = PlayerPrefsX.GetIntArray ("highScores", 0, highScores.Length);

		if (PlayerPrefs.HasKey("highScore")) {
			highScore = PlayerPrefs.GetInt ("highScore");
		} else {
			PlayerPrefs.SetInt ("highScore", 0);
		}
		if (PlayerPrefs.HasKey("walletAmount")) {
			wallet = PlayerPrefs.GetInt ("walletAmount");
		} else {
			PlayerPrefs.SetInt ("walletAmount", 0);
		}
		if (PlayerPrefs.HasKey ("enhance")) {
			enhanced = Convert.ToBoolean (PlayerPrefs.GetInt ("enhance"));
		} else {
			enhanced = true;
			PlayerPrefs.SetInt ("enhance", Convert.ToInt32 (enhanced));
		}

		if (PlayerPrefs.HasKey ("inverted")) {
			inverted = Convert.ToBoolean (PlayerPrefs.GetInt ("inverted"));
		} else {
			inverted = false;
			PlayerPrefs.SetInt ("inverted", Convert.ToInt32 (inverted));
		}



	}

	public void Save () {
		SaveData ();
	}

	void SaveData () {
		PlayerPrefs.SetInt ("highScore", highScore);
		PlayerPrefsX.SetIntArray ("highScores", highScores);
		PlayerPrefs.SetInt ("walletAmount", wallet);
		PlayerPrefs.SetInt ("enhance", Convert.ToInt32 (enhanced));
		PlayerPrefs.SetInt ("inverted", Convert.ToInt32 (inverted));
	}

	public void DeleteData () {
		PlayerPrefs.DeleteAll ();
	}

	/// <summary>
	/// Deducts only when the wallet covers the amount; otherwise the wallet is left unchanged.
	/// </summary>
	void SpendBits (int i) {
		if (wallet >= i) {
			wallet -= i;
		}
		else {
			return;
		}
	}

	public int GetScore () {
		return score;
	}

	public int GetWallet () {
		return wallet;
	}

	/// <summary>
	/// Flips invertedControls, which is separate from the saved inverted setting that
	/// InvertControls sets.
	/// </summary>
	public void ToggleInversion () {
		invertedControls = !invertedControls;
	}

	/// <summary>
	/// Switches the line overlay and the bloom, vignette and contrast effects together.
	/// </summary>
	public void FXEnhancements (bool on) {
		enhanced = on;
		lines.SetActive (on);
		bloom.enabled = on;
		vig.enabled = on;
		contrast.enabled = on;
	}

	public void InvertControls (bool on) {
		inverted = on;
	}

	/// <summary>
	/// Index 0 holds the enhanced setting and index 1 the inverted setting.
	/// </summary>
	public bool[] GetSettings () {
		bool[] settings = new bool[2];
		settings[0] = enhanced;
		settings [1] = inverted;
		return settings;
	}

	public bool EnhancementCheck () {
		return enhanced;
	}

	public bool AdReadyCheck () {
		bool active = false;
		if (Advertisement.IsReady ()) {
			active = true;
		}
		return active;
	}

	public void ShowAd () {
		Advertisement.Show ();
	}

	/// <summary>
	/// SaveData also rewrites walletAmount along with all the other saved keys.
	/// </summary>
	public void AddToWallet (int i) {
		wallet += i;
		PlayerPrefs.SetInt ("walletAmount", wallet);
		SaveData ();
	}

	public void RemoveFromWallet (int i) {
		wallet -= i;
		PlayerPrefs.SetInt ("walletAmount", wallet);
		SaveData ();
	}

	/// <summary>
	/// The cast truncates toward zero.
	/// </summary>
	public int GetHealth () {
		return (int)health;
	}

	public int [] GetHighScores () {
		return this.highScores;
	}

	public int GetHigh () {
		return highScore;
	}

	public bool GetInverted () {
		return inverted;
	}

	/// <summary>
	/// The reported choice is one-based, so index 0 is sent as 1.
	/// </summary>
	public void UnlockedSong (int choice) {
		choice += 1;

		Analytics.CustomEvent("songUnlock", new Dictionary<string, object>
			{
				{ "choice", choice }
			});

	}

	public void AdRewarded (int reward) {
		Analytics.CustomEvent("adReward", new Dictionary<string, object>
			{
				{ "amount", reward}
			});
	}
}
