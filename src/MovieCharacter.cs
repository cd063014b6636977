/*
 * Slides the object along direction at speed units per second, but only after Initiate sets
 * active.
 */
using UnityEngine;

public class MovieCharacter : MonoBehaviour
{
    public Animator anim;
    public Vector3 direction;
    public float speed;
    bool active;

    public void Initiate()
    {
        active = true;
    }

    void Update()
    {
        if (active) transform.position += direction * speed * Time.deltaTime;
    }
}
