/*
 * Both Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

public class UIsound : MonoBehaviour
{
    void Start() {
        
    }

    void Update() {
        
    }
}
