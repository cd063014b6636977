/*
 * Decides when an enemy goes into rage and when it leaves it. Enrage from the player switches walk
 * to rage at once. Enrage from another enemy does so only when both cooldowns have run out, and it
 * then starts the zombie cooldown. Going into rage starts the rage cooldown and tells EnemyControl
 * and EnemyAttack to chase and attack the player. Update returns the enemy to walk once the rage
 * cooldown has expired.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour {
    private EnemyModes modes;
    public GameObject player;
    public GameObject gameManager;


    private float rageCooldown;
    public float rageCooldownMax;

    private float zombieRageCooldown;
    public float zombieRageCooldownMax;

    void Start () {
        modes = GetComponent<EnemyModes>();
        player = GameObject.Find("Player");
	}
	
	void Update () {
		
        if (rageCooldown > 0)
            rageCooldown -= Time.deltaTime;
        else if (modes.currentMode == modes.rage)
            modes.SwitchMode();

        if (zombieRageCooldown > 0)
            zombieRageCooldown -= Time.deltaTime;
	}

    public void  Enrage(bool isPlayer)
    {
        if (isPlayer)
        {
            if (modes.currentMode == modes.walk)
            {
                StartRageOnPlayer();
            }
        }
        else
        {
            if (modes.currentMode == modes.walk)
            {
                if(rageCooldown <= 0 && zombieRageCooldown <= 0)
                {
                    StartRageOnPlayer();
                    // If zombieRageCooldownMax is longer than rageCooldownMax, this enemy cannot
                    // be set off again by other enemies for the difference after it calms down.
                    zombieRageCooldown = zombieRageCooldownMax;
                    print("Zombie rage");
                }
                
            }
        }
    }

    private void StartRageOnPlayer()
    {
        modes.SwitchMode();
        rageCooldown = rageCooldownMax;
        GetComponent<EnemyControl>().StartChasing(player);
        GetComponent<EnemyAttack>().StartAttacking(player);
    }
}
