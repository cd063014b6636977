/*
 * Sets up and runs one level from the run state in RunManager. Outside the tutorial, Start copies
 * the run's currency, generates the level, creates the player and camera, sets day length and the
 * spawner, then spawns the opening group. In the tutorial it wires up the scene's existing player
 * and camera. During play the spawner is only updated at night. Pausing, the shelter and death
 * dialogs work through Time.timeScale, and entering the shelter or restarting hands this level's
 * results back to the run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public RunManager run;
    
    public float playerHealth;
    public int playerAmmo;
    public int playerWeapon;
    public int playerMoney;
    public int killCount;
    public int currentCrates;

    public GameObject playerPref;
    public GameObject cameraPref;
    public GameUI ui;
    public GameObject canvas;

    public EnemySpawner enemySpawner;

    private int ammoAtStart;
    private int cratesAtStart;
    private float healthAtStart;

    public bool levelDone;
    public bool isTutorial;
    public GameObject tutorialCamera;
    public GameObject tutorialCharacter;

    // Start is called before the first frame update
    void Start()
    {
        levelDone = false;        
        run = GameObject.Find("RunManager").GetComponent<RunManager>();
        
        if (!isTutorial)
        {
            //Currency
            Setup(run);
            // Adding zero only refreshes the money display.
            UpdateFunds(0);

            //Enemy spawn
            enemySpawner.Spawn(run.levels.GetStartSpawn(run.currentLevel));
            enemySpawner.spawnTimeMin = run.levels.GetSpawnTime(run.currentLevel);
            // Example: a spawn time of 4 gives gaps of 4 to 7 seconds.
            enemySpawner.spawnTimeMax = enemySpawner.spawnTimeMin + 3;

            //Toggle visual components
            PauseGame(false);
        }
        else
        {
            SetupTutorial(tutorialCamera, tutorialCharacter);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Enemies are only added at night; the opening group from Start is placed regardless.
        if (!isTutorial && GetComponent<Daylight>().isNight) {
            enemySpawner.SpawnerUpdate();
        }
    }

    public void Setup(RunManager _run)
    {

        run = _run;

        //Currency
        playerHealth = run.currentHealth;
        playerAmmo = run.currentAmmo;
        playerMoney = run.currentMoney;
        currentCrates = run.currentCrates;
        // These start values are what DeathContinue restarts from.
        ammoAtStart = playerAmmo;
        healthAtStart = playerHealth;
        cratesAtStart = currentCrates;

        //Level Gen
        GetComponent<LevelGenerator>().items = run.items;
        GetComponent<LevelGenerator>().levelDB = run.levels;
        // Generate runs after items and levelDB are assigned, so it sees the run's data.
        GetComponent<LevelGenerator>().Generate(run.currentLevel);

        //Player and weapon setup
        GameObject player = SetupPlayer();
        
        //Camera setup
        SetupCamera(player);

        //Day setup
        GetComponent<Daylight>().SetUp(run.levels.GetDayTime(run.currentLevel));

        //Enemy spawn
        enemySpawner.currentLevel = run.currentLevel;
        enemySpawner.levelDB = run.levels;
        enemySpawner.isEnabled = true;

        //Others
        run.canvas = canvas;
        run.canvas.GetComponent<FloatingTextController>().CreateText(3, "Day " + run.currentLevel, true);

    }

    private void SetupTutorial(GameObject camera, GameObject player)
    {
        //Player and weapon setup
        player.GetComponent<PlayerSetup>().SetupPlayer(0, run.items, run, ui, run.powerUps, this);
        player.GetComponent<PlayerSetup>().SetupGun(run.weaponSelected, run.items, run, playerAmmo, this);
        GetComponent<Daylight>().flashlight = player.GetComponent<PlayerSetup>().flashlight;

        //Camera setup
        GetComponent<Daylight>().sceneCam = camera.GetComponentInChildren<CameraScript>();
        camera.GetComponentInChildren<CameraScript>().player = player;
        camera.GetComponentInChildren<CameraScript>().FocusPlayer(true);
    }

    private void SetupCamera(GameObject newPlayer)
    {
        //Member variables
        GameObject newCamera = Instantiate(cameraPref, Vector3.zero, Quaternion.identity);
        Camera oldCamera = Camera.current;
        newCamera.GetComponentInChildren<CameraScript>().player = newPlayer;
        newCamera.GetComponentInChildren<CameraScript>().FocusPlayer(true);
        GetComponent<Daylight>().sceneCam = newCamera.GetComponentInChildren<CameraScript>();

        //Ambiance sound for level start
        newCamera.GetComponentInChildren<SoundScript>().PlayRandomToggle("ambientWind", 15, 30);

        Destroy(oldCamera);
    }

    private GameObject SetupPlayer()
    {
        // The player always appears at this fixed point. The overlap box has half extents of 2, so
        // rocks within a 4-unit cube around it are removed first.
        Vector3 spawn = new Vector3(7, 4, 0);

        //Destroy rocks on top position
        Collider[] hitColliders = Physics.OverlapBox(spawn, new Vector3(2, 2, 2));
        foreach (Collider collider in hitColliders)
        {
            if (collider.gameObject.CompareTag("Obstacle"))
            {
                Destroy(collider.gameObject);
            }
        }

        //Create player
        GameObject newPlayer = Instantiate(playerPref, spawn, Quaternion.identity);
        // Enemies and the spawner locate the player by this exact name with GameObject.Find.
        newPlayer.name = "Player";
        newPlayer.GetComponent<PlayerSetup>().SetupPlayer(run.characterSelected, run.items, run, ui, run.powerUps, this);
        newPlayer.GetComponent<PlayerSetup>().SetupGun(run.weaponSelected, run.items, run, playerAmmo, this);
        GetComponent<Daylight>().flashlight = newPlayer.GetComponent<PlayerSetup>().flashlight;

        if (run.items.GetCharacter(run.characterSelected).dogTemp == false)
        {
            newPlayer.GetComponent<PlayerLooting>().PowerUpDog(false);
        }

        ui.crateCurrent.text = run.items.GetCratesOwned().ToString();
        // The ammo label reads the gun after SetupGun has set it.
        ui.ammoCurrent.text = newPlayer.GetComponent<GunScript>().ammoCurrent.ToString();
        newPlayer.GetComponent<HealthScript>().UpdateUI();
        return newPlayer;
    }

    public void UpdateFunds(int money)
    {
        playerMoney += money;
        ui.moneyCurrent.text = playerMoney.ToString();
    }

    public void CallExit()
    {
        PauseGame(true);
        ui.ShowShelterDialog();
    }

    public void PauseGame(bool pause)
    {
        if (pause)
        {
            // With timeScale 0, Time.deltaTime is 0, so the enemy and spawner timers and movement
            // freeze.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;

            if (isTutorial)
            {
                GetComponent<TutorialManager>().ResumeTutorial();
            }
        }
    }

    public int GetLevel()
    {
        return run.currentLevel;
    }

    public void EnterShelter()
    {
        // Time.timeScale is global and carries over scene loads, so it is restored before leaving.
        PauseGame(false);
        run.LevelFinished(killCount, playerHealth, playerMoney, playerAmmo);
        run.currentScreen = 4;
        run.SaveRun();
        SceneManager.LoadScene(4);
    }

    public void CancelShelter()
    {
        PauseGame(false);
        ui.HideShelterDialog();
    }

    public void DeathContinue()
    {
        ui.HideDeathDialog();

        // Ammo is raised to at least the character's starting ammo. Example: starting the level
        // with 2 when the character starts with 10 restarts with 10.
        if (ammoAtStart < run.items.GetCharacter(run.characterSelected).ammoStart)
        {
            ammoAtStart = run.items.GetCharacter(run.characterSelected).ammoStart;
        }

        // Health resets to the character's maximum, not the value saved in healthAtStart.
        run.RestartLevel(ammoAtStart, run.items.GetCharacter(run.characterSelected).healthMax);
    }
}
