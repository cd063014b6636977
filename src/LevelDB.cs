/*
 * Turns a difficulty level into generation parameters. Sizes and counts grow linearly from a base
 * and are clamped, several values get a random jitter of about ±5%, and three are adjusted by the
 * selected character's bonuses. The ItemDB and RunManager on the same GameObject are fetched in
 * Start, so the bonus-using methods work only after Start has run. The eligibility methods filter
 * the configured id lists against the level.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDB : MonoBehaviour
{
    private ItemDB items;
    private RunManager run;
    public int levelSizeBase;
    public int levelSizeIncrease;
    public int levelSizeMax;

    public int buildingsBase;
    public int buildingsIncrease;
    public int buildingsMax;

    public float dayTimeBase;
    public float dayTimeIncrease;
    public float dayTimeMax;

    public float coinValueMeanBase;
    public float coinValueMeanIncrease;

    public float ammoProb;
    public float coinProb;
    public float healthProb;
    public float[] crateAmountBase;
    public float[] crateAmountIncrease;

    public float[] crateNumberBase;
    public float[] crateNumberIncrease;
    public float[] crateNumberMax;

    public float ammoValueMeanBase;
    public float ammoValueMeanIncrease;
    public float ammoValueMeanMax;

    

    public float powerUpMeanBase;
    public float powerUpMeanIncrease;
    public float powerUpMeanMax;

    public int startSpawnMeanBase;
    public int startSpawnMeanIncrease;
    public int startSpawnMeanMax;

    public float spawnTimeBase;
    public float spawnTimeIncrease;
    public float spawnTimeMax;
    public float[] enemyTypeProbabilityBase;
    public float[] enemyTypeProbabilityIncrease;
    public float[] enemyHealthIncrease;
    public float[] enemyHealthMax;
    public float[] enemySpeedIncrease;
    public float[] enemySpeedMax;

    public int[] characterEligibile;
    public int[] weaponEligible;
    public int[] enemyTypeEligible;

    // Start is called before the first frame update
    void Start()
    {
        items = GetComponent<ItemDB>();
        run = GetComponent<RunManager>();

    }
    public int GetLevelSize(int level){
        // Linear growth clamped to [base, max]. For example, with base 10, increase 2 and max 20,
        // level 3 gives 16, and level 7 gives 24, which is cut to 20.
        int output = Mathf.Clamp(levelSizeBase + level * levelSizeIncrease, levelSizeBase, levelSizeMax);
        return output;
    }

    public int GetBuildings(int level){
        int output = Mathf.Clamp(buildingsBase + level * buildingsIncrease, buildingsBase, buildingsMax);
        return output;
    }

    public float GetDayTime(int level){
        float timeBonus = items.GetCharacter(run.characterSelected).timeBonus;

        float output = Mathf.Clamp(dayTimeBase + level * dayTimeIncrease, dayTimeBase, dayTimeMax);
        output += timeBonus;
        return output;
    }

    public float GetCoinValue(int level){
        // The jitter is mean/20 either side, and both float bounds are inclusive, so a mean of 40
        // yields a value from 38 to 42.
        float mean = Mathf.Clamp(coinValueMeanBase + level * coinValueMeanIncrease, coinValueMeanBase, 999999);
        float range = mean/20;
        mean += Random.Range(-range, range);
        return mean;
    }

    public float GetHealthValue(int level){
        float mean = Mathf.Clamp(coinValueMeanBase + level * coinValueMeanIncrease, coinValueMeanBase, 999999);
        float range = mean/20;
        mean += Random.Range(-range, range);
        return mean;
    }

    public float GetCrateAmount(int level, int crateSize){
        // crateSize indexes both per-size arrays, which must each have an entry for it; there is
        // no real upper cap.
        float mean = Mathf.Clamp(crateAmountBase[crateSize] + level * crateAmountIncrease[crateSize], crateAmountBase[crateSize], 99999);
        float range = mean/20;
        mean += Random.Range(-range, range);
        return mean;
    }

    public float GetCrateNumber(int level, int crateLevel){
        // crateLevel indexes the three per-tier arrays, so each needs an entry for it.
        float mean = Mathf.Clamp(crateNumberBase[crateLevel] + level * crateNumberIncrease[crateLevel], crateNumberBase[crateLevel], crateNumberMax[crateLevel]);
        float range = mean/20;
        mean += Random.Range(-range, range);

        // Applied after the jitter; for example, a mean of 4 with bonus 1.5 yields 5.7 to 6.3.
        mean *= items.GetCharacter(run.characterSelected).crateNumberBonus;
        return mean;
    }

    public float GetAmmoValue(int level){
        float mean = Mathf.Clamp(ammoValueMeanBase + level * ammoValueMeanIncrease, ammoValueMeanBase, ammoValueMeanMax);
        float range = mean/20;
        mean += Random.Range(-range, range);
        return mean;
    }

    public float GetPowerUpNumber(int level){
        float mean = Mathf.Clamp(powerUpMeanBase + level * powerUpMeanIncrease, powerUpMeanBase, powerUpMeanMax);
        float range = mean/20;
        mean += Random.Range(-range, range);
        mean *= items.GetCharacter(run.characterSelected).powerUpBonus;
        return mean;
    }

    public int GetStartSpawn(int level){
        // The integer version truncates mean/20, and the int Random.Range excludes its max. A mean
        // of 40 yields 38 to 41, and any mean under 20 comes back unjittered.
        int mean = Mathf.Clamp(startSpawnMeanBase + level * startSpawnMeanIncrease, startSpawnMeanBase, 999999);
        int range = mean/20;
        mean += Random.Range(-range, range);
        return mean;
    }

    public float GetSpawnTime(int level){
        // Decreases with level, with spawnTimeMax acting as the floor. For example, with base 5,
        // increase 0.5 and max 2, level 4 gives 3, and level 10 gives 0, which is raised to 2.
        float time = Mathf.Clamp(spawnTimeBase - level * spawnTimeIncrease, spawnTimeMax, spawnTimeBase);
        return time;
    }

    /// <summary>
    /// Keeps, in array order, every stored value not greater than level; duplicates stay
    /// duplicated.
    /// </summary>
    public List<int> GetEligibleCharacters(int level){
        List<int> output = new List<int>();
        foreach(int id in characterEligibile){
            if(id <= level){
                output.Add(id);
            }
        }
        return output;       
    }

    public List<int> GetEligibleWeapons(int level){
        List<int> output = new List<int>();

        foreach(int id in weaponEligible){
            if(id <= level){
                output.Add(id);
            }
        }
        return output;       
    }

    public List<int> GetEligibleEnemies(int level){
        List<int> output = new List<int>();

        foreach(int id in enemyTypeEligible){
            if(id <= level){
                output.Add(id);
            }
        }
        return output;       
    }

    public float GetEnemyProbability(int level, int enemyTypeIndex){
        float baseProb = enemyTypeProbabilityBase[enemyTypeIndex];
        float incProb = enemyTypeProbabilityIncrease[enemyTypeIndex];
        // For example, base 0.2 with increase 0.1 reaches the cap of 1 at level 8.
        float output = Mathf.Clamp(baseProb + level*incProb, 0, 1);
        return output;       
    }

     public float GetEnemyHealth(int level, int type){
        // There is no base term, so level 0 gives 0, and growth is capped at enemyHealthMax[type].
        float mean = Mathf.Clamp(level * enemyHealthIncrease[type], 0, enemyHealthMax[type]);

        float range = mean/20; 
        mean += Random.Range(-range, range);
    
        return mean;       
    }

     public float GetEnemySpeed(int level, int type){
        float mean = Mathf.Clamp(level * enemySpeedIncrease[type], 0, enemySpeedMax[type]);

        float range = mean/20;
        mean += Random.Range(-range, range);

        return mean;  
        
    }
}
