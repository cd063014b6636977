/*
 * Steers an enemy through the PlayerMovement component on the same object. While not chasing, it
 * picks one of four directions at random each time a timer between dirChangeTimeMin and
 * dirChangeTimeMax runs out. While chasing, it moves every frame along the axis on which the
 * target is farther away. StartChasing and EndChasing switch between the two, and chaseTarget has
 * to be non-null while chasing.
 */
using UnityEngine;

public class EnemyControl : MonoBehaviour {
    private PlayerMovement move;
    public float dirChangeTimeMin;
    public float dirChangeTimeMax;
    public float dirChangeTimer;

    public bool isChasing;
    public GameObject chaseTarget;

	// Use this for initialization
	void Start () {
        move = GetComponent<PlayerMovement>();
        // The field initializer has already made four slots, so indexes 0 to 3 are valid here.
        directions[0] = Vector3.left;
        directions[1] = Vector3.up;
        directions[2] = Vector3.right;
        directions[3] = Vector3.down;
    }

    public Vector3[] directions = new Vector3[4];

	
	void Update () {
        if (!isChasing)
        {
            dirChangeTimer -= Time.deltaTime;

            // The timer starts at its inspector value, so with 0 the direction changes on the
            // first frame.
            if (dirChangeTimer <= 0 )
            {
                // The integer Random.Range excludes its upper bound, giving 0 to 3.
                int dirToUse = Random.Range(0, 4);
                move.ChangeDirection(directions[dirToUse]);
                ResetDirChangeTimer();

            }
        }
        else
        {
            //Move towards player
            Vector3 targetDir =  GetPlayerDir();
            move.ChangeDirection(targetDir, true);
        }
    }


    private void ResetDirChangeTimer()
    {
        // The float Random.Range includes both bounds.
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
        Vector3 dirToGo;

        var _deltaX = chaseTarget.transform.position.x - this.transform.position.x;
        var _deltaY = chaseTarget.transform.position.y - this.transform.position.y;


        dirToGo = Vector3.zero;

        // For example, dx 3 and dy -5 gives down, because the y gap is larger and negative. Equal
        // gaps, including the same position, leave the zero vector.
        if (Mathf.Abs(_deltaX) > Mathf.Abs(_deltaY))
        {
            if (_deltaX >= 0)
            {
                dirToGo = Vector3.right;
            }
            else
            {
                dirToGo = Vector3.left;
            }
        }
        else if(Mathf.Abs(_deltaX) < Mathf.Abs(_deltaY))
        {
            if (_deltaY >= 0)
            {
                dirToGo = Vector3.up;
            }
            else
            {
                dirToGo = Vector3.down;
            }
        }

        return dirToGo;
    }
}
