/*
 * Swings two spot objects back and forth each frame by rotating them about the world up axis
 * through spotOne's position.
 */
using UnityEngine;

public class ShelterLights : MonoBehaviour
{
    public GameObject spotOne;
    public GameObject spotTwo;

    void Update() {
        Pulsate(spotOne, 4f, 1.5f);
        Pulsate(spotTwo, 4f, 1f);
    }

    private void Pulsate(GameObject spot, float distance, float speed) {
        float angle = (distance / 2) - Mathf.PingPong(Time.time * speed, distance);
        spot.transform.RotateAround(spotOne.transform.position, Vector3.up, angle);
    }

}
