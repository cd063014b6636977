/*
 * A pickup in the level, marked as either a crate or a powerup. Start fetches the current level
 * and the level, powerup and item databases from the object named "RunManager". A powerup of type
 * "Dog" also starts a random looping sound. Powerups pulse their child light every frame, and
 * Destruct spawns an explosion prefab before removing the object.
 */
using UnityEngine;
using System;

public class Loot : MonoBehaviour
{
    public GameObject[] prefabsPowerUps;


    public enum LootType
    {
        Crate,
        Powerup
    }

    public LootType lootType;

    public String powerupType;

    public int crateSize;

    public LevelDB level;

    public int currentLevel;

    public PowerUpDB powerUps;

    public ItemDB items;

    public GameObject explosionPrefab;

    bool pulseUp;

    public string[] sounds;

    // Start is called before the first frame update
    void Start()
    {
        RunManager run = GameObject.Find("RunManager").GetComponent<RunManager>();

        currentLevel = run.currentLevel;

        level = run.GetComponent<LevelDB>();

        powerUps = run.GetComponent<PowerUpDB>();

        items = run.GetComponent<ItemDB>();

        prefabsPowerUps = powerUps.prefabs;

        if (powerupType == "Dog")
        {


            GetComponent<SoundScript>().PlayRandomLoop(sounds, "sounds", 25f, 30f);
        }
    }
    void Update()
    {
        if (lootType == LootType.Powerup)
        {
            Pulsate();
        }
    }

    void Pulsate()
    {
        // PingPong of Time.time * 10 over a length of 8 moves intensity from 0 to 8 in 0.8 seconds
        // and back, a 1.6 second cycle.
        GetComponentInChildren<Light>().intensity = Mathf.PingPong(Time.time * 10, 8);
    }

    public void Destruct()
    {

        Explosion();

		// The explosion is spawned as a separate object first, so it outlives this destroyed
		// pickup.
		Destroy(gameObject);
    }

    void Explosion()
    {
        GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        explosion.GetComponent<VoxelExplosion>().Trigger();
    }

}
