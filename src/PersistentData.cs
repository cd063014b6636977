/*
 * Saves and restores progress as JSON in playerInfo.dat under Application.persistentDataPath,
 * gathering per-character arrays from ItemDB and run values from RunManager into a PlayerData
 * object. Load applies the file to both, then syncs the selected character's ammo, health and
 * level into the run. LoadFirstPlay reads only the first-play flag. Reset deletes the file, after
 * which both load methods leave the current state untouched.
 */
using UnityEngine;
using System.IO;
 
public class PersistentData : MonoBehaviour{

    public RunManager run;
    public ItemDB items;

    public void Save(){
        // FileMode.Create truncates any existing save before writing.
        FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Create);

        PlayerData data = new PlayerData();

        data.firstPlay = run.firstPlay;

        data.currentLevels = items.SaveCurrentLevels();
        data.currentScreen = run.currentScreen;
        // The live array is stored, so its values are read when ToJson runs.
        data.charactersUnlocked = items.charactersStatus;
        data.characterSelected = run.characterSelected;
        data.enemiesKilled = run.enemiesKilled;

        data.currentHealth = items.SaveCurrentHealth();
        data.currentMoney = run.currentMoney;
        data.currentAmmo = items.SaveCurrentAmmo();

        // Stored flat, row by row, because JsonUtility does not serialize two-dimensional arrays.
        data.upgradeLevels = items.SaveUpgradeLevels();
        data.cratesOwned = items.SaveCrates();

        
        StreamWriter writer = new StreamWriter(file);
        writer.Write(JsonUtility.ToJson(data));
        // Closing the writer also closes the FileStream beneath it.
        writer.Close();
    }

    public void LoadFirstPlay(){
        if(File.Exists(Application.persistentDataPath + "/playerInfo.dat")){
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
            StreamReader reader = new StreamReader(file);
            PlayerData data = JsonUtility.FromJson<PlayerData>(reader.ReadToEnd());
            reader.Close();
            
            run.firstPlay = data.firstPlay;
        }
    }

    /// <summary>
    /// Ammo, crate, health and upgrade arrays are applied in this order; LoadCurrentHealth
    /// snapshots the saved crates that LoadCrates has just applied.
    /// </summary>
    public void Load(){
        if(File.Exists(Application.persistentDataPath + "/playerInfo.dat")){
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
            StreamReader reader = new StreamReader(file);
            PlayerData data = JsonUtility.FromJson<PlayerData>(reader.ReadToEnd());
            reader.Close();
            
            run.firstPlay = data.firstPlay;
            run.currentScreen = data.currentScreen;
            // The unlock array from the file replaces the existing one, including its length.
            items.charactersStatus = data.charactersUnlocked;
            run.characterSelected = data.characterSelected;
            run.enemiesKilled = data.enemiesKilled;
            run.currentMoney = data.currentMoney;
            items.LoadCurrentAmmo(data.currentAmmo);
            items.LoadCrates(data.cratesOwned);
            items.LoadCurrentHealth(data.currentHealth);
            items.LoadUpgradeLevels(data.upgradeLevels);
            items.LoadCurrentLevels(data.currentLevels);
            // currentLevels is ordered by characterIndex value, so the selected character's index
            // picks its level directly.
            run.currentLevel = data.currentLevels[data.characterSelected];

            // Runs after LoadUpgradeLevels has written the upgrade grid.
            run.upgrades.LoadUpgrades();
            run.currentAmmo = items.GetCharacter(data.characterSelected).currentAmmo;
            run.currentHealth = items.GetCharacter(data.characterSelected).currentHealth;
        }
    }

    public void Reset(){
        if(File.Exists(Application.persistentDataPath + "/playerInfo.dat")){
            File.Delete(Application.persistentDataPath + "/playerInfo.dat");
        }
    }

    /// <summary>
    /// JsonUtility matches these public fields to JSON keys by name, so a renamed field loads from
    /// an older save as its default value.
    /// </summary>
    [System.Serializable]
    class PlayerData{
        public bool firstPlay;

        public int[] currentLevels;
        public int currentScreen;
        public bool[] charactersUnlocked;
        public int characterSelected;

        public bool[] upgradesUnlocked;
        public int enemiesKilled;
        public int currentMoney;
        
        public int[] currentAmmo;

        public float[] currentHealth;

        public int[] upgradeLevels;
        public int[] charUpgradeLevels;

        public int[] cratesOwned;

    }
}
