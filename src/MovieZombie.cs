/*
 * After Initiate the zombie moves every frame, and a random delay of up to two seconds later its
 * animation starts and its speed is jittered; Chase sets another animation state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovieZombie : MonoBehaviour
{
    public Vector3 direction;
    public float speed;
    public Animator anim;
    bool active;

    public void Initiate()
    {
        active = true;
        StartCoroutine(RandomStart(2f));
    }

    void Update()
    {
        if(active) transform.position += direction * speed * Time.deltaTime;
    }

    IEnumerator RandomStart(float max)
    {
        float delay = Random.Range(0f, max);
        yield return new WaitForSeconds(delay);
        anim.SetInteger("ActivityState", 1);
        // Shifts speed by up to 0.05 either way, so 1.0 ends between 0.95 and 1.05.
        speed += Random.Range(-0.05f, 0.05f);
    }

    public void Chase()
    {
        anim.SetInteger("ActivityState", 2);
    }
}
