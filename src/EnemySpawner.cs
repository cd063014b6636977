/*
 * Maintains the level's enemy population. Its owner calls SpawnerUpdate each frame, which adds one
 * enemy at random intervals while below activeEnemiesMax. Spawn places enemies on random walkable
 * spots away from the player, with type, health and speed taken from the level data. Spawn and
 * EnemyKilled keep activeEnemies and activeEnemiesCurrent in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public List<GameObject> activeEnemies = new List<GameObject>();
    public float spawnTimeMin;
    public float spawnTimeMax;
    public int activeEnemiesMax;
    public float spawnTimeToNext;
    public int activeEnemiesCurrent;
    public bool isEnabled;
    public LevelGenerator level;
    public GameObject[] enemyTypes;
    public LevelDB levelDB;
    public int currentLevel;

    public void SpawnerUpdate()
    {
        if (isEnabled)
        {
            if (spawnTimeToNext <= 0)
            {
                // At the cap the timer stays at or below zero, so a spawn happens on the first
                // frame a slot frees.
                if (activeEnemiesCurrent < activeEnemiesMax)
                {
                    Spawn(1);
                    spawnTimeToNext = Random.Range(spawnTimeMin, spawnTimeMax);
                }
            }
            else
            {
                spawnTimeToNext -= Time.deltaTime;
            }
        }
    }
    
    public void Spawn(int amount)
    {
        for(int i = 0; i < amount; i++)
        {
            int enemy = SelectEnemyType(currentLevel);
            float hp = levelDB.GetEnemyHealth(currentLevel, enemy);
            float speed = levelDB.GetEnemySpeed(currentLevel, enemy);
            Vector3 pos = level.builder.GetRandomWalkable();
            Vector3 player = GameObject.Find("Player").transform.position;
            // A spot within 5 units of the player is skipped, not retried, so Spawn(n) can place
            // fewer than n.
            if (Vector3.Distance(pos, player) > 5)
            {
                GameObject obj = Instantiate(enemyTypes[enemy], pos, Quaternion.identity);
                // These are set right after Instantiate, before the enemy's Start reads them.
                obj.GetComponent<EnemyScript>().spawner = this;
                obj.GetComponent<EnemyScript>().gameManager = this.gameObject;
                obj.GetComponent<HealthScript>().healthMax += (int)hp;
                obj.GetComponent<HealthScript>().healthCurrent = obj.GetComponent<HealthScript>().healthMax;
                obj.GetComponent<EnemyScript>().speed += speed;
                activeEnemies.Add(obj);
                activeEnemiesCurrent++;
            }
        }

    }

    private int SelectEnemyType(int lvl)
    {
        // With no eligible ids the loop is skipped and type 0 is returned.
        int[] eligible = levelDB.GetEligibleEnemies(lvl).ToArray();
        int size = eligible.Length;

        float probabilitySum = 0;
        foreach(int e in eligible)
        {
            probabilitySum += levelDB.GetEnemyProbability(lvl, e);
        }

        float[] enemyProb = new float[size];
        float rand = Random.Range(0f, 1f);
        int selected = 0;
        float shareSoFar = 0;
        for (int i = 0; i < size; i++)
        {
            // Reads and returns the eligible id, which indexes enemyTypes.
            enemyProb[i] = levelDB.GetEnemyProbability(lvl, eligible[i]) / probabilitySum;
            // The first id whose running share exceeds the roll is chosen; if none does, the last.
            shareSoFar += enemyProb[i];
            selected = eligible[i];
            if (shareSoFar > rand)
            {
                break;
            }
        }

        return selected;
    }

    public void EnemyKilled(GameObject enemy)
    {
        activeEnemies.Remove(enemy);
        activeEnemiesCurrent--;
    }
}
