/*
 * Keeps one persistent object that carries the state of a run across scene loads: level, screen,
 * selected character and weapon, kills, health, money and ammo, plus the music and sound volumes
 * stored in PlayerPrefs. Progress moves between these fields and the per-character records in
 * ItemDB, and most changes end with a save through PersistentData. currentScreen doubles as the
 * scene build index that PlayGame loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RunManager : MonoBehaviour
{
    //references


    //the generic prefab to access aa lot of the code
    //the game save to access from the GUI
    public static RunManager runManager;
    public bool firstPlay;
    public int currentLevel;
    public int currentScreen;
    public int characterSelected;
    public int weaponSelected;
    public int enemiesKilled;
    public float currentHealth;
    public int currentMoney;
    public int currentAmmo;
    public int currentCrates;
    public GameObject canvas;
    public GameObject gameManagerObject;
    public ItemDB items;
    public PowerUpDB powerUps;
    public LevelDB levels;
    public PersistentData storage;
    public UpgradeScript upgrades;
    public float musicVolume;
    public float soundVolume;

    private void Awake()
    {
        if (runManager == null)
        {
            //If not, set instance to this
            DontDestroyOnLoad(gameObject);
            runManager = this;
            musicVolume = 1.0f;
            soundVolume = 1.0f;

        }
        //If instance already exists and it's not this:
        else if (runManager != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a RunManager.
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // Only keys that have already been saved replace the 1.0 defaults that Awake sets.
        if (PlayerPrefs.HasKey("music"))
        {
            musicVolume = PlayerPrefs.GetFloat("music");
        }
        if (PlayerPrefs.HasKey("sound"))
        {
            soundVolume = PlayerPrefs.GetFloat("sound");
        }

    }

    public void SaveRun()
    {
        storage.Save();
    }

    public void StartNew()
    {
        // currentAmmo is zeroed before CharacterSelected, which writes it into the previously
        // selected character's record; the level set here is then replaced by character 0's stored
        // level.
        currentLevel = -1;
        currentScreen = 1;
        currentAmmo = 0;
        enemiesKilled = 0;
        CharacterSelected(0);
        weaponSelected = 0;
        items.WipeLoot();
        items.Initialise();
        SaveRun();
    }

    public void RestartLevel(int ammo, float health)
    {
        // Ammo and health are mirrored into the character record so that switching back to this
        // character can restore them, and the run is saved before scene 2 loads.
        currentScreen = 2;
        currentAmmo = ammo;
        currentHealth = health;
        items.GetCharacter(characterSelected).currentAmmo = currentAmmo;
        items.GetCharacter(characterSelected).currentHealth = currentHealth;
        items.ResetCrates();

        SaveRun();

        SceneManager.LoadScene(2);
    }

    //starts the game
    public void PlayGame()
    {
        // A missing key keeps the current volume.
        musicVolume = PlayerPrefs.GetFloat("music", musicVolume);
        soundVolume = PlayerPrefs.GetFloat("sound", soundVolume);
        AdjustVolume("music", musicVolume);
        AdjustVolume("sound", soundVolume);

        items.Initialise();
        storage.Load();
        // firstPlay, as it stands after loading, decides whether a fresh run is created; either
        // way, currentScreen picks the scene.
        if (firstPlay)
        {
            
            StartNew();
        }
        

        SceneManager.LoadScene(currentScreen);
    }

    public void AdjustVolume(string type, float value)
    {
        if (type == "music")
        {
            musicVolume = value;
            PlayerPrefs.SetFloat("music", musicVolume);
        }
        if (type == "sound")
        {
            soundVolume = value;
            PlayerPrefs.SetFloat("sound", soundVolume);
        }


        // Every SoundScript in the scene is told to reapply its volume, even for a type other than
        // music or sound, which changes nothing stored.
        SoundScript[] soundScripts = FindObjectsOfType<SoundScript>();

        foreach (SoundScript item in soundScripts)
        {
            item.AdjustVolume();
        }
    }

    //Player reached the end of the level alive
    public void LevelFinished(int kills, float health, int money, int ammo)
    {
        // Kills accumulate across levels, while health, money and ammo are replaced by the level's
        // end values.
        currentLevel += 1;
        items.GetCharacter(characterSelected).currentLevel = currentLevel;

        enemiesKilled = enemiesKilled + kills;
        currentHealth = health;
        currentMoney = money;
        currentAmmo = ammo;
        items.GetCharacter(characterSelected).currentAmmo = currentAmmo;
        items.GetCharacter(characterSelected).currentHealth = currentHealth;
        currentScreen = 2;

        // This rises by 0.1 per finished level, e.g. three levels add 0.3.
        items.characterProbability += 0.1f;


        SaveRun();
    }



    public void CharacterSelected(int charIndex)
    {
        // The outgoing character's ammo and health are written back before switching, so each
        // character keeps its own.
        items.GetCharacter(characterSelected).currentAmmo = currentAmmo;
        items.GetCharacter(characterSelected).currentHealth = currentHealth;

        characterSelected = charIndex;
        currentLevel = items.GetCharacter(characterSelected).currentLevel;

        // A character below level 1 starts from its ammoStart and healthBase; otherwise it resumes
        // its stored values, e.g. level 3 with 40 ammo saved continues with 40. The write-back
        // after either branch records fresh starting values.
        if (currentLevel < 1)
        {
            currentAmmo = items.GetCharacter(characterSelected).ammoStart;
            currentHealth = items.GetCharacter(characterSelected).healthBase;
        }
        else
        {
            currentAmmo = items.GetCharacter(characterSelected).currentAmmo;
            currentHealth = items.GetCharacter(characterSelected).currentHealth;
        }
        items.GetCharacter(characterSelected).currentAmmo = currentAmmo;
        items.GetCharacter(characterSelected).currentHealth = currentHealth;

        items.CrateBackup();
        SaveRun();
    }

    public void UpdateMoney(int amount, bool uiMessage)
    {
        // amount may be negative for purchases; the floating number flies from the canvas position
        // to the money label.
        if (uiMessage)
        {
            canvas.GetComponent<FloatingTextController>().CreateNumber(amount.ToString(), canvas.GetComponent<RectTransform>().position, canvas.GetComponentInChildren<SelectionUI>().moneyAmount.GetComponent<RectTransform>().position);
        }

        currentMoney += amount;
    }

    public void UpdateAmmo(int amount)
    {
        canvas.GetComponent<FloatingTextController>().CreateNumber(amount.ToString(), canvas.GetComponent<RectTransform>().position, canvas.GetComponentInChildren<SelectionUI>().ammoAmount.GetComponent<RectTransform>().position);
        currentAmmo += amount;

        items.GetCharacter(characterSelected).currentAmmo = currentAmmo;
    }

    public void IncreaseHealth(int amount)
    {
        canvas.GetComponent<FloatingTextController>().CreateNumber(amount.ToString(), canvas.GetComponent<RectTransform>().position, canvas.GetComponentInChildren<SelectionUI>().healthAmount.GetComponent<RectTransform>().position);

        UpdateHealth(amount);

        items.GetCharacter(characterSelected).currentHealth = currentHealth;
    }

    public void UpdateHealth(float amount)
    {
        float healthMax = items.GetCharacter(characterSelected).healthMax;
        // The value is clamped to 0..healthMax, e.g. 8 + 5 with max 10 gives 10, and 3 - 5 gives
        // 0; unlike IncreaseHealth, this leaves the character record unchanged.
        currentHealth = Mathf.Clamp(currentHealth + amount, 0, healthMax);
    }


}
