/*
 * Glides the menu camera toward a target set by MoveToPosition; Awake targets the start position
 * so it stays still until then.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour
{
    private Vector3 targetPos;

    private float speed = 10f;

    private void Awake()
    {
        targetPos = transform.position;
    }

    private void Update()
    {
        if (transform.position != targetPos)
        {
            // The step is speed units per frame, not scaled by deltaTime, and MoveTowards lands
            // exactly on the target without overshooting.
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed);
        }
    }

    public void MoveToPosition(Vector3 position, float moveSpeed)
    {
        speed = moveSpeed;
        targetPos = position;
    }
}
