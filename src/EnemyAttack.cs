/*
 * Damages the player while an attack is active. StartAttacking stores the target and turns
 * attacking on. Each Update attacks when the target is within attackRange and the cooldown has
 * elapsed. An attack damages only a target whose HealthScript shows health above zero; it restarts
 * the cooldown, pauses the enemy's movement for 2 seconds and triggers the Eat animation.
 * EndAttacking turns attacking off and clears the target.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour {

    public int attackDamage;
    public float attackCooldownCurrent;
    public float attackCooldownMax;
    public float attackRange;
    

    public bool isAttacking;
    private GameObject player;

    public Animator anim;


    void Update () {
		if (isAttacking && CanAttack(player))
        {
            Attack(player);
        }

        // Decremented after the check, so the value can drop below zero; CanAttack accepts any
        // value of zero or less.
        if (attackCooldownCurrent > 0)
        {
            attackCooldownCurrent -= Time.deltaTime;
        }
	}

    void Attack(GameObject target)
    {
        HealthScript hs = target.GetComponent<HealthScript>();
        if ( hs  != null)
        {
            // A target at zero health or below takes no damage and leaves the cooldown untouched.
            if(hs.healthCurrent > 0)
            {
                hs.ApplyDamage(attackDamage);
                attackCooldownCurrent = attackCooldownMax;
                GetComponent<EnemyScript>().PauseMoving(2f);
                anim.SetTrigger("Eat");
            }
        }
    }

    bool CanAttack(GameObject target)
    {
        bool canAttack = false;
        // With no stored target the result is false, so Update does nothing while isAttacking is
        // set without a player.
        if (player != null)
        {
            if (Vector3.Distance(this.transform.position, target.transform.position) < attackRange)
            {
                if(attackCooldownCurrent <= 0)
                {
                    canAttack = true;
                }
            }
        }
        return canAttack;
    }

    public void StartAttacking(GameObject target)
    {
        player = target;
        isAttacking = true;
    }

    public void EndAttacking()
    {
        isAttacking = false;
        player = null;
    }
}
