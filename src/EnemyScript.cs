/*
 * Drives one enemy. It wanders the grid along four axis directions with random pauses. Once
 * enraged, it switches to a faster mode that chases the player and passes the rage to nearby
 * enemies. Each frame, Update runs detection, the rage and call timers and a direction choice,
 * then either takes a step or counts down a pause; Move checks the path with three rays before
 * stepping. The spawner sets spawner, gameManager and extra speed right after instantiating,
 * before Start builds the modes, and Die reports back to the spawner.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    public ActionMode walk;
    public ActionMode rage;
    public ActionMode stunned;
    /// <summary>
    /// Compared by reference against walk and rage, so it must hold one of those instances for the
    /// mode checks to work.
    /// </summary>
    public ActionMode currentMode;
    /// <summary>
    /// Multiplier that SetNightBehaviour applies to the walk and rage speeds; 1 leaves them
    /// unchanged.
    /// </summary>
    public float nightSpeedIncrease;

    public GameObject player;
    public GameObject gameManager;
    public GameObject explosionPrefab;

    //To go on rage mode when near player
    public float rageCooldown;
    /// <summary>
    /// rageCooldown counts down while raging, and reaching zero ends the rage. zombieRageCooldown
    /// blocks further calls from other enemies for zombieRageCooldownMax seconds after one
    /// succeeds.
    /// </summary>
    public float rageCooldownMax;
    private float zombieRageCooldown;
    public float zombieRageCooldownMax;

    //To control weird direction changes
    public Vector3[] directions = new Vector3[4];
    public float dirChangeTimeMin;
    public float dirChangeTimeMax;
    /// <summary>
    /// Counts down to the next wander choice; ResetDirChangeTimer redraws it between
    /// dirChangeTimeMin and dirChangeTimeMax.
    /// </summary>
    public float dirChangeTimer;
    public float collisionCheckDistance = 0.5f;

    //To control and store chasing variables
    public bool isChasing;
    public GameObject chaseTarget;

    //To control and store enemy movement
    private Vector3 currentPos;
    public Vector3 currentDir;
    /// <summary>
    /// Before Start this holds the extra speed the spawner added, which Start folds into both
    /// modes; afterwards Update overwrites it with the current mode's speed on every moving frame.
    /// </summary>
    public float speed;
    public LayerMask layerWall;

    //To control the idleness movement pauses
    public float pauseCooldownCurrent;
    /// <summary>
    /// While pauseCooldownCurrent is above zero, Update counts it down instead of moving.
    /// </summary>
    public float pauseMin;
    public float pauseMax;
    public float pauseProbability;

    //keep track of the spawner for killing and impact on amount of enemies in the level
    public EnemySpawner spawner;

    public Animator anim;

    public string[] aggroSounds;
    public string[] idleSounds;

    public float arrowProb;
    public GameObject arrowPref;


    //Class to manage how the zombie can operate differently and have different speed/ranges
    public class ActionMode
    {
        public float speed;
        /// <summary>
        /// Radius GetDetected uses to pass rage on; only the rage mode sets it above zero.
        /// </summary>
        public float detectionRange;
        public string modeName;

         public ActionMode(float _speed, float _range, string _name)
        {
            this.speed = _speed;
            this.detectionRange = _range;
            this.modeName = _name;
        }
    }

    void Start()
    {
        // Runs before the Find calls below, so it relies on the gameManager and spawner the
        // spawner assigned after instantiating.
        if (!gameManager.GetComponent<GameManager>().isTutorial)
        {
            DestroyIfSpawnedInObject();
        }
        //Manual search
        player = GameObject.Find("Player");
        gameManager = GameObject.Find("GameManager");
        
        //Setting model varuabes; the speed the spawner added for the day is kept in both modes
        walk = new ActionMode(0.7f + speed, 0, "Walk");
        rage = new ActionMode(2f + speed, 3f, "Rage");
        stunned = new ActionMode(0f, 0f, "Stunned");
        currentMode = walk;
        

        //To let player see torch radius
        if (player.GetComponent<PlayerModes>().currentMode.modeName == "Stealth")
        {
            this.GetComponentInChildren<Light>().intensity = 6f;
        }
        else
        {
            this.GetComponentInChildren<Light>().intensity = 0f;
        }

        // Multiplies the modes just built, so an enemy spawned at night starts with night speeds.
        if (gameManager.GetComponent<Daylight>().isNight)
        {
            SetNightBehaviour();
        }

        //Directions (idle)
        directions[0] = Vector3.left;
        directions[1] = Vector3.up;
        directions[2] = Vector3.right;
        directions[3] = Vector3.down;
        currentDir = directions[1];
        GetComponent<SoundScript>().PlayRandomLoop(idleSounds, "sounds", 10f, 30f);
    }

    private void DestroyIfSpawnedInObject()
    {
        // Half extents of one give a 2 by 2 by 2 box centred on the enemy.
        Collider[] hitColliders = Physics.OverlapBox(transform.position, Vector3.one);
        foreach (Collider collider in hitColliders)
        {
            if (collider.gameObject.CompareTag("Obstacle") || collider.gameObject.CompareTag("Exit") || collider.gameObject.CompareTag("Wall"))
            {
                // The replacement is requested before this enemy is removed. Spawn raises the
                // count and EnemyKilled lowers it, so the total holds if the replacement lands.
                spawner.Spawn(1);
                spawner.EnemyKilled(this.gameObject);
                Destroy(this.gameObject);
                break;
            }
        }
    }

    void Update()
    {
        //Buffer to detect player
        if (currentMode == rage)
        {
            // While raging, each frame calls Enrage(false) on enemies in range; this enemy's own
            // collider is harmless because Enrage only acts in walk mode.
            GetDetected();
        }

        //Mode switching timeout
        if (rageCooldown > 0)
        {
            rageCooldown -= Time.deltaTime;
        }
        else if(currentMode == rage) //In case hasn't detected the player
        {
            // Rage ends when the timer runs out even if the player is still close, because contact
            // during rage does not reset rageCooldown.
            SwitchMode();
        }

        //Enemy call cooldown timer
        if (zombieRageCooldown > 0)
        {
            zombieRageCooldown -= Time.deltaTime;
        }

        //Direction change before checking
        if (!isChasing)
        {
            dirChangeTimer -= Time.deltaTime;
            if (dirChangeTimer <= 0)
            {
                // The pause branch fires when the roll is under pauseProbability, so a higher value
                // means more pauses and fewer turns.
                if (Random.Range(0f,1f) < pauseProbability)
                {
                    PauseMoving(Random.Range(pauseMin,pauseMax));
                }
                else
                {
                    // Integer Random.Range excludes the upper bound, so index is 0 to 3; picking
                    // the current direction just keeps it.
                    int index = Random.Range(0, 4);
                    ChangeDirection(directions[index], true);
                }
                ResetDirChangeTimer();
            }
        }
        else //Chase player
        {
            // Re-aims every frame toward the axis on which the target is farthest away.
            Vector3 target = GetPlayerDir();
            ChangeDirection(target, true);
        }

        if (pauseCooldownCurrent <= 0)
        {
            // Speed is reset from the mode each moving frame; the modes hold the day's extra speed.
            this.speed = currentMode.speed;
            anim.SetInteger("ActivityState", 1); //Walk
            Move();
        }
        else
        {
            pauseCooldownCurrent -= Time.deltaTime;
        }
    }

    public void SetNightBehaviour()
    {
        // Example: with nightSpeedIncrease 1.5, walk 1.2 becomes 1.8 and rage 2.5 becomes 3.75;
        // stunned stays 0.
        walk.speed *= nightSpeedIncrease;
        rage.speed *= nightSpeedIncrease;
        // Raises the drop chance in SpawnArrow; 0.25 becomes 0.55.
        arrowProb += 0.3f;
    }

    private void GetDetected()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, currentMode.detectionRange);
        foreach (Collider collider in hitColliders)
        {
            if (collider.gameObject.CompareTag("Enemy"))
            {
                collider.gameObject.GetComponent<EnemyScript>().Enrage(false);
            }
        }
    }

    public void SwitchMode()
    {
        // Any mode other than walk, including stunned, switches to walk.
        if (currentMode == walk) {
            currentMode = rage;
            anim.SetInteger("ActivityState", 2); //Sprint
            this.GetComponentInChildren<Light>().color = Color.red;
            this.GetComponentInChildren<Light>().intensity = 6f;
        }
        else
        {
            currentMode = walk;
            anim.SetInteger("ActivityState", 0); //Idle
            this.GetComponentInChildren<Light>().color = Color.white;
            this.GetComponentInChildren<Light>().intensity = 0f;
            // Leaving rage also drops the chase target and the attack, so a walking enemy returns
            // to wandering.
            GetComponent<EnemyScript>().EndChasing();
            GetComponent<EnemyAttack>().EndAttacking();
        }
    }

    public void Enrage(bool isPlayer)
    {
        //Has direct contact with player
        if (isPlayer)
        {
            if (currentMode == walk)
            {
                StartRageOnPlayer();
            }
        } //Calls other zombies that are in the area
        else if (currentMode == walk && rageCooldown <= 0 && zombieRageCooldown <= 0)
        {
            StartRageOnPlayer();
            zombieRageCooldown = zombieRageCooldownMax;
        }
    }

    private void StartRageOnPlayer()
    {
        SwitchMode();
        // The timer is set after SwitchMode so that Update's expiry check starts counting from a
        // full rageCooldownMax.
        rageCooldown = rageCooldownMax;
        GetComponent<EnemyScript>().StartChasing(player);
        GetComponent<EnemyAttack>().StartAttacking(player);
        // Clearing the pause lets Update move on the same frame instead of finishing an idle wait.
        pauseCooldownCurrent = 0;
        GetComponent<SoundScript>().PlayRandom(aggroSounds, "sounds");
    }

    private void ResetDirChangeTimer() {
        dirChangeTimer = Random.Range(dirChangeTimeMin, dirChangeTimeMax);
    }

    public void StartChasing(GameObject target)
    {
        isChasing = true;
        chaseTarget = target;
    }

    public void EndChasing()
    {
        isChasing = false;
        chaseTarget = null;
    }

    private Vector3 GetPlayerDir()
    {
        // With no target the result is zero, so currentDir becomes zero and Move steps nowhere.
        if (chaseTarget == null) { return Vector3.zero; }
        
        float xT = chaseTarget.transform.position.x - transform.position.x;
        float yT = chaseTarget.transform.position.y - transform.position.y;

        Vector3 v = Vector3.zero;
        // Example: xT 3 and yT -1 give right; xT -1 and yT 2 give up; equal magnitudes fall
        // through both tests and give zero.
        if (Mathf.Abs(xT) > Mathf.Abs(yT)) {
            if (xT >= 0) {
                v = Vector3.right;
            } else {
                v = Vector3.left;
            }
        } else if (Mathf.Abs(xT) < Mathf.Abs(yT)) {
            if (yT >= 0) {
                v = Vector3.up;
            } else {
                v = Vector3.down;
            }
        }
        return v;
    }

    private void Move()
    {
        //Check collisions before moving
        GameObject col = CheckForCollisions(GetComponent<BoxCollider>().bounds.center, currentDir, collisionCheckDistance, GetComponent<BoxCollider>(), layerWall, 1f);
        if (col != null)
        {
            //cast hit has to be successful to continue
            if (col.CompareTag("Obstacle"))
            {
                PauseMoving(Random.Range(pauseMin, pauseMax));
            }
            if (col.CompareTag("Wall"))
            {
                PauseMoving(Random.Range(pauseMin, pauseMax));
            }
            if (col.CompareTag("Exit"))
            {
                PauseMoving(Random.Range(pauseMin, pauseMax));
            }
            // A blocked enemy does not step into what blocks it.
            return;
        }

        //Position vectors
        Vector3 newPos = transform.position + (currentDir * speed * Time.deltaTime);

        //Assign new position
        currentPos = newPos;
        transform.position = currentPos;
    }

    private GameObject CheckForCollisions(Vector3 origin, Vector3 currentDirection, float distance, BoxCollider bounds, LayerMask layer, float breadthMultiplier)
    {
        RaycastHit hit;
        GameObject collider = null;

        // Half the collider's size, scaled by breadthMultiplier, sets how far the outer rays sit
        // from the centre.
        float widthBound = bounds.bounds.extents.x * breadthMultiplier;
        float heightBound = bounds.bounds.extents.y * breadthMultiplier;

        Vector3 newOrigin = origin;        

        //Draws 3 rays to create a wider vision of the check
        int rayCount = 3;
        for (int i = 0; i < rayCount; i++)
        {
            //Shift origins
            newOrigin = origin;

            // Dividing by rayCount - 1 spaces the rays edge to edge, across the width going up or
            // down and the height going sideways; rayCount must stay above 1 or this divides by
            // zero.
            float increment = ((currentDirection.x == 0 ? widthBound : heightBound) * 2) / (rayCount - 1);

            if (currentDirection == Vector3.up)
            {
                newOrigin.x = newOrigin.x - widthBound + (increment * i);                
            }
            if (currentDirection == Vector3.down)
            {
                newOrigin.x = newOrigin.x + widthBound - (increment * i);
            }
            if (currentDirection == Vector3.left)
            {
                newOrigin.y = newOrigin.y - heightBound + (increment * i);
            }
            if (currentDirection == Vector3.right)
            {
                newOrigin.y = newOrigin.y + heightBound - (increment * i);
            }

            // All rays are cast at a fixed depth, whatever the enemy's own z.
            newOrigin.z = -0.5f;

            // Only colliders on the given layers can stop the ray.
            if (Physics.Raycast(newOrigin, currentDirection, out hit, distance, layer))
            {
                Debug.DrawRay(newOrigin, currentDirection * distance, Color.blue);
                // Other hits in the layer mask are ignored. When several rays hit, the object from
                // the last one is returned.
                if (hit.collider.gameObject.CompareTag("Obstacle") || hit.collider.gameObject.CompareTag("Wall"))
                {
                    collider = hit.collider.gameObject;
                }
            }
            else
            {
                Debug.DrawRay(newOrigin, currentDirection * distance, Color.blue);
            }

        }
        return collider;

    }

    private void DodgeWall()
    {
        ChangeDirection(currentDir *= -1, true);        
    }

    public void ChangeDirection(Vector3 newDir, bool allowTurn)
    {
        // Starts from the current direction so that, if no turn is allowed, the enemy keeps
        // heading the same way.
        Vector3 dir = currentDir;
        float angle = GetSignedAngle(currentDir, newDir);
        if (allowTurn)
        {
            dir = newDir;
        }
        else
        {
            //Don't allow turn transversely
            if (currentDir.y == 0 && newDir.y != 0)
            {
                dir = newDir;
            }
            if (currentDir.x == 0 && newDir.x != 0)
            {
                dir = newDir;
            }
        }
        currentDir = dir;
        if (dir == newDir)
        {
            // The model is rotated about the view axis by the same signed angle, so it faces
            // currentDir.
            transform.RotateAround(transform.position, Vector3.forward, angle);
        }
    }

    float GetSignedAngle(Vector3 a, Vector3 b)
    {
        //Local left
        Vector3 left = Vector3.Cross(Vector3.forward, a);

        //Unsigned angle
        float angle = Vector3.Angle(b, a);
        //Sign 1 positive -1 negative
        float sign = Mathf.Sign(Vector3.Dot(b, left));

        float signedAngle = sign * angle;
        if (a != b && angle == 0) { angle = 180; }
        return signedAngle;
    }

    public void ChangeDirection(Vector3 newDir)
    {
        // Shorthand that always allows the turn.
        ChangeDirection(newDir, true);
    }

    public void PauseMoving(float time)
    {
        // Update counts this down and resumes moving, with the walk animation, once it reaches
        // zero.
        pauseCooldownCurrent = time;
        anim.SetInteger("ActivityState", 0); //Idle
    }

    public void Die()
    {
        // The spawner is told before the object is destroyed so its list and count stay in step.
        gameManager.GetComponent<GameManager>().killCount++;
        if (spawner != null)
        {
            spawner.EnemyKilled(gameObject);
        }
        Explosion();
        SpawnArrow();
        Destroy(this.gameObject);
    }

    private void Explosion()
    {        
        GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        explosion.GetComponent<VoxelExplosion>().Trigger();
    }

    private void SpawnArrow()
    {
        float rand = Random.Range(0f, 1f);
        // Random.Range with float bounds can return 1, so any arrowProb above 1 always drops an
        // arrow.
        if(rand < arrowProb)
        {
            Instantiate(arrowPref, transform.position, Quaternion.identity);
        }

    }

}
