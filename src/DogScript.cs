/*
 * Controls a companion dog that follows the player while passive and chases and bites the enemies
 * queued by AddTarget. Each Update first runs the attack cooldown, which blocks movement. A
 * passive dog then moves to the player's follow point. An active dog drops destroyed targets,
 * bites the first one when within 0.5 units, charges it otherwise, and turns passive when the list
 * is empty. A temporary dog counts expiryCounter down, then clears the PlayerModes reference and
 * destroys itself. SetupDog has to run before Update, since it sets the player reference and the
 * starting heading.
 */
using System.Collections.Generic;
using UnityEngine;

public class DogScript : MonoBehaviour {
    /// <summary>
    /// Only targetObj[0] is pursued; later entries wait their turn, and duplicates are kept.
    /// </summary>
    public List<GameObject> targetObj = new List<GameObject>();
    public PlayerMovement move;
    public Animator anim; 
    public bool passive;
    public bool temporary;
    public bool canMove;
    public float expiryCounter;
    public float attackDamage;
    public float chargeSpeed;
    public float attackCooldown;
    private float attackCooldownTimer;
    public float playerDistance;
    private Vector3 currentDir;

    public string[] attackSounds;

    public void SetupDog(float time, bool _temporary, PlayerMovement player, float dmg)
    {
        currentDir = Vector3.up;
        expiryCounter = time;
        move = player;
        temporary = _temporary;
        GetComponent<SoundScript>().PlayAudioClip("bark", "sounds");
        attackDamage = dmg;
    }

    public void ExtendTime(float time)
    {
        expiryCounter += time;
    }

	
	void Update () {

        // canMove is rederived from the cooldown every frame, so the false set in Attack matters
        // only until the next frame.
        if (attackCooldownTimer > 0)
        {
            attackCooldownTimer -= Time.deltaTime;
            canMove = false;
        }
        else
        {
            canMove = true;
        }

        if (canMove)
        {
            if (passive)
            {
                FollowPlayer(move, playerDistance, currentDir);
            }
            else
            {
                UpdateTargets(targetObj);

                if (targetObj.Count > 0)
                {
                    // Bite range is a fixed 0.5 units.
                    if (Vector3.Distance(targetObj[0].transform.position, this.transform.position) < 0.5f)
                    {
                        Attack(targetObj[0], attackDamage);
                    }
                    else
                    {
                        ChargeAtEnemy(targetObj, chargeSpeed);
                    }
                }
                else
                {
                    // The attack animation flag is cleared only here, once no targets remain.
                    passive = true;
                    anim.SetBool("IsAttacking", false);
                }
            }
        }

        if (temporary)
        {
            // The dog is removed on the frame after the counter goes negative. ExtendTime pushes
            // this back by adding seconds.
            if (expiryCounter >= 0)
            {
                expiryCounter -= Time.deltaTime;
            }
            else
            {
                RemoveDog();
            }
        }        
    }

    void ChargeAtEnemy(List<GameObject> targets, float _chargeSpeed)
    {
        Vector3 targetPos = targets[0].transform.position;
        Vector3 dirToGo = targetPos - transform.position;
        float speedToUse = _chargeSpeed;

        // MoveTowards stops at the target point instead of overshooting it.
        transform.position = Vector3.MoveTowards(transform.position, targetPos, speedToUse * Time.deltaTime);
        // Turns by the signed difference between the last heading and the new one. Vector3.Angle
        // ignores length, so dirToGo needs no normalizing.
        float angle = GetSignedAngle(currentDir, dirToGo);
        transform.RotateAround(transform.position, Vector3.forward, angle);

        currentDir = dirToGo;
        // The Attack trigger is set on every charging frame.
        anim.SetTrigger("Attack");
    }

    void FollowPlayer(PlayerMovement _move, float _playerDist, Vector3 _currDir)
    {
        Vector3 targetPos = _move.GetFollowPoint(_playerDist);
        Vector3 dirToGo = targetPos - transform.position;
        // Follows at 1.5 times the player's effective speed: for example, speed 4 with modifier 1
        // gives 6 units per second.
        float speedToUse = _move.speed * _move.speedModifier * 1.5f; 

        transform.position = Vector3.MoveTowards(transform.position, targetPos, speedToUse * Time.deltaTime);
        float angle = GetSignedAngle(currentDir, dirToGo);
        transform.RotateAround(transform.position, Vector3.forward, angle);

        currentDir = dirToGo;
    }

    void UpdateTargets(List<GameObject> enemies)
    {
        // Removes destroyed enemies, which compare equal to null in Unity, so targetObj[0] is a
        // live object.
        enemies.RemoveAll(item => item == null);
    }

    /// <summary>
    /// Only objects with an EnemyScript are queued, but the dog turns active regardless. With an
    /// empty list it goes passive again on the next Update.
    /// </summary>
    public void AddTarget(GameObject enemy)
    {
        if (enemy.GetComponent<EnemyScript>() != null)
        {
            targetObj.Add(enemy);
        }
        passive = false;
    }

    void Attack(GameObject enemy, float damage)
    {
        // The target's HealthScript is used without a null check, so queued enemies have to carry
        // one.
        enemy.GetComponent<HealthScript>().ApplyDamage(damage);
        canMove = false;
        anim.SetBool("IsAttacking", true);
        GetComponent<SoundScript>().PlayRandom(attackSounds, "sounds");

        // Blocks movement and further bites for attackCooldown seconds.
        attackCooldownTimer = attackCooldown;
    }

    void RemoveDog()
    {
        // Clears the player's reference before destroying the dog so PlayerModes does not hold a
        // destroyed object.
        move.GetComponent<PlayerModes>().dog = null;
        Destroy(this.gameObject);
    }

    private float GetSignedAngle(Vector3 a, Vector3 b)
    {
        Vector3 an = Vector3.Cross(Vector3.forward, a);
        float theta = Vector3.Angle(b, a); // returns unsigned angle between a and b
        float signedTheta = Mathf.Sign(Vector3.Dot(b, an)) * theta;
        return signedTheta;
    }

}
