/*
 * Moves a player or enemy along one of the four axis directions at its current mode's speed,
 * casting three short rays ahead each frame. A hit on an Obstacle, Wall or Exit reverses the
 * direction, and an Exit hit by the player first calls the game manager. Direction changes rotate
 * the object about the z axis, spread over five frames by a coroutine unless a turn is already
 * running. PauseMoving halts movement for a given time, and GetFollowPoint gives a point behind
 * the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    //references

    Vector3 currentPos;
    public Vector3 currentDir;
    public float speed;
    public LayerMask layerWall;

    public float collisionCheckDistance = .5f;
    public float speedModifier = 1f;
    public bool isPlayer;
    public float pauseCooldownCurrent;
    public bool canMove;
    bool isTurning;

    PlayerModes mode;
    EnemyModes modeEnemy;
    public GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        canMove = true;
        mode = GetComponent<PlayerModes>();
        modeEnemy = GetComponent<EnemyModes>();
        currentDir = Vector3.up;
    }

    // Update is called once per frame
    void Update()
    {
        // Speed is re-read every frame from PlayerModes, or from EnemyModes when there is none, so
        // a mode switch takes effect at once; one of the two must be present.
        if (canMove)
        {
            if (pauseCooldownCurrent <= 0)
            {
                if (mode != null)
                {
                    speed = mode.currentMode.speed;
                }
                else
                {
                    speed = modeEnemy.currentMode.speed;
                }

                Move();
            }
            else
            {
                pauseCooldownCurrent -= Time.deltaTime;
            }
        }

    }

    void Move()
    {
        //check for collisions
        GameObject col = CheckForCollisions(transform.position, currentDir, collisionCheckDistance, GetComponent<BoxCollider>(), layerWall, 1f);

        if (col != null)
        {
            if (col.CompareTag("Obstacle"))
            {
                DodgeWall();
            }
            if (col.CompareTag("Wall"))
            {
                DodgeWall();
            }
            if (col.CompareTag("Exit"))
            {
                if (!isPlayer)
                {
                    DodgeWall();
                }
                else
                {
                    gameManager.CallExit();
                    DodgeWall();
                }
            }
        }

        // The step happens even on a frame with a hit, after the reversal, so the object moves
        // away at once; e.g. speed 2, deltaTime 0.02 and modifier 1 give 0.04 units.
        Vector3 newPos = transform.position + currentDir * speed * Time.deltaTime * speedModifier;
        currentPos = newPos;
        transform.position = currentPos;
    }

    GameObject CheckForCollisions(Vector3 origin, Vector3 currentDirection, float distance, BoxCollider bounds, LayerMask layer, float breadthMultiplier)
    {
        RaycastHit hit;
        GameObject result = null;

        float breadth = bounds.bounds.extents.x * breadthMultiplier;
        float height = bounds.bounds.extents.y * breadthMultiplier;

        Vector3 originMod = origin;

        int rayCount = 3;

        // The three rays start along the collider's leading edge, from one side to the other, all
        // at z -0.5; a tagged hit on a later ray replaces an earlier one, and a direction not
        // exactly on an axis leaves every ray at the centre.
        for (int i = 0; i < rayCount; i++)
        {
            originMod = origin;

            // Spacing between rays; e.g. extents.x 0.5 gives breadth 1 over 2 gaps, so 0.5 apart.
            // Going sideways the height is spread instead.
            float increment = ((currentDirection.x == 0 ? breadth : height) * 2) / (rayCount - 1);

            if (currentDirection == Vector3.up)
            {
                originMod.x = originMod.x - breadth + increment * i;
            }
            if (currentDirection == Vector3.down)
            {
                originMod.x = originMod.x + breadth - increment * i;
            }
            if (currentDirection == Vector3.left)
            {
                originMod.y = originMod.y - height + increment * i;
            }
            if (currentDirection == Vector3.right)
            {
                originMod.y = originMod.y + height - increment * i;
            }
            originMod.z = -0.5f;
            if (Physics.Raycast(originMod, currentDirection, out hit, distance, layer))
            {
                if (hit.collider.gameObject.CompareTag("Obstacle") || hit.collider.gameObject.CompareTag("Exit") || hit.collider.gameObject.CompareTag("Wall"))
                {
                    result = hit.collider.gameObject;
                }
            }
            Debug.DrawRay(originMod, currentDirection * distance, Color.blue);
        }

        return result;
    }

    public Vector3 GetFollowPoint(float followDistance)
    {
        Vector3 result = transform.position;
        // For example, at (3, 0) facing up with followDistance 2, the point is (3, -2).
        result = result - currentDir * followDistance;
        return result;
    }

    void DodgeWall()
    {
        Vector3 newDir = currentDir * -1;
        // currentDir is set to the reversed vector before the call, so ChangeDirection measures a
        // 0 angle and wallTurn turns it into a 180-degree rotation.
        ChangeDirection(currentDir = newDir, true);
    }

    public void ChangeDirection(Vector3 newDir, bool wallTurn)
    {
        float angle = GetSignedAngle(currentDir, newDir);
        Vector3 oldDir = currentDir;
        oldDir = newDir;

        if (wallTurn && angle == 0f) {
            angle = 180f;
        }

        currentDir = oldDir;

        if (oldDir == newDir)
        {
            if (!isTurning)
            {
                // Only one turn coroutine runs at a time; a change that arrives during a turn
                // rotates instantly by the full angle.
                StartCoroutine(TurnAround(angle));

            }
            else
            {
                transform.RotateAround(transform.position, Vector3.forward, angle);
            }

        }
    }

    IEnumerator TurnAround (float angle)
    {
        isTurning = true;
        float result = Mathf.Abs (angle);
        float increment = 5f;
        // Each frame rotates by a fifth of the angle until the absolute total is used up, e.g. 180
        // turns 36 degrees a frame for five frames.
        while (result > 0f)
        {
            transform.RotateAround(transform.position, Vector3.forward, angle / increment);
            result -= Mathf.Abs(angle / increment);
            yield return new WaitForEndOfFrame();
        }
        isTurning = false;
    }

    float GetSignedAngle(Vector3 a, Vector3 b)
    {
        Vector3 vectorCross = Vector3.Cross(Vector3.forward, a);

        float angle = Vector3.Angle(b, a);


        // The sign comes from which side of the cross product of forward and a the vector b lies
        // on. For a = up that product is left, so up to left gives +90 and up to right gives -90.
        // A reversal has a zero dot product, which Mathf.Sign treats as positive, giving +180.
        float sign = Mathf.Sign(Vector3.Dot(b, vectorCross));

        float signedAngle = sign * angle;

        return signedAngle;
    }

    public void ChangeDirection(Vector3 newDir)
    {
        ChangeDirection(newDir, false);
    }

    public void PauseMoving(float time)
    {
        pauseCooldownCurrent = time;
    }
}
