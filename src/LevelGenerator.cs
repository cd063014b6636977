/*
 * Populates a level. BoardBuilder builds a board sized for the difficulty, its walkable tiles
 * become a pool of loot positions, and crates of each tier plus a number of power-ups are placed
 * on random free tiles taken from that pool. Each placed object is parented to this GameObject,
 * and a compass prefab is spawned last. SwapTimeForCrates later converts existing time power-ups
 * into crates.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
 
public class LevelGenerator : MonoBehaviour
{
    public float coinRate;
    public float coinValueMean;
    public float powerUpRate;
    public float ammoRate;
    public float ammoValueMean;
    public int coinValueTotal;
    public int ammoValueTotal;
    public GameObject shelterObject;
    public GameObject playerObject;
    public GameObject[] lootCrate;
    public GameObject[] lootPowerup;
    public GameObject lootCharacter;
    public LevelDB levelDB;
    public ItemDB items;
    public BoardBuilder builder;
    public GameManager gameManager;
    public List<Vector2> lootPositions = new List<Vector2>();
    public int currentLevel;

    public GameObject compassPref;



    public void Generate(int difficulty){
        currentLevel = difficulty;
        
        builder.CreateLevel(levelDB.GetLevelSize(difficulty));
        lootPositions = builder.GetWalkablePositions();
        for(int i=0; i<lootCrate.Length; i++){
            // The count is drawn once, so it stays within the ±5% jitter.
            float crateNumber = levelDB.GetCrateNumber(difficulty, i);
            // The float count is effectively rounded up: 2.3 places three crates, and 0 places
            // none.
            for(int j=0; j<crateNumber; j++){
                DistributeLoot(lootCrate[i]);
            }
        }

        float powerUpNumber = levelDB.GetPowerUpNumber(difficulty);
        for(int i=0; i<powerUpNumber; i++){
            int powerupIndex = UnityEngine.Random.Range(0, lootPowerup.Length);
            // Reads the selected character through the GameManager on this GameObject; when its
            // dogTemp is false, index 1 becomes 2, so lootPowerup then needs at least three
            // entries.
            if(!items.GetCharacter(GetComponent<GameManager>().run.characterSelected).dogTemp && powerupIndex == 1){
                powerupIndex = 2;
            }
            DistributeLoot(lootPowerup[powerupIndex]);
        }

        Instantiate(compassPref, new Vector3(7, 5, 0), Quaternion.identity);
    }

    void DistributeLoot(GameObject type){
        // With an empty pool, the index is 0 and the list lookup throws, which ends the recursion.
        int randomPosIndex = UnityEngine.Random.Range(0, lootPositions.Count);
        Vector2 pos = lootPositions[randomPosIndex];
        // Taking the tile out up front keeps two items from landing on it.
        lootPositions.Remove(pos);

        bool allClear = true;

        // Half extents of (1,1,2) test a 2 by 2 by 4 box centred on the tile, so an obstacle, exit
        // or wall on a neighbouring tile can also block it.
        Collider[] hitcollider = Physics.OverlapBox(new Vector3(pos.x, pos.y, 0f), new Vector3(1, 1, 2));
        foreach(Collider col in hitcollider){
            if(col.gameObject.CompareTag("Obstacle") || col.gameObject.CompareTag("Exit") || col.gameObject.CompareTag("Wall")){
                allClear = false;
            }
        }
        if(allClear){
            GameObject loot = Instantiate(type, new Vector3(pos.x, pos.y, 0f), Quaternion.identity);
            loot.transform.SetParent(this.transform);
        }else{
            // Retries at another random tile; the blocked tile is already out of the pool, so each
            // failed try shrinks it.
            DistributeLoot(type);
        }
    }

    public void SwapTimeForCrates(){
        GameObject[] lootObjects = GameObject.FindGameObjectsWithTag("Loot");
        foreach(GameObject loot in lootObjects){
            // Every Loot-tagged object whose Loot component reports "Time" is replaced by a tier-1
            // crate at the same position.
            if(loot.GetComponent<Loot>() != null && loot.GetComponent<Loot>().powerupType == "Time"){

                Vector3 pos = loot.transform.position;
                Destroy(loot);
                GameObject crate = Instantiate(lootCrate[1], pos, Quaternion.identity);
                crate.transform.SetParent(this.transform);
            }
            
        }
    }
}
