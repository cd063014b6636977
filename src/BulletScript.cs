/*
 * Moves a projectile each frame, turns its sprite to face the way it travels, and ends it on a
 * hit, on reaching its target point or on timeout. Update adds to the flight time, handles the
 * Expire timeout, refreshes a homing target's position, then calls Move. Trigger contacts and
 * arrival near targetPos both go through Impact. Impact either damages an enemy and lets a
 * piercing projectile fly on, or ends the projectile through Detonate or Destroy. The
 * SetUpProjectile overloads set speed, direction, target, homing and damage after spawning. Awake
 * has to run first so that currentDir starts as up.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {
    /// <summary>
    /// Target steers toward targetPos and impacts once within impactDistanceThresh. Expire ends
    /// after timeToExpire seconds. Range has no case of its own, so it flies along targetDirection
    /// until a trigger hit ends it.
    /// </summary>
    public enum MissileType{Range, Target, Expire}
    public MissileType missileType;
    public float projectileSpeed;
    public float impactDamage;
    public bool impactPierce; //Goes through targets
    public bool projectileHoming; //Goes towards target periodically updating
    /// <summary>
    /// Distance to targetPos below which a Target missile counts as arrived and impacts with no
    /// object.
    /// </summary>
    public float impactDistanceThresh;
    public bool impactDetonate; //After impact, detonates
    public float timeToExpire; //If a missile type is expire it will self destruct after a certain time
    public float impactDetonateRange;


    /// <summary>
    /// Last applied heading, so each rotation turns the sprite only by the change in direction.
    /// </summary>
    private Vector3 currentDir;
    public GameObject projectileObject;
    public GameObject projectileTarget;
    public Vector3 targetPos;
    private Vector3 targetDirection;

    public float timeInFlight;

    // Use this for initialization
    void Awake () {
        projectileObject = gameObject;
        currentDir = Vector3.up;
    }
	
	void Update () {
        timeInFlight += Time.deltaTime;

        if(missileType == MissileType.Expire)
        {
            // Destroy takes effect at the end of the frame, so Move still runs once more this
            // frame after the timeout.
            if(timeInFlight > timeToExpire)
            {
                if (impactDetonate)
                    Detonate(impactDamage, impactDetonateRange);
                else
                    Destroy(this.gameObject);

            }
        }

        if (projectileHoming)
        {
            if (projectileTarget != null)
            {
                targetPos = projectileTarget.transform.position;
            }
            else
            {
                print("No target");
            }
        }

            Move(projectileSpeed);

    }

    void Move(float _speed)
    {
        if (missileType == MissileType.Target)
        {
            if (projectileHoming)
            {
                if (projectileTarget != null)
                {
                    targetPos = projectileTarget.transform.position;
                }
            }

            // Recomputed from the current position each frame so the missile keeps steering. For
            // example, at (0,0) with a target at (3,4), normalizing gives (0.6,0.8).
            targetDirection = targetPos - transform.position;

            // Checked before moving. Impact receives a null object here, which it handles like an
            // obstacle hit.
            if (Vector3.Distance(targetPos, transform.position) < impactDistanceThresh)
            {
                Impact(null, targetPos);
            }
        }

        // Dropping z, and pinning position z to -0.5, keep movement and rotation in the XY plane.
        targetDirection.z = 0;

        Vector3 pos = transform.position;
        pos.z = -0.5f;
        transform.position = pos;
        // A zero direction, such as when none was ever set, normalizes to zero, so the missile
        // does not move.
        targetDirection = Vector3.Normalize(targetDirection);

        // Speed is in units per second, scaled by frame time so movement does not depend on frame
        // rate.
        transform.position = transform.position + (targetDirection * _speed * Time.deltaTime);

        // Rotates only when the heading changes. currentDir is updated afterwards so the next
        // frame compares against the new heading.
        if (currentDir != targetDirection)
        {

            float angle = GetSignedAngle(currentDir, targetDirection);
            transform.RotateAround(transform.position, Vector3.forward, angle);
            currentDir = targetDirection;
        } 
    }

    /// <summary>
    /// an is a turned 90 degrees counterclockwise about z, and the dot sign says which side b lies
    /// on. For example, a = up gives an = (-1,0,0); b = right gives dot -1, so the result is -90, a
    /// clockwise turn to face right. Mathf.Sign(0) is 1, so an exactly opposite b gives +180.
    /// </summary>
    private float GetSignedAngle(Vector3 a, Vector3 b)
    {
        Vector3 an = Vector3.Cross(Vector3.forward, a);
        float theta = Vector3.Angle(b, a); // returns unsigned angle between a and b
        float signedTheta = Mathf.Sign(Vector3.Dot(b, an)) * theta;
        return signedTheta;
    }

    /// <summary>
    /// Only Enemy and Obstacle tags lead to Impact; contacts with other tags are ignored.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag.Equals("Enemy"))
        {
            Impact(col.gameObject, col.ClosestPointOnBounds(this.transform.position));
        }

        if (col.gameObject.tag.Equals("Obstacle"))
        {
            Impact(col.gameObject, col.ClosestPointOnBounds(this.transform.position));
        }
    }

    /// <summary>
    /// An enemy takes impactDamage, then a non-piercing projectile detonates or is destroyed. An
    /// obstacle, or reaching the target position (no object), always stops it, even when
    /// impactPierce is set.
    /// </summary>
    private void Impact(GameObject impactObject, Vector3 impactPosition)
    {


        if (impactObject != null && impactObject.tag.Equals("Enemy"))
        {
            // Damage is applied only when a HealthScript is present, but the projectile still ends
            // either way unless it pierces.
            if (impactObject.GetComponent<HealthScript>() != null)
                impactObject.GetComponent<HealthScript>().ApplyDamage(impactDamage);

            if (!impactPierce)
            {
                if (impactDetonate)
                    Detonate(impactDamage, impactDetonateRange);
                else
                    Destroy(this.gameObject);
            }
        }

        if (impactObject == null || impactObject.tag.Equals("Obstacle"))
        {
            if (impactDetonate)
                Detonate(impactDamage, impactDetonateRange);
            else
                Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Damages every Enemy-tagged collider in range that has health, as Impact does. An enemy with
    /// several colliders is hit once per collider. After a direct hit, that enemy is damaged again
    /// here if within range.
    /// </summary>
    void Detonate(float damage, float range)
    {
        // Sphere centred on the projectile's current position with radius range.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, range);
        foreach (var col in hitColliders)
        {
            if (col.gameObject.tag.Equals("Enemy") && col.gameObject.GetComponent<HealthScript>() != null)
            {
                //Deal damage
                col.gameObject.GetComponent<HealthScript>().ApplyDamage(damage);
            }
        }
        // Destroyed whether or not anything was hit.
        Destroy(this.gameObject);
    }


    /// <summary>
    /// Each field is overwritten only when it differs, which gives the same result as plain
    /// assignment. When the target changes on a Target missile, its position is read at once, so
    /// _targetObject must then be non-null.
    /// </summary>
    public void SetUpProjectile(float _speed, Vector3 _direction, GameObject _targetObject, bool _homing, float _damage)
    {
        if (_speed != projectileSpeed)
        {
            projectileSpeed = _speed;
        }
        if (_damage != impactDamage)
        {
            impactDamage = _damage;
        }
        // Stored unnormalized; Move normalizes it before use.
        if (targetDirection != _direction)
        {
            targetDirection = _direction;
        }
        if (projectileTarget != _targetObject)
        {
            projectileTarget = _targetObject;
            if (missileType == MissileType.Target)
            {
                targetPos = projectileTarget.transform.position;
            }
        }
        if (projectileHoming != _homing)
        {
            projectileHoming = _homing;
        }
    }

    public void SetUpProjectile(Vector3 _direction)
    {
        // Keeps the current speed and damage and clears the target and homing.
        SetUpProjectile(projectileSpeed, _direction, null, false, impactDamage);
    }

    public void SetUpProjectile(Vector3 _direction, float _damage)
    {
        // Damage is added to the current value: for example, impactDamage 10 with _damage 5
        // becomes 15.
        SetUpProjectile(projectileSpeed, _direction, null, false,impactDamage + _damage);
    }

    public void SetUpProjectile(GameObject _targetObject, bool _homing)
    {
        // Keeps the current direction, speed and damage.
        SetUpProjectile(projectileSpeed, targetDirection, _targetObject, _homing, impactDamage);
    }
}
