/*
 * Reports its name to TutorialManager when an object tagged Player enters, then destroys itself so
 * each trigger fires once.
 */
using UnityEngine;

public class TutorialCollider : MonoBehaviour
{
    public TutorialManager tutorial;
    public string colliderName;

    private void OnTriggerEnter(Collider col) {
        if(col.gameObject.CompareTag("Player")) {
            tutorial.ReceiveCollision(colliderName);
            Destroy(gameObject);
        }
    }
}
