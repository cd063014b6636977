/*
 * Fires the player's weapon automatically. Setup must run first: it caches the GameManager,
 * PlayerMovement and UI, and picks the gun point and weapon by the selected character index. Each
 * Update searches for an enemy in the facing direction, using three parallel rays for Line and
 * Point weapons or a fan of rays for Arc weapons. It fires when the mode is "Attack", the cooldown
 * has expired and ammo remains. Shooting spawns bullets, restarts the cooldown, spends one ammo
 * and plays the weapon's sound. The ammo count is mirrored into GameManager.playerAmmo and the UI
 * text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GunScript : MonoBehaviour
{
    // value select
    public enum RangeType
    {
        Line,
        Arc,
        Point
    }

    /// <summary>
    /// Stays unset until Setup, and Update reads it and move every frame, so Setup has to run
    /// before the first Update.
    /// </summary>
    ItemDB.Weapon weapon;

    public LayerMask layerTargets;

    public int ammoCurrent;

    /// <summary>
    /// Counts down in Update; CanShoot tests this value, not the shootCooldown flag.
    /// </summary>
    public float shootCooldownCurrent;

    public bool shootCooldown;

    public bool reloadCooldown;

    // components
    public GameObject playerObject;

    public GameUI ui;
    private PlayerMovement move;


    private GameManager gameManager;

    public Transform gunPoint;

    public Transform[] gunPoints;

    public Light muzzle;

    public void Setup(GameManager _gameManager, int ammo)
    {
        gameManager = _gameManager;

        move = playerObject.GetComponent<PlayerMovement>();

        ui = gameManager.ui;

        // set sizes
        ammoCurrent = ammo;
        UpdateUI();

        // gunPoints needs one entry per selectable character index.
        gunPoint = gunPoints[_gameManager.run.characterSelected];

        weapon = _gameManager.run.items.GetWeapon(_gameManager.run.characterSelected);
    }

    // Update is called once per frame
    void Update()
    {

        // The target search runs every frame; it returns early inside CanShoot until firing is
        // allowed.
        FindTarget(playerObject.GetComponent<PlayerModes>().currentMode, transform.position, move.currentDir, weapon.rangeType, weapon.shootRange, weapon.projectilesPerShot, weapon.rangeArcAngle);

        if (shootCooldown)
        {
            shootCooldownCurrent -= Time.deltaTime;
            // The value may go below zero here; the next Shoot sets it back to the weapon's
            // maximum.
            if (shootCooldownCurrent <= 0f)
            {
                shootCooldown = false;
            }
        }


    }

    private void FindTarget(PlayerModes.ActionMode currentMode, Vector3 gun, Vector3 currentDirection, RangeType _rangeType, float shootRange, int projectilesPerShot, float rangeArcAngle)
    {
        if (CanShoot(currentMode, shootCooldownCurrent, ammoCurrent))
        {

            //shoot in a line towards the mouse
            if (_rangeType == RangeType.Line || _rangeType == RangeType.Point)
            {
                // Line and Point weapons share the straight search, cast from the player's box
                // collider centre with the spread halved.
                GameObject target = GetEnemyStraightLine(playerObject.GetComponent<BoxCollider>().bounds.center, currentDirection, shootRange, playerObject.GetComponent<BoxCollider>(), 0.5f);

                if (target != null)
                {
                    Shoot(target, gun, projectilesPerShot, _rangeType, rangeArcAngle, weapon.bulletObject, weapon.shootCooldownMax);
                }
            }

            if (_rangeType == RangeType.Arc)
            {
                // The arc angle is truncated to an int, so 62.7 degrees is searched as 62.
                GameObject target = GetEnemyInArc((int)rangeArcAngle, currentDirection, shootRange, layerTargets, gun);

                if (target != null)
                {
                    Shoot(target, gun, projectilesPerShot, _rangeType, rangeArcAngle, weapon.bulletObject, weapon.shootCooldownMax);
                }
            }
        }
    }

    GameObject GetEnemyStraightLine(Vector3 origin, Vector3 currentDirection, float shootRange, BoxCollider bounds, float breadthMultiplier)
    {
        RaycastHit hit;
        GameObject target = null;

        // Half-extent times 0.5 gives a spread of half the collider's size. For example, extents
        // of 1 give rays from -0.5 to +0.5 around the centre.
        float x = bounds.bounds.extents.x * breadthMultiplier;
        float y = bounds.bounds.extents.y * breadthMultiplier;

        Vector3 newOrigin = origin;

        // With 3 rays and x = 0.5, increment = (0.5 * 2) / 2 = 0.5, so facing up the origins are x
        // - 0.5, x and x + 0.5. Facing down the same points come in the reverse order.
        int rayCount = 3;

        for (int i = 0; i < rayCount; i++)
        {

            //if North or South
            newOrigin = origin;

            // Up or down the rays spread over x, sideways over y.
            float increment = ((currentDirection.x == 0 ? x : y) * 2) / (rayCount - 1);

            // Only the four exact axis directions shift the origin; any other direction fires all
            // three rays from the centre.
            if (currentDirection == Vector3.up)
            {
                
                newOrigin.x = newOrigin.x - x + (increment * i);
            }

            if (currentDirection == Vector3.down)
            {
                newOrigin.x = newOrigin.x + x - (increment * i);
            }

            //if East or West
            if (currentDirection == Vector3.left)
            {
                newOrigin.y = newOrigin.y - y + (increment * i);
            }

            if (currentDirection == Vector3.right)
            {
                newOrigin.y = newOrigin.y + y - (increment * i);
            }

            // No layer mask here, so any collider in front blocks the ray. A later ray that hits
            // an enemy replaces an earlier one's target.
            if (Physics.Raycast(newOrigin, currentDirection, out hit, shootRange))
            {
                if (hit.collider.gameObject.CompareTag("Enemy"))
                {
                    target = hit.collider.gameObject;
                }
            }

            Debug.DrawRay(newOrigin, currentDirection * shootRange, Color.blue);

        }



        return target;
    }

    GameObject GetEnemyInArc(int arcAngle, Vector3 currentDirection, float range, LayerMask layer, Vector3 gun)
    {
        GameObject foundTarget = null;

        // One ray per 4 degrees, using integer division. For 60 degrees this gives 15 rays at
        // offsets -30, -26 … 26; an arc under 4 degrees casts no rays and finds nothing.
        int totalCheck = arcAngle / 4;

        bool target = false;

        for (int i = 0; (i < totalCheck); i++)
        {
            // The search stops at the first ray that hits an enemy.
            if (target == false)
            {
                float pointAngle = GetDirectionForArc(i, arcAngle, totalCheck);

                // The rotation is about the Z axis, so the fan lies in the XY plane around the
                // facing direction.
                Quaternion tempRot = Quaternion.AngleAxis(pointAngle - (arcAngle / 2), Vector3.forward);

                Vector3 tempDir = tempRot * currentDirection;

                Debug.DrawRay(gun, tempDir, Color.green);

                RaycastHit hit;

                // Unlike the straight search, this cast is limited to layerTargets.
                if (Physics.Raycast(gun, tempDir, out hit, range, layer))
                {

                    if (hit.collider.gameObject.CompareTag("Enemy"))
                    {
                        foundTarget = hit.collider.gameObject;
                        target = true;
                    }
                }
            }
            else { break; }
        }

        return foundTarget;
    }

    bool CanShoot(PlayerModes.ActionMode currentMode, float shootCooldown, int ammo)
    {

        bool canShoot = false;

        // Shooting needs the mode named exactly "Attack", the cooldown at or below zero, and at
        // least one round.
        if (currentMode.modeName == "Attack" && shootCooldown <= 0f && ammo > 0)
        {
            canShoot = true;
        }

        return canShoot;
    }

    void Shoot(GameObject target, Vector3 gunPointPosition, int shotAmount, RangeType range, float rangeArcAngle, GameObject bulletObject, float shootCooldownMax)
    {
        // The direction is from the gun position to the target's pivot and is passed on
        // unnormalised.
        Vector3 dir = target.transform.position - gunPointPosition;

        for (int i = 0; i < shotAmount; i++)
        {
            // Arc shots ignore the target's direction and fan around the facing direction instead.
            if (range == RangeType.Arc)
            {
                // Raising shotAmount inside the loop makes an Arc weapon fire at least three
                // bullets, spaced by that raised count.
                if (shotAmount < 3)
                {
                    shotAmount = 3;
                }

                // For a 90 degree arc and 3 shots, each section is 30, giving angles 0, 30 and 60.
                // Minus 45, these become -45, -15 and 15.
                float pointAngle = GetDirectionForArc(i, rangeArcAngle, shotAmount);

                Quaternion tempRot = Quaternion.AngleAxis(pointAngle - (rangeArcAngle / 2), Vector3.forward);

                dir = tempRot * move.currentDir;
            }

            GameObject newBullet = Instantiate(bulletObject, transform.position, Quaternion.identity);

            newBullet.GetComponent<BulletScript>().SetUpProjectile(dir, weapon.damageAdd);

            StartCoroutine("Muzzle");

            // The cooldown is set for every bullet, but always to the same value, so a
            // multi-bullet shot costs one cooldown.
            shootCooldownCurrent = shootCooldownMax;
            shootCooldown = true;
            UpdateUI();

        }

        // One ammo per trigger pull, however many bullets were spawned.
        UpdateAmmo(-1);

        // The sound is chosen by exact weapon name; any other name fires silently.
        if (weapon.name == "Pistol")
        {
            GetComponent<SoundScript>().PlayAudioClip("gunshot", "sounds");
        }
        if (weapon.name == "Rifle")
        {
            GetComponent<SoundScript>().PlayAudioClip("rifleShot", "sounds");
        }
        if (weapon.name == "Shotgun")
        {
            GetComponent<SoundScript>().PlayAudioClip("shotgunShot", "sounds");
        }
        if (weapon.name == "Flamethrower")
        {
            GetComponent<SoundScript>().PlayAudioClip("flameShot", "sounds");
        }
    }

    IEnumerator Muzzle()
    {
        muzzle.gameObject.SetActive(true);
        // The muzzle light shows for 0.05 seconds per bullet; each bullet starts its own
        // coroutine.
        yield return new WaitForSeconds(0.05f);
        muzzle.gameObject.SetActive(false);
    }

    float GetDirectionForArc(int i, float rangeArcAngle, int projectilesPerShot)
    {
        // Evenly divides the arc: the result is i times angle / count, so the first projectile
        // sits at 0.
        float sectionAmount = (rangeArcAngle / projectilesPerShot);

        float pointAngle = i * sectionAmount;

        return pointAngle;
    }

    public void UpdateAmmo(int amount)
    {
        ammoCurrent += amount;

        gameManager.playerAmmo = ammoCurrent;

        UpdateUI();

        // The warning fires only when a decrease lands exactly on 5. Going from 6 to 5 shows it; a
        // refill up to 5 or a drop from 6 to 4 does not.
        if (ammoCurrent == 5 && amount < 0)
        {
            gameManager.run.canvas.GetComponent<FloatingTextController>().CreateText(3f, "Not much ammo left...", true);
        }
    }

    public void UpdateUI()
    {
        ui.ammoCurrent.text = ammoCurrent.ToString();
    }
}
